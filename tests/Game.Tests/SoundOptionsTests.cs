/*
 * Drives the shared AudioManager and the ButtonsController in MainMenu and Level02. Sounds and
 * effects are looked up by name. MusicSlider and FxSlider set the volumes of the sounds and fxs
 * lists separately. Pause, Escape and OptionsLevel open and close the pause menu and the options
 * panel. FromPauseMenu sets lvlsUnlocked to 3 before a button, so a later read of the saved value
 * shows whether that button saved the slot.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The music and effects by name, the volume sliders, the pause menu, the
/// options panel and the pause screen's buttons.
/// </summary>
public class SoundOptionsTests
{
    private static bool MenuShown()
    {
        GameObject menu = GameObject.Find("Menu");
        // The menu counts as shown only with its black image active and the Animator's Direction
        // float exactly 1.
        return menu.GetComponent<Menu>().blackImage.activeInHierarchy && menu.GetComponent<Animator>().GetFloat("Direction") == 1;
    }

    private static ButtonsController Buttons()
    {
        return GameObject.Find("ButtonsController").GetComponent<ButtonsController>();
    }

    [Fact]
    public void AudioMenuRestartsTheMenuMusicWhenItStops()
    {
        TestEngine.Scene("MainMenu");
        AudioManager audio = AudioManager.audioManager;
        Assert.True(audio.IsPlayingSound("Menu"));

        audio.StopAllSounds();
        // StopAllSounds stops the menu music, and one frame later the menu scene is playing it
        // again.
        Host.Frame(TestEngine.frameTime);

        Assert.True(audio.IsPlayingSound("Menu"));
    }

    [Fact]
    public void TheLevelStartsTheThemeOnceAndKeepsItPlaying()
    {
        TestEngine.Level("Level02");
        AudioManager audio = AudioManager.audioManager;
        Assert.True(audio.IsPlayingSound("Theme"));
        Assert.False(audio.IsPlayingSound("Menu"));

        // 40 frames of 5 seconds each, 200 seconds in all, leave the theme still playing.
        Host.Frames(40, 5f);
        Assert.True(audio.IsPlayingSound("Theme"));

        // Started once: a stop from elsewhere is not undone by the level.
        audio.StopAllSounds();
        Host.Frame(TestEngine.frameTime);
        Assert.False(audio.IsPlayingSound("Theme"));
    }

    [Fact]
    public void EachSliderSetsItsOwnVolumeOnly()
    {
        TestEngine.Scene("MainMenu");
        AudioManager audio = AudioManager.audioManager;
        Slider music = GameObject.Find("MusicSlider").GetComponent<Slider>();
        Slider effects = GameObject.Find("FxSlider").GetComponent<Slider>();
        Assert.Equal(1f, music.value);

        // Music at 0.5 sets every source in sounds and leaves every fx at 1; the effects slider
        // then moves only the fxs.
        music.value = 0.5f;
        Assert.All(audio.sounds, s => Assert.Equal(0.5f, s.source.volume));
        Assert.All(audio.fxs, s => Assert.Equal(1f, s.source.volume));

        effects.value = 0.25f;
        Assert.All(audio.fxs, s => Assert.Equal(0.25f, s.source.volume));
        Assert.All(audio.sounds, s => Assert.Equal(0.5f, s.source.volume));
    }

    [Fact]
    public void AnEffectItDoesNotHoldChangesNothing()
    {
        TestEngine.Scene("MainMenu");
        AudioManager audio = AudioManager.audioManager;

        audio.PlayFx("NoSuchEffect");

        // An unknown name plays no effect and leaves the menu music going; a known effect still
        // plays after it.
        Assert.False(audio.IsPlayingFx("NoSuchEffect"));
        Assert.All(audio.fxs, s => Assert.False(s.source.isPlaying));
        Assert.True(audio.IsPlayingSound("Menu"));
        audio.PlayFx("Garo");
        Assert.True(audio.IsPlayingFx("Garo"));
    }

    [Fact]
    public void PauseButtonAndEscapeOpenAndCloseThePauseMenu()
    {
        LevelState levelState = TestEngine.Playing("Level02");

        Buttons().Pause();
        Host.Frame(TestEngine.frameTime);
        Assert.True(levelState.gamePaused);
        Assert.True(MenuShown());

        // Escape closes the menu Pause opened, and the next lines check the reverse order too.
        Host.PressKey(KeyCode.Escape);
        Host.Frame(TestEngine.frameTime);
        Assert.False(levelState.gamePaused);
        Assert.False(MenuShown());

        Host.PressKey(KeyCode.Escape);
        Host.Frame(TestEngine.frameTime);
        Assert.True(MenuShown());
        Buttons().Pause();
        Host.Frame(TestEngine.frameTime);
        Assert.False(MenuShown());
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void ClosingTheMenuOpenedOverADialogueLeavesTheLevelPaused()
    {
        LevelState levelState = TestEngine.Level("Level02");
        // Level, unlike Playing, leaves the opening dialogue up; it pauses the level without
        // showing the menu.
        Assert.True(levelState.gamePaused);
        Assert.False(MenuShown());

        Buttons().Pause();
        Host.Frame(TestEngine.frameTime);
        Assert.True(MenuShown());

        Buttons().Pause();
        Host.Frame(TestEngine.frameTime);
        Assert.False(MenuShown());
        // Closing the menu doesn't unpause, because the dialogue's pause still holds.
        Assert.True(levelState.gamePaused);
    }

    [Fact]
    public void OptionsOpenAndCloseFromThePauseMenuAndCloseOnResume()
    {
        TestEngine.Playing("Level02");
        GameObject options = Buttons().options;
        Buttons().Pause();
        Host.Frame(TestEngine.frameTime);

        Buttons().OptionsLevel();
        Host.Frames(2, TestEngine.frameTime);
        Assert.True(options.activeInHierarchy);
        // The options panel's sliders act as the MainMenu ones do, each on its own list.
        options.transform.Find("MusicSlider").GetComponent<Slider>().value = 0.5f;
        options.transform.Find("FxSlider").GetComponent<Slider>().value = 0.25f;
        Assert.All(AudioManager.audioManager.sounds, s => Assert.Equal(0.5f, s.source.volume));
        Assert.All(AudioManager.audioManager.fxs, s => Assert.Equal(0.25f, s.source.volume));
        Buttons().OptionsLevel();
        Host.Frame(TestEngine.frameTime);
        Assert.False(options.activeInHierarchy);

        Buttons().OptionsLevel();
        Host.Frame(TestEngine.frameTime);
        // Resuming with the options open closes them too.
        Buttons().Pause();
        Host.Frames(2, TestEngine.frameTime);
        Assert.False(options.activeInHierarchy);
        Assert.Empty(Host.errors);
    }

    /// <summary>
    /// Clicks the button on the open pause menu, then waits out the fade.
    /// </summary>
    private static void FromPauseMenu(System.Action<ButtonsController> aClick)
    {
        TestEngine.Playing("Level02");
        GameController.gameController.lvlsUnlocked = 3;
        Buttons().Pause();
        Host.Frame(TestEngine.frameTime);
        aClick(Buttons());
        // 30 frames wait out the fade and the scene load.
        Host.Frames(30, TestEngine.frameTime);
    }

    [Fact]
    public void RestartLevelSavesTheSlotAndReloadsTheLevelUnpaused()
    {
        GameObject before = null;
        FromPauseMenu(b =>
        {
            before = GameObject.Find("LevelState");
            b.RestartLevel();
        });

        // The saved value is the 3 set before the click, so RestartLevel saved the slot.
        Assert.Equal(3, TestEngine.Saved("lvlsUnlocked"));
        Assert.Equal("Level02", SceneManager.GetActiveScene().name);
        // A different LevelState object shows the scene was loaded anew.
        Assert.NotSame(before, GameObject.Find("LevelState"));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void MenuCampaignSavesTheSlotAndLoadsTheCampaign()
    {
        FromPauseMenu(b => b.MenuCampaign());

        Assert.Equal(3, TestEngine.Saved("lvlsUnlocked"));
        Assert.Equal("Campaign", SceneManager.GetActiveScene().name);
        // The campaign brings back the menu music and stops the theme.
        Assert.True(AudioManager.audioManager.IsPlayingSound("Menu"));
        Assert.False(AudioManager.audioManager.IsPlayingSound("Theme"));
        Assert.Empty(Host.errors);
    }
}
