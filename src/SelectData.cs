using UnityEngine;

/// <summary>
/// Holds no logic.
/// </summary>
public class SelectData : MonoBehaviour
{
    private void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }
}
