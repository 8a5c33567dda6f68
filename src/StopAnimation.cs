/*
 * Ties animation to the pause state: each frame it enables the Animator while LevelState reports
 * the game running, and disables it when paused or when no LevelState was found.
 */
using UnityEngine;

public class StopAnimation : MonoBehaviour {

    internal LevelState levelState;

    // Use this for initialization
    void Start () {
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();

    }
	
	// Update is called once per frame
	void Update () {

        if (levelState != null && levelState.gamePaused == false)
        {
            if (GetComponent<Animator>() != null)
            {
                // Checking first avoids setting the flag when it already has the wanted value.
                if (GetComponent<Animator>().enabled == false)
                {
                    GetComponent<Animator>().enabled = true;
                }
            }
        }
        else
        {
            if (GetComponent<Animator>() != null)
            {
                if (GetComponent<Animator>().enabled == true)
                {
                    GetComponent<Animator>().enabled = false;
                }
            }
        }

	}
}
