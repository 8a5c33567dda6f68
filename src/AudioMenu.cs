using UnityEngine;

/// <summary>
/// Keeps the menu track looping by restarting it whenever it is not playing.
/// </summary>
public class AudioMenu : MonoBehaviour
{
    private AudioManager audioManager;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if(audioManager == null)
        {
            // Looked up lazily here rather than in Start, so an AudioManager created later is
            // still found.
            audioManager = FindObjectOfType<AudioManager>();
        }
        if(audioManager != null && !audioManager.IsPlayingSound("Menu"))
        {
            audioManager.PlaySound("Menu");
        }
        
    }
}
