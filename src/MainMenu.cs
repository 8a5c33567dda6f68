/*
 * Menu buttons either fade straight to a named scene, or load a save slot into GameController
 * first and then fade to the MainMenu scene.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public FadeScene fadeScene;

    private void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ChangeSceneTo(string levelToLoad)
    {
        fadeScene.FadeTo(levelToLoad);
    }

    public void StartMainMenu(string dataToLoad)
    {
        GameController.gameController.LoadFile(dataToLoad);
        fadeScene.FadeTo("MainMenu");
    }
}
