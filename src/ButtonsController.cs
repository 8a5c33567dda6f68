/*
 * Holds the UI button handlers for a level. Restart and return-to-campaign tell LevelState the
 * scene is changing, save through the GameController singleton, unpause, then start a fade that
 * loads the target scene. Other buttons toggle the options panel and pause the game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class ButtonsController : MonoBehaviour
{
    public FadeScene fadeScene;
    public LevelState levelState;

    public GameObject options;
	// Use this for initialization
	void Start ()
    {
        // Both references are looked up by object name at start, replacing any value assigned in
        // the inspector.
        fadeScene = GameObject.Find("FadeScene").GetComponent<FadeScene>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();



    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void RestartLevel()
    {
        levelState.ChangingScene();
        GameController.gameController.SaveFile();
        levelState.gamePaused = false;
        fadeScene.FadeTo(SceneManager.GetActiveScene().name);
    }
    public void MenuCampaign()
    {
        levelState.ChangingScene();
        GameController.gameController.SaveFile();
        levelState.gamePaused = false;
        fadeScene.FadeTo("Campaign");

    }

    public void OptionsLevel()
    {
        options.SetActive(!options.activeInHierarchy);
    }

    public void Pause()
    {
        levelState.PauseGame();
    }

}
