/*
 * Plays Level01, Level02 and Level04 through TestEngine and Host. A level ends by breaking the
 * gate, by a warrior reaching its end, or by running out of beer and goblins. The tests then check
 * the HUD labels, the victory and lose screens, the GameController fields, the saved values and
 * the rows of Metrics.xml. GateFalls forces the gate down; WarriorReachesItsEnd builds a two-point
 * path and runs frames until the warrior is gone; MetricsRows reads one level's rows. Most tests
 * end by asserting that Host.errors stayed empty.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A level from its start to the win or the loss, with the HUD, the
/// slot and the Metrics.xml row it leaves.
/// </summary>
public class LevelRunTests
{
    private static string Label(string aName)
    {
        // GameObject.Find returns null when no active object has the name, and GetComponent then
        // throws.
        return GameObject.Find(aName).GetComponent<Text>().text;
    }

    private static void GateFalls()
    {
        // 1000 damage is expected to bring the gate down at once; the three frames let its fall
        // reach the level's win handling.
        GameObject.Find("Gate").GetComponent<CastleGate>().Hit(1000f);
        Host.Frames(3, TestEngine.frameTime);
    }

    /// <summary>
    /// A warrior costing aLifeLose walks a short path of its own, off the road, to its end; the
    /// biggest scale the HUD heart reached meanwhile.
    /// </summary>
    private static float WarriorReachesItsEnd(int aLifeLose)
    {
        GameObject path = null;
        // The warrior is spawned on the first point at x −600, so it has 100 units to cover to the
        // second at x −700.
        Host.Build(() =>
        {
            path = new GameObject("ShortWarriorPath");
            foreach (float x in new[] { -600f, -700f })
            {
                GameObject point = new GameObject("Point");
                point.transform.SetParent(path.transform, false);
                point.transform.localPosition = new Vector3(x, -300f, 0f);
            }
        });
        GameObject warrior = Object.Instantiate(Scenes.warriorPrefab, new Vector2(-600f, -300f), Quaternion.identity);
        warrior.GetComponent<HumanWarrior>().lifeLose = aLifeLose;
        warrior.GetComponent<HumanWarrior>().SetPathObject(path);
        Transform heart = GameObject.Find("Heart").transform;
        float biggest = 0f;
        // The loop stops at 200 frames, or 10 frames after the warrior is destroyed, whichever
        // comes first. The extra frames let the heart's pulse run. Unity's overloaded == makes a
        // destroyed warrior compare equal to null.
        for (int i = 0, after = 0; i < 200 && after < 10; i++)
        {
            Host.Frame(TestEngine.frameTime);
            // Only the peak x scale is kept, since by the end of the loop the heart may be back at
            // 1.
            biggest = Mathf.Max(biggest, heart.localScale.x);
            after += warrior == null ? 1 : 0;
        }
        // Fails if 200 frames weren't enough for the warrior to arrive.
        Assert.True(warrior == null);
        return biggest;
    }

    private static List<XElement> MetricsRows(string aLevel)
    {
        XDocument metrics = XDocument.Load(Path.Combine(Application.persistentDataPath, "Metrics.xml"));
        // Keeps only the rows whose Nivel element equals the level name.
        return metrics.Root.Elements("Row").Where(r => r.Element("Nivel").Value == aLevel).ToList();
    }

    private static int CandiesShown(LevelState aLevelState)
    {
        // Counts the active candy objects, from 0 to 3.
        return new[] { aLevelState.candy1Object, aLevelState.candy2Object, aLevelState.candy3Object }.Count(c => c.activeInHierarchy);
    }

    [Fact]
    public void TheTimerCountsWhileUnpausedAndStandsWhilePaused()
    {
        LevelState levelState = TestEngine.Playing("Level02");
        // Advances the clock so the timer reads 59.75 seconds; the label drops the fraction and
        // shows 00 : 59.
        Host.Frame(59.75f - levelState.GetLevelTimer());
        Assert.Equal("00 : 59", Label("LevelTimer"));

        // 59.75 + 5.5 = 65.25 seconds, which the label shows as 01 : 05.
        Host.Frame(5.5f);
        Assert.Equal(65.25f, levelState.GetLevelTimer(), 3);
        Assert.Equal("01 : 05", Label("LevelTimer"));

        Host.PressKey(KeyCode.Escape);
        // Once Escape has paused the level, 13 frames of 5 seconds each, 65 seconds in all, leave
        // the timer and its label unchanged.
        Host.Frames(13, 5f);
        Assert.Equal("01 : 05", Label("LevelTimer"));
        Assert.Equal(65.25f, levelState.GetLevelTimer(), 3);
    }

    [Fact]
    public void TheGateFallingWinsAndRecordsTheLevelOnce()
    {
        LevelState levelState = TestEngine.Playing("Level02");
        Host.Frames(40, TestEngine.frameTime);
        // The time is rounded to whole seconds, as timeLvl2 is expected to hold it.
        int seconds = Mathf.RoundToInt(levelState.GetLevelTimer());

        GateFalls();
        // 40 more frames after the fall check that the win is recorded once, not on every frame:
        // MetricsRows must then return a single row.
        Host.Frames(40, TestEngine.frameTime);

        Assert.True(levelState.victoryObject.activeInHierarchy);
        Assert.Equal(3, CandiesShown(levelState));
        Assert.False(levelState.canvas.activeInHierarchy);
        Assert.False(levelState.LooseObject.activeInHierarchy);
        GameController game = GameController.gameController;
        // The same three values must be in GameController and in the saved slot: 3 candies, the
        // rounded time, and lvlsUnlocked 3.
        Assert.Equal(new[] { 3, seconds, 3 }, new[] { game.candiesLvl2, game.timeLvl2, game.lvlsUnlocked });
        Assert.Equal(new[] { 3, seconds, 3 }, new[] { TestEngine.Saved("candiesLvl2"), TestEngine.Saved("timeLvl2"), TestEngine.Saved("lvlsUnlocked") });
        XElement row = Assert.Single(MetricsRows("Level02"));
        // Win and Loose are written as bool text.
        Assert.Equal(new[] { "True", "False" }, new[] { row.Element("Win").Value, row.Element("Loose").Value });
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void AfterAWinNoScriptThrowsWithAGoblinSelectedOrTheTowerCollapsing()
    {
        TestEngine.Playing("Level04");
        Goblin looter = TestEngine.SummonLooter();
        TestEngine.Seconds(1f);
        Host.Click(looter.transform.position, TestEngine.frameTime);

        // The gate falls first, while the looter is still selected in the info panel. The tower's
        // collapse then follows the win.
        GateFalls();
        // As the tower's collapse clip ends: it leaves a build spot.
        Host.Send(GameObject.Find("Tower"), "DestroyTower");
        Host.Frames(20, TestEngine.frameTime);

        // The collapse still leaves its build spot after the win.
        Assert.NotNull(GameObject.Find("BuildEstructure(Clone)"));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void AReplayKeepsTheBestTimeAndCandiesAndGivesNoTimeCandyFromThreeMinutes()
    {
        LevelState levelState = TestEngine.Playing("Level02");
        GameController game = GameController.gameController;
        // The slot already holds 100 seconds, 3 candies and 5 unlocked levels. Then 37 frames of 5
        // seconds, 185 seconds, take the run past three minutes.
        game.timeLvl2 = 100;
        game.candiesLvl2 = 3;
        game.lvlsUnlocked = 5;
        Host.Frames(37, 5f);

        GateFalls();

        // With no time candy the win shows 2 of 3.
        Assert.Equal(2, CandiesShown(levelState));
        // Nothing in the slot drops: 100 seconds beats 185, 3 candies beat 2, and 5 unlocked
        // levels isn't cut back to 3.
        Assert.Equal(new[] { 100, 3, 5 }, new[] { game.timeLvl2, game.candiesLvl2, game.lvlsUnlocked });
    }

    [Fact]
    public void AWarriorAtItsEndCostsTheLifeTheHudEventsAndMetricsReport()
    {
        LevelState levelState = TestEngine.Playing("Level02");
        TestEngine.SummonLooter();
        Assert.Equal("8", Label("BeerText"));
        Assert.Equal("8", Label("BeerTextShadow"));
        // With 8 beer the bar sits at −550 + 8 / 50 × 93 = −535.12, checked to two decimals.
        Assert.Equal(-550f + 8f / 50f * 93f, GameObject.Find("BeerBar").transform.localPosition.y, 2);

        // A warrior costing 3 takes life from 5 to 2.
        float heart = WarriorReachesItsEnd(3);

        Assert.Equal("2", Label("LifeText"));
        Assert.Equal("2", Label("LifeTextShadow"));
        // The heart grew past 1.1 while it pulsed, and it is back at 1 once done.
        Assert.True(heart > 1.1f);
        Assert.Equal(1f, GameObject.Find("Heart").transform.localScale.x, 3);
        Assert.Equal(2f, TestEngine.Events().PlayerHP);
        Assert.False(levelState.LooseObject.activeInHierarchy);

        // Under 3 lives the win gives no life candy.
        GateFalls();
        Assert.Equal(2, CandiesShown(levelState));
        // The single Level02 row records the 2 lives left at the win.
        Assert.Equal("2", Assert.Single(MetricsRows("Level02")).Element("PlayerHp").Value);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void LifeAtZeroLosesShowsTheLoseScreenAndItsRowRecordsIt()
    {
        LevelState levelState = TestEngine.Playing("Level02");

        // A warrior costing 5 takes life from 5 to 0, which loses the level.
        WarriorReachesItsEnd(5);

        Assert.True(levelState.LooseObject.activeInHierarchy);
        Assert.False(levelState.victoryObject.activeInHierarchy);
        Assert.False(levelState.canvas.activeInHierarchy);
        // The pause key does nothing once the level is lost.
        Host.PressKey(KeyCode.Escape);
        Host.Frame(TestEngine.frameTime);
        // gamePaused stays false after Escape.
        Assert.False(levelState.gamePaused);

        GameObject.Find("ButtonsController").GetComponent<ButtonsController>().MenuCampaign();
        XElement row = Assert.Single(MetricsRows("Level02"));
        // The row, read after MenuCampaign, records Loose True and PlayerHp 0.
        Assert.Equal(new[] { "False", "True", "0" }, new[] { row.Element("Win").Value, row.Element("Loose").Value, row.Element("PlayerHp").Value });
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void TheBeerAFallenTowerPaysPopsUpAndStopsAtTheMaximum()
    {
        TestEngine.Playing("Level02");
        // Near the maximum, once the gauge's own pop-up for that rise is gone.
        LevelState.levelBeer = 48f;
        // 25 frames let the gauge's own pop-up disappear, so the next Find can only see the
        // tower's.
        Host.Frames(25, TestEngine.frameTime);
        Assert.Null(GameObject.Find("BeerAdware(Clone)"));
        GameObject tower = GameObject.Find("Tower");

        // Hit, then the DestroyTower message, as the collapse clip would send it.
        tower.GetComponent<FirstEnemy>().Hit(1000f);
        Host.Send(tower, "DestroyTower");
        Host.Frames(2, TestEngine.frameTime);

        // The tower pays 5, which the events record, but the gauge stops at 50: 48 + 5 becomes 50,
        // and the pop-up and its shadow show +2, the amount actually added.
        Assert.Equal("50", Label("BeerText"));
        GameObject popUp = GameObject.Find("BeerAdware(Clone)");
        Assert.Equal("+2", popUp.GetComponent<Text>().text);
        Assert.Equal("+2", popUp.GetComponent<TextBeerAdware>().shadow.GetComponent<Text>().text);
        Assert.Equal(5f, TestEngine.Events().cervezaAgregada);
        // After 25 more frames the pop-up is gone.
        Host.Frames(25, TestEngine.frameTime);
        Assert.Null(GameObject.Find("BeerAdware(Clone)"));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void NoBeerWithNoGoblinsLeftLosesOnAnyLevelButLevel01()
    {
        LevelState levelState = TestEngine.Playing("Level01");
        LevelState.levelBeer = 0f;
        Host.Frames(5, TestEngine.frameTime);
        // In Level01, no beer and no goblins don't lose the level.
        Assert.False(levelState.LooseObject.activeInHierarchy);

        levelState = TestEngine.Playing("Level02");
        LevelState.levelBeer = 2f;
        Goblin looter = TestEngine.SummonLooter();
        Host.Frames(5, TestEngine.frameTime);
        // At this low beer the bar's Image is disabled.
        Assert.False(GameObject.Find("BeerBar").GetComponent<Image>().enabled);
        Assert.False(levelState.LooseObject.activeInHierarchy);

        // Once the looter, the only goblin, falls, the level is lost within five frames.
        looter.Hit(1000f, 1);
        Host.Frames(5, TestEngine.frameTime);
        Assert.True(levelState.LooseObject.activeInHierarchy);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void AFreedWolfAndAWifeInFuryAreGoblinsLeft()
    {
        // Each of them is the last goblin once its partner falls with the beer out.
        for (int i = 0; i < 2; i++)
        {
            LevelState levelState = TestEngine.Playing("Level04");
            // The loop runs once with the rider and once with the cheater, each time from a fresh
            // Level04.
            GameObject prefab = i == 0 ? Scenes.riderPrefab : Scenes.cheaterPrefab;
            GameObject.Find("SpawnCenter").GetComponent<SpawnObjects>().SpawnGoblins(prefab, 1, 0f);
            LevelState.levelBeer = 0f;
            Host.Frames(2, TestEngine.frameTime);
            Goblin partner = GameObject.Find(prefab.name + "(Clone)").GetComponent<Goblin>();
            // The rider's wolf and the cheater's wife are the goblins that remain once the spawned
            // one falls.
            GameObject left = i == 0 ? partner.GetComponent<OnlyRider>().wolf : partner.GetComponent<CheaterHousband>().wife;

            partner.Hit(1000f, 1);
            Host.Frames(5, TestEngine.frameTime);
            // The remaining partner alone keeps the level from being lost.
            Assert.False(levelState.LooseObject.activeInHierarchy);
            left.GetComponent<Goblin>().Hit(1000f, 1);
            Host.Frames(5, TestEngine.frameTime);
            Assert.True(levelState.LooseObject.activeInHierarchy);
        }
        Assert.Empty(Host.errors);
    }
}
