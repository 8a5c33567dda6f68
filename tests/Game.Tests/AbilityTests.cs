/*
 * Drives whole levels through TestEngine and Host to check the two ability buttons that
 * PlayerHabilities manages. Each test selects a button through its handler, clicks a world point
 * with Host.Click, and then advances simulated time with Host.Frame or TestEngine.Seconds. It then
 * checks goblin speed and hit points, the clones the ability spawns, and the button's Image color
 * and EventTrigger state until the cooldown ends. Every test starts from TestEngine.Playing, so
 * the helpers that find scene objects only work after it. Most tests end by asserting that Host
 * recorded no errors.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The royal whip speeds up the goblins it touches and the catapult throws a rock at the
/// clicked point; each button then cools down.
/// </summary>
public class AbilityTests
{
    /// <summary>
    /// Level04, entered with the catapult bought up to aCatapultUpgrades, its opening dialogue
    /// clicked through so the level runs unpaused.
    /// </summary>
    private static LevelState Playing(int aCatapultUpgrades)
    {
        // The upgrade tier is set on the shared GameController inside the callback handed to
        // TestEngine.Playing, not after the level is running.
        return TestEngine.Playing("Level04", () => GameController.gameController.catapultUpgrades = aCatapultUpgrades);
    }

    /// <summary>
    /// The ability button's handler, as its EventTrigger calls it.
    /// </summary>
    private static GameObject Select(string aButton)
    {
        GameObject button = GameObject.Find(aButton);
        // The handler is called directly rather than through a click on the button, so selection
        // needs no UI hit test. Calling it again on the same button drops the selection, as the
        // last test shows.
        GameObject.Find("PlayerHabilities").GetComponent<PlayerHabilities>().SetButtonSelect(button);
        return button;
    }

    /// <summary>
    /// A looter summoned from the spawn point, a second and a half down the path.
    /// </summary>
    private static Goblin Looter(LevelState aLevelState)
    {
        TestEngine.Summon(0);
        TestEngine.Seconds(1.5f);
        // The summoned looter is taken as goblins[0], so this only holds if no goblin was listed
        // before the summon.
        return aLevelState.goblins[0].GetComponent<Goblin>();
    }

    [Fact]
    public void TheRoyalWhipSpeedsUpTheGoblinsItTouchesAndItsButtonCoolsDown()
    {
        LevelState levelState = Playing(0);
        Goblin looter = Looter(levelState);
        // 80 is the looter's speed before any whip, the baseline that the later asserts return to.
        Assert.Equal(80f, looter.velocityNow);

        GameObject button = Select("RoyalWhip");
        Host.Click(looter.transform.position, TestEngine.frameTime);
        // The click alone does not settle the effect; one more frame is run before checking that
        // the speed rose from 80 to 120, which is half again.
        Host.Frame(TestEngine.frameTime);
        Assert.Equal(120f, looter.velocityNow);
        // The click fires the whip and opens no info panel on the goblin.
        Assert.False(Object.FindObjectOfType<HudStats>().InfoGoblins.activeInHierarchy);
        // Using the ability clears the selection and turns the button red with its trigger
        // disabled, which marks the cooldown.
        Assert.Null(GameObject.Find("PlayerHabilities").GetComponent<PlayerHabilities>().activeButton);
        Assert.Equal(Color.red, button.GetComponent<Image>().color);
        Assert.False(button.GetComponent<EventTrigger>().enabled);

        // The boost has worn off by 3.1 s, but the button is only white again after 5.1 s, so the
        // cooldown outlasts the speed boost.
        TestEngine.Seconds(3.1f);
        Assert.Equal(80f, looter.velocityNow);
        TestEngine.Seconds(2f);
        Assert.Equal(Color.white, button.GetComponent<Image>().color);
        Assert.True(button.GetComponent<EventTrigger>().enabled);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void TheCatapultThrowsARockThatHitsWhatStandsWhereItLandsAndItsButtonCoolsDown()
    {
        Playing(0);
        CastleGate gate = GameObject.Find("Gate").GetComponent<CastleGate>();
        float hp = gate.hp;
        Vector2 target = gate.transform.Find("StopGoblinMove").position;

        GameObject button = Select("Catapult");
        // The click spawns the catapult and its rock at once, while the gate keeps its hit points
        // until the rock lands.
        Host.Click(target, TestEngine.frameTime);
        Assert.NotNull(GameObject.Find("CatapultHabilitie(Clone)"));
        GameObject rock = GameObject.Find("CatapultRock(Clone)");
        Assert.NotNull(rock);
        Assert.Equal(hp, gate.hp);

        TestEngine.Seconds(1.6f);
        // Within 1.6 s the rock lands less than 30 units from the clicked point and takes 50 from
        // the gate.
        Assert.True(((Vector2)rock.transform.position - target).magnitude < 30f);
        Assert.Equal(hp - 50f, gate.hp);
        Assert.True(gate.hitCatapult);
        Assert.Equal(Color.red, button.GetComponent<Image>().color);
        // At tier zero the button is white again by 20.6 s after the throw.
        TestEngine.Seconds(19f);
        Assert.Equal(Color.white, button.GetComponent<Image>().color);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void AtTierOneTheRockHitsAStructureWithHitAndAWarriorWithHitCatapultAndCoolsDownLonger()
    {
        // Level06's barricade and a warrior beside it.
        TestEngine.Playing("Level06", () => GameController.gameController.catapultUpgrades = 1);
        Barricade barricade = GameObject.Find("barricade").GetComponent<Barricade>();
        Vector2 target = barricade.transform.position + new Vector3(40f, 0f, 0f);
        // The warrior stands 50 units right of the target, which is itself 40 right of the
        // barricade, so both should be in the rock's reach.
        HumanWarrior warrior = Object.Instantiate(Scenes.warriorPrefab, target + new Vector2(50f, 0f), Quaternion.identity).GetComponent<HumanWarrior>();
        warrior.setDestinyPoint(warrior.transform);

        GameObject button = Select("Catapult");
        Host.Click(target, TestEngine.frameTime);
        // Frames run until the warrior, which starts at 60, first takes damage, for at most 40
        // frames.
        for (int i = 0; i < 40 && warrior.hp == 60f; i++)
        {
            Host.Frame(TestEngine.frameTime);
        }
        // 60 to 10 is a 50 hit, and the warrior is tinted red one frame later.
        Assert.Equal(10f, warrior.hp);
        Host.Frame(TestEngine.frameTime);
        Assert.Equal(Color.red, warrior.GetComponent<SpriteRenderer>().color);
        Assert.Equal(20f, barricade.hp);
        Assert.False(barricade.hitCatapult);
        // Still red at 27 s and white by 29 s, longer than the 20.6 s that was enough at tier
        // zero.
        TestEngine.Seconds(27f);
        Assert.Equal(Color.red, button.GetComponent<Image>().color);
        TestEngine.Seconds(2f);
        Assert.Equal(Color.white, button.GetComponent<Image>().color);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void AtTheLastTierTheWhipHealsAndAddsHalfTheSpeedAgainForFiveSeconds()
    {
        LevelState levelState = Playing(0);
        // The whip tier is raised after the level is entered and before the whip is used, since
        // the effect is read when the whip fires.
        GameController.gameController.royalWhipUpgrades = 4;
        Goblin looter = Looter(levelState);
        // The looter is wounded first so that the heal of 10 can be seen in its hit points.
        looter.Hit(20f, 0);
        float hp = looter.hp;
        Select("RoyalWhip");
        Host.Click(looter.transform.position, TestEngine.frameTime);
        Host.Frame(TestEngine.frameTime);
        Assert.Equal(200f, looter.velocityNow);
        Assert.Equal(hp + 10f, looter.hp);
        // Still at 200 after 4.7 s and back to 80 by 5.1 s, so the boost ends between them.
        TestEngine.Seconds(4.7f);
        Assert.Equal(200f, looter.velocityNow);
        TestEngine.Seconds(0.4f);
        Assert.Equal(80f, looter.velocityNow);
    }

    [Fact]
    public void WithTheWhipSelectedTheTavernsButtonAndTheSpawnPointStillTakeTheirClicks()
    {
        Playing(0);
        StopShielders posts = GameObject.Find("Tabern").GetComponentInChildren<StopShielders>();
        TestEngine.Summon(0);
        // Waits up to 20 s for the tavern's post button to show once a goblin is under way.
        Assert.True(TestEngine.Until(() => posts.button.activeInHierarchy, 20f));
        Select("RoyalWhip");

        // With the whip selected, both clicks act on their own targets: posts get shielders and
        // the spawn HUD opens, while no whip spawns and the selection stays.
        Host.Click(posts.button.transform.position, TestEngine.frameTime);
        Host.Click(Scenes.spawnPoint, TestEngine.frameTime);

        Assert.True(posts.CountShieldersList() > 0);
        Assert.NotNull(GameObject.Find("SquareHUD(Clone)"));
        Assert.Null(GameObject.Find("Whip(Clone)"));
        Assert.NotNull(GameObject.Find("PlayerHabilities").GetComponent<PlayerHabilities>().activeButton);
    }

    [Fact]
    public void PressingAnotherButtonSwapsTheSelectionAndPressingItAgainDropsIt()
    {
        Playing(0);
        PlayerHabilities habilities = GameObject.Find("PlayerHabilities").GetComponent<PlayerHabilities>();
        Image whip = Select("RoyalWhip").transform.GetChild(0).GetComponent<Image>();
        // images[1] is the whip's selected sprite and images[0] its unselected one; for the
        // catapult they are images[3] and images[2].
        Assert.Same(habilities.images[1], whip.sprite);
        Image catapult = Select("Catapult").transform.GetChild(0).GetComponent<Image>();
        Assert.Same(habilities.images[0], whip.sprite);
        Assert.Same(habilities.images[3], catapult.sprite);

        Select("Catapult");
        Assert.Same(habilities.images[2], catapult.sprite);
        // After the catapult is dropped, a click spawns neither ability.
        Host.Click(new Vector2(-300f, -300f), TestEngine.frameTime);
        Assert.Null(GameObject.Find("CatapultHabilitie(Clone)"));
        Assert.Null(GameObject.Find("Whip(Clone)"));
    }
}
