using UnityEngine;

/// <summary>
/// Options panel that closes itself once the pause menu is no longer showing.
/// </summary>
public class OptionMenu : MonoBehaviour {

    private LevelState levelState;

    // Use this for initialization
    void Start () {
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
    }
	
	// Update is called once per frame
	void Update () {
        
        // Closes when either flag is cleared, so resuming or hiding the menu also closes the
        // options.
        if(levelState.gamePaused == false || levelState.showMenuPause == false)
        {
            if (gameObject.activeInHierarchy == true)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
