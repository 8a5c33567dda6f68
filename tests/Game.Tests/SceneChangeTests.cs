/*
 * Checks FadeScene's timing around scene loads, stepped at frameTime. FadeTo and ChangeSceneTo
 * darken the screen and switch scenes after a short fade, and the new scene's image clears over
 * the following frames. The GameController and AudioManager from before the load must stay the
 * only instances, even in a scene holding its own.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SceneChangeTests
{
    private static string ActiveScene()
    {
        return SceneManager.GetActiveScene().name;
    }

    [Fact]
    public void FadeToLoadsAfterASecondAndTheControllersOutliveTheLoad()
    {
        TestEngine.Scene("MainMenu");
        GameController game = GameController.gameController;
        AudioManager audio = AudioManager.audioManager;

        // Back to the slot screen, whose scene holds its own GameController and AudioManager.
        FadeScene fade = GameObject.Find("FadeScene").GetComponent<FadeScene>();
        fade.FadeTo(Scenes.First);
        Host.Frames(18, TestEngine.frameTime);
        // After 18 frames the old scene is still active and the image is close to opaque; three
        // more frames bring the load.
        Assert.Equal("MainMenu", ActiveScene());
        Assert.True(fade.image.color.a > 0.9f);
        Host.Frames(3, TestEngine.frameTime);
        Assert.Equal(Scenes.First, ActiveScene());
        Host.Frame(TestEngine.frameTime);

        // The static instances are still the ones from before the load, and only one object of
        // each type exists.
        Assert.Same(game, GameController.gameController);
        Assert.Same(audio, AudioManager.audioManager);
        Assert.Single(Object.FindObjectsOfType<GameController>());
        Assert.Single(Object.FindObjectsOfType<AudioManager>());

        // Pressing sets the cursor to cursorTextureClick and releasing restores cursorTexture.
        // This shows the kept GameController still reacts to input in the new scene.
        Host.Press(new Vector2(0f, 0f));
        Host.Frames(2, TestEngine.frameTime);
        Assert.Same(game.cursorTextureClick, Cursor.texture);
        Host.Release();
        Host.Frame(TestEngine.frameTime);
        Assert.Same(game.cursorTexture, Cursor.texture);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void TheNewSceneFadesInFromBlackInASecond()
    {
        TestEngine.Scene("MainMenu");
        GameObject.Find("MainMenu").GetComponent<MainMenu>().ChangeSceneTo("Campaign");
        Host.Frames(21, TestEngine.frameTime);
        Assert.Equal("Campaign", ActiveScene());
        Image image = GameObject.Find("FadeScene").GetComponent<FadeScene>().image;
        Host.Frames(2, TestEngine.frameTime);
        // Two frames after the load the image is still above 0.8 alpha; 20 more bring it to 0.
        Assert.True(image.color.a > 0.8f);
        Host.Frames(20, TestEngine.frameTime);
        Assert.True(image.color.a <= 0f);
    }
}
