/*
 * Drives Level04 and Level06 through TestEngine and Host. Each test clicks a goblin, a tower or a
 * building. It then compares the texts of the ShowInfo component on one of the HudStats panels
 * against an expected row of stats. Shown reads those texts and asserts first that the panel is
 * active. Hit calls between frames check that an open panel's hp text follows the damage, not only
 * what it showed when opened. Most tests end by asserting that Host.errors stayed empty.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A click on a goblin, a tower or a goblin structure shows its stats in the info panel,
/// kept up to date; a click on the goblin panel closes it.
/// </summary>
public class InfoPanelTests
{
    /// <summary>
    /// A screen point over the open goblin panel; clicking there is what closes that panel in the
    /// first test.
    /// </summary>
    private static readonly Vector2 panelPoint = new Vector2(1000f, -400f);

    /// <summary>
    /// Level04, the first level with the info panels, once its opening dialogue is clicked through.
    /// </summary>
    private static HudStats RunningLevel()
    {
        TestEngine.Playing("Level04");
        // FindObjectOfType returns null if the level holds no HudStats, and every later panel read
        // would then throw.
        return Object.FindObjectOfType<HudStats>();
    }

    private static string[] Shown(GameObject aPanel)
    {
        // A hidden panel can still hold texts from its last target, so Shown fails here rather
        // than compare them.
        Assert.True(aPanel.activeInHierarchy);
        // The returned strings keep textInfo's order, which the expected arrays mirror: name
        // first, then the panel's other stats.
        Text[] texts = aPanel.GetComponent<ShowInfo>().textInfo;
        string[] shown = new string[texts.Length];
        for (int i = 0; i < texts.Length; i++)
        {
            shown[i] = texts[i].text;
        }
        return shown;
    }

    [Fact]
    public void AGoblinsStatsShowFollowItsHpAndThePanelClosesOnAClick()
    {
        HudStats hud = RunningLevel();
        Goblin looter = TestEngine.SummonLooter();
        TestEngine.Seconds(1f);

        Host.Click(looter.transform.position, TestEngine.frameTime);
        Assert.Equal(new[] { "Looter", "40/40", "5", "0%", "0%" }, Shown(hud.InfoGoblins));
        // Opening the goblin panel leaves the tower panel hidden.
        Assert.False(hud.InfoTower.activeInHierarchy);

        // 15 damage out of 40 hp; one frame later the second text reads 25/40.
        looter.Hit(15f, 1);
        Host.Frame(TestEngine.frameTime);
        Assert.Equal("25/40", Shown(hud.InfoGoblins)[1]);

        Host.Click(panelPoint, TestEngine.frameTime);
        // Five frames let the panel's closing run before its state is read.
        Host.Frames(5, TestEngine.frameTime);
        Assert.False(hud.InfoGoblins.activeInHierarchy);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void AHumanTowersStatsShowWithItsRangeAndFollowItsHp()
    {
        HudStats hud = RunningLevel();
        FirstEnemy tower = GameObject.Find("Tower").GetComponent<FirstEnemy>();

        Host.Click(Scenes.towerPoint, TestEngine.frameTime);
        Assert.Equal(new[] { "Torre", "10", "0.5/s", "200/200" }, Shown(hud.InfoTower));
        GameObject range = GameObject.Find("Range(Clone)");
        // The range marker's x scale is compared to 4.4 within three decimals.
        Assert.Equal(4.4f, range.transform.localScale.x, 3);

        // 200 − 60 = 140, shown in the fourth text after one frame.
        tower.Hit(60f);
        Host.Frame(TestEngine.frameTime);
        Assert.Equal("140/200", Shown(hud.InfoTower)[3]);

        // A click on open ground hides the panel and its range.
        Host.Click(new Vector2(0f, -400f), TestEngine.frameTime);
        Assert.False(hud.InfoTower.activeInHierarchy);
        Assert.Null(GameObject.Find("Range(Clone)"));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void GoblinStructuresShowTheirStatsInTheirPanel()
    {
        HudStats hud = RunningLevel();
        // Where a build spot, once built on, leaves them.
        Vector2 chamanPoint = new Vector2(-250f, -200f);
        Vector2 watchtowerPoint = new Vector2(0f, -350f);
        // The structures are instantiated straight at the two points; the frame after lets them
        // start before they are clicked.
        Object.Instantiate(Scenes.chamanTowerPrefab, chamanPoint, Quaternion.identity);
        Object.Instantiate(Scenes.watchtowerPrefab, watchtowerPoint, Quaternion.identity);
        Host.Frame(TestEngine.frameTime);

        Host.Click(chamanPoint, TestEngine.frameTime);
        Assert.Equal(new[] { "Chaman", "150/150", "Cura y fortalece a los goblins cercanos" }, Shown(hud.InfoEstructure));

        Host.Click(watchtowerPoint, TestEngine.frameTime);
        // Clicking the watchtower closes the structure panel, and the watchtower's stats show in
        // the tower panel instead.
        Assert.False(hud.InfoEstructure.activeInHierarchy);
        Assert.Equal(new[] { "Atalaya", "15", "1.0/s", "150/150" }, Shown(hud.InfoTower));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void TheHarasserTheCheaterTheTavernAndTheGodTowerShowTheirStatsAndTheSpawnPointNone()
    {
        TestEngine.Playing("Level06");
        HudStats hud = Object.FindObjectOfType<HudStats>();
        // levelBeer is static, so it is set on the class rather than on the level's instance.
        LevelState.levelBeer = 20f;
        TestEngine.Summon(3);
        TestEngine.Seconds(3.1f);
        TestEngine.Summon(7);
        Host.Click(Scenes.spawnPoint, TestEngine.frameTime);
        // A click on the spawn point opens no goblin panel.
        Assert.False(hud.InfoGoblins.activeInHierarchy);
        TestEngine.Seconds(1f);

        Host.Click(GameObject.Find("Harasser(Clone)").transform.position, TestEngine.frameTime);
        Assert.Equal("Harasser", Shown(hud.InfoGoblins)[0]);
        // The click is 15 units to the right of the Cheater's position on x, and it is still
        // expected to select it.
        Host.Click(GameObject.Find("Cheater(Clone)").transform.position + new Vector3(15f, 0f, 0f), TestEngine.frameTime);
        Assert.Equal("Cheater", Shown(hud.InfoGoblins)[0]);
        Host.Click(Scenes.tabernPoint, TestEngine.frameTime);
        Assert.Equal(new[] { "Taberna", "200/200", "Los Looters roban su cerveza" }, Shown(hud.InfoEstructure));
        Host.Click(GameObject.Find("GodTower").transform.position, TestEngine.frameTime);
        Assert.Equal(new[] { "Torre divina", "10", "0.7/s", "300/300" }, Shown(hud.InfoTower));
    }

    [Fact]
    public void ClicksWhilePausedOpenNoPanel()
    {
        HudStats hud = RunningLevel();
        GameObject.Find("ButtonsController").GetComponent<ButtonsController>().Pause();

        Host.Click(Scenes.towerPoint, TestEngine.frameTime);

        Assert.False(hud.InfoTower.activeInHierarchy);
    }
}
