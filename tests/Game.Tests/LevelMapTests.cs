/*
 * Opens the Campaign map from MainMenu with chosen values on the shared GameController. It then
 * checks which LevelSelector entries are active, how many candy sprites each shows, and that
 * selecting a level loads it. OpenMap sets lvlsUnlocked and the candy counts before ChangeSceneTo,
 * so they are in place when the Campaign scene is shown.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelMapTests
{
    /// <summary>
    /// The campaign map reached from the main menu, with the slot at aUnlocked levels and 3, 1 and
    /// 2 candies won on the first three.
    /// </summary>
    private static LevelSelector OpenMap(int aUnlocked)
    {
        TestEngine.Scene("MainMenu");
        GameController game = GameController.gameController;
        game.lvlsUnlocked = aUnlocked;
        game.candiesLvl1 = 3;
        game.candiesLvl2 = 1;
        game.candiesLvl3 = 2;
        GameObject.Find("MainMenu").GetComponent<MainMenu>().ChangeSceneTo("Campaign");
        TestEngine.UntilScene("Campaign");
        return GameObject.Find("LevelSelector").GetComponent<LevelSelector>();
    }

    /// <summary>
    /// The candies an entry shows: the number of its one sprite shown, 0 for none.
    /// </summary>
    private static int CandiesShown(GameObject aEntry)
    {
        // Sprite i stands for i + 1 candies. The Assert in the loop fails if a second sprite is
        // active, so each entry shows one sprite or none. For example, only sprites[2] active
        // gives 3.
        GameObject[] sprites = aEntry.GetComponent<ShowCandiesLvl>().candiesSprites;
        int shown = 0;
        for (int i = 0; i < sprites.Length; i++)
        {
            if (sprites[i].activeInHierarchy)
            {
                Assert.Equal(0, shown);
                shown = i + 1;
            }
        }
        return shown;
    }

    [Fact]
    public void TheUnlockedLevelsShowTheirCandiesAndOneIsPicked()
    {
        LevelSelector selector = OpenMap(4);
        // With lvlsUnlocked at 4, the first four of the six entries are active.
        Assert.Equal(new bool[] { true, true, true, true, false, false }, System.Array.ConvertAll(selector.levels, l => l.activeInHierarchy));
        Assert.Equal(3, CandiesShown(selector.levels[0]));
        Assert.Equal(1, CandiesShown(selector.levels[1]));
        Assert.Equal(2, CandiesShown(selector.levels[2]));
        // The fourth level is unlocked but holds no candies, so it shows 0.
        Assert.Equal(0, CandiesShown(selector.levels[3]));
        Assert.True(selector.Upgrades.activeInHierarchy);

        selector.SelectLevel("Level04");
        // The test waits for the scene to load before checking it and its LevelState.
        TestEngine.UntilScene("Level04");
        Assert.Equal("Level04", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("LevelState"));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void TheUpgradesEntryStaysHiddenUntilTheThirdLevelIsWon()
    {
        // With 3, the fourth entry and the Upgrades entry both stay hidden.
        LevelSelector selector = OpenMap(3);
        Assert.False(selector.levels[3].activeInHierarchy);
        Assert.False(selector.Upgrades.activeInHierarchy);
    }

    [Fact]
    public void AfterTheSixthLevelIsWonTheMapShowsItsSixEntries()
    {
        // With 7, every entry, all six, is active.
        LevelSelector selector = OpenMap(7);
        Assert.All(selector.levels, l => Assert.True(l.activeInHierarchy));
        Assert.Empty(Host.errors);
    }
}
