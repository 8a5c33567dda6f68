/*
 * Tests for summoning goblins from the spawn point. A click opens the goblin menu, and a button
 * charges beer once, puts the goblins on the level's path and registers each one with
 * DistanceManager and the EventManager counters. The spawn cooldown keeps the menu closed until
 * the ProgressBarSpawn bar fills again. The tests also check that low beer, a click off the menu,
 * or a pause each leave beer, goblins and the timer as they were.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The spawn point opens the goblin menu, a button pays the beer and puts goblins on the
/// path, and the cooldown holds the spawn point shut until the progress bar is full again.
/// </summary>
public class SummonTests
{
    private static GameObject Menu()
    {
        // Gives null whenever the menu is closed; tests compare it with == null.
        return GameObject.Find("SquareHUD(Clone)");
    }

    private static SpawnObjects Spawn()
    {
        return GameObject.Find("SpawnCenter").GetComponent<SpawnObjects>();
    }

    [Fact]
    public void TheSpawnPointSummonsGoblinsOnThePathAndTheBarFillsOverTheCooldown()
    {
        LevelState levelState = TestEngine.Playing("Level01");
        float beer = LevelState.levelBeer;
        Image bar = GameObject.Find("ProgressBarSpawn").GetComponent<Image>();
        Assert.Equal(1f, bar.fillAmount);

        Host.Click(Scenes.spawnPoint, TestEngine.frameTime);
        GameObject menu = Menu();
        Assert.NotNull(menu);
        int shown = 0;
        // Counts only the active children, which must match the number of unlocked buttons.
        for (int i = 0; i < menu.transform.childCount; i++)
        {
            shown += menu.transform.GetChild(i).gameObject.activeSelf ? 1 : 0;
        }
        Assert.Equal(LevelState.cantButtonsSquareHUD, shown);

        SelectGoblin looters = menu.transform.GetChild(0).GetComponent<SelectGoblin>();
        // Setting cant to 3 makes one click summon three goblins.
        looters.cant = 3;
        Host.Click(Scenes.ButtonPoint(0), TestEngine.frameTime);

        Assert.True(Menu() == null);
        // The cost is charged once for all three goblins, not once per goblin.
        Assert.Equal(beer - looters.goblinCost, LevelState.levelBeer);
        Assert.Equal(3, levelState.goblins.Count);
        Assert.Equal(3, TestEngine.Events().LootersInvocados);
        GameObject path = GameObject.Find("Path");
        foreach (GameObject goblin in levelState.goblins)
        {
            Assert.Equal("Looter(Clone)", goblin.name);
            Assert.Same(path, goblin.GetComponent<Goblin>().GetPathObject());
            Assert.Contains(goblin, GameObject.Find("DistanceManager").GetComponent<KeepDistance>().listPlayers);
        }

        TestEngine.Seconds(1f);
        // One second after spawning, the first goblin has moved more than 30 units to the right of
        // the spawn point.
        Assert.True(levelState.goblins[0].transform.position.x > Scenes.spawnPoint.x + 30f);
        float third = bar.fillAmount;
        // One second into the cooldown the bar has only partly refilled; by 3.1 seconds the timer
        // is 0 and the bar is full.
        Assert.InRange(third, 0.2f, 0.5f);
        TestEngine.Seconds(1f);
        Assert.True(bar.fillAmount > third);
        TestEngine.Seconds(1.1f);
        Assert.Equal(0f, Spawn().GetTimer());
        Assert.Equal(1f, bar.fillAmount);
        // Its pulse on filling ends at the bar's own size.
        TestEngine.Seconds(0.5f);
        Assert.Equal(new Vector3(1f, 1f, 1f), bar.transform.localScale);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void EachKindIsCountedInItsOwnCounter()
    {
        TestEngine.Playing("Level01");
        // The prefab order must match the counter order below, since the two arrays are compared
        // index by index.
        GameObject[] prefabs = { Scenes.shielderPrefab, Scenes.chiefPrefab, Scenes.cheaterPrefab, Scenes.cooperPrefab, Scenes.harasserPrefab, Scenes.vulturePrefab, Scenes.riderPrefab };
        foreach (GameObject prefab in prefabs)
        {
            // This calls SpawnGoblins directly, so no menu is opened and no beer is charged.
            Spawn().SpawnGoblins(prefab, 1, 0f);
        }

        EventManager events = TestEngine.Events();
        int[] counters = { events.ShieldersInvocados, events.ChiefsInvocados, events.CheatersInvocados, events.CoopersInvocados, events.HarasserInvocados, events.VulturesInvocados, events.RidersInvocados };
        Assert.Equal(new int[] { 1, 1, 1, 1, 1, 1, 1 }, counters);
    }

    [Fact]
    public void AClickDuringTheCooldownOpensNoMenu()
    {
        TestEngine.Playing("Level01");
        TestEngine.Summon(0);

        TestEngine.Seconds(1f);
        Host.Click(Scenes.spawnPoint, TestEngine.frameTime);
        // One second after a summon the cooldown still blocks the menu; at three seconds it opens
        // again.
        Assert.True(Menu() == null);

        TestEngine.Seconds(2f);
        Host.Click(Scenes.spawnPoint, TestEngine.frameTime);
        Assert.NotNull(Menu());
    }

    [Fact]
    public void TooLittleBeerSpawnsNothingBlinksTheAlertAndStartsNoCooldown()
    {
        LevelState levelState = TestEngine.Playing("Level01");
        // 1 beer is below the first button's cost, so that button shows its noAvailable mark.
        LevelState.levelBeer = 1f;
        Text alert = GameObject.Find("Alert").GetComponent<Text>();

        Host.Click(Scenes.spawnPoint, TestEngine.frameTime);
        Assert.True(Menu().transform.GetChild(0).GetComponent<SelectGoblin>().noAvailable.activeSelf);
        Host.Click(Scenes.ButtonPoint(0), TestEngine.frameTime);

        Assert.Empty(levelState.goblins);
        Assert.Equal(1f, LevelState.levelBeer);
        Assert.True(Menu() == null);
        Assert.True(alert.enabled);
        // A timer of 0 means no cooldown started, so the next click opens the menu right away.
        Assert.Equal(0f, Spawn().GetTimer());
        TestEngine.Seconds(2f);
        Assert.False(alert.enabled);
        Host.Click(Scenes.spawnPoint, TestEngine.frameTime);
        Assert.NotNull(Menu());
    }

    [Fact]
    public void AClickOffTheMenuClosesItAndSummonsNothing()
    {
        LevelState levelState = TestEngine.Playing("Level01");
        float beer = LevelState.levelBeer;
        Host.Click(Scenes.spawnPoint, TestEngine.frameTime);
        // A click 300 units below the spawn point lands off the menu.
        Host.Click(Scenes.spawnPoint + new Vector2(0f, -300f), TestEngine.frameTime);

        Assert.True(Menu() == null);
        Assert.Empty(levelState.goblins);
        Assert.Equal(beer, LevelState.levelBeer);
    }

    [Fact]
    public void WhilePausedTheSpawnPointOpensNoMenuAndTheCooldownWaits()
    {
        LevelState levelState = TestEngine.Playing("Level01");
        // Escape toggles the pause, and the following frame applies it.
        Host.PressKey(KeyCode.Escape);
        Host.Frame(TestEngine.frameTime);
        Assert.True(levelState.gamePaused);
        Host.Click(Scenes.spawnPoint, TestEngine.frameTime);
        Assert.True(Menu() == null);

        Host.PressKey(KeyCode.Escape);
        Host.Frame(TestEngine.frameTime);
        // The game is unpaused to summon and then paused again, so the cooldown is running when
        // the pause starts.
        TestEngine.Summon(0);
        Host.PressKey(KeyCode.Escape);
        Host.Frame(TestEngine.frameTime);
        float timer = Spawn().GetTimer();
        TestEngine.Seconds(5f);
        Assert.True(timer > 0f);
        // Five seconds (100 frames) of pause leave the nonzero timer exactly where it was.
        Assert.Equal(timer, Spawn().GetTimer());
    }
}
