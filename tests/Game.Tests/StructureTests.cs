/*
 * Tests that drive goblin structures through simulated clicks and frames. A build spot's buttons
 * charge beer and raise a watchtower or chaman tower after a countdown, and a built watchtower can
 * be swapped for a cheaper catch tower. The tests then place warriors and goblins to check what
 * each structure does in play: the watchtower shoots warriors, the chaman tower buffs and heals
 * goblins and lifts the buffs when they leave, and the catch tower roots warriors. Each test
 * starts a fresh level through TestEngine.Playing, so no state carries over between tests.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A build spot's buttons pay beer and build a goblin structure; the watchtower shoots
/// warriors, the chaman tower buffs and heals goblins, the catch tower roots humans.
/// </summary>
public class StructureTests
{
    /// <summary>
    /// Clicks the build spot, then its button aButton (0 the watchtower, 1 the chaman tower), and
    /// waits out the countdown; the structure it built.
    /// </summary>
    private static GameObject Build(int aButton)
    {
        // The first click opens the spot's buttons; the second must land on one of them, so the
        // order matters.
        Host.Click(Scenes.buildPoint, TestEngine.frameTime);
        Host.Click(Scenes.StructureButtonPoint(aButton), TestEngine.frameTime);
        // Seconds rounds 3.2 / 0.05 to 64 frames, which is long enough for the build countdown to
        // finish.
        TestEngine.Seconds(3.2f);
        // Button 0 maps to the watchtower clone; any other value maps to the chaman tower clone.
        return GameObject.Find(aButton == 0 ? "GoblinWatchtower(Clone)" : "GoblinChamanTower(Clone)");
    }

    /// <summary>
    /// A warrior placed at aPoint that walks to aDestiny and stands there.
    /// </summary>
    private static HumanWarrior Warrior(Vector2 aPoint, Vector2 aDestiny)
    {
        // Only this bare object's transform is used, as the point the warrior walks to.
        GameObject destiny = new GameObject("WarriorDestiny");
        destiny.transform.position = aDestiny;
        HumanWarrior warrior = Object.Instantiate(Scenes.warriorPrefab, aPoint, Quaternion.identity).GetComponent<HumanWarrior>();
        warrior.setDestinyPoint(destiny.transform);
        return warrior;
    }

    [Fact]
    public void ABuildSpotShowsItsButtonsAndOnePaysAndBuildsItsStructure()
    {
        LevelState levelState = TestEngine.Playing("Level04");
        Assert.False(levelState.gamePaused);
        BuildEstructure spot = GameObject.Find("BuildEstructure").GetComponent<BuildEstructure>();
        Assert.False(spot.btnTower.activeSelf);

        Host.Click(Scenes.buildPoint, TestEngine.frameTime);
        Assert.True(spot.btnTower.activeSelf);
        Assert.True(spot.btnChamanTower.activeSelf);
        // The watchtower costs 8 at the default upgrade tier; the next test changes that tier.
        Assert.Equal("8", spot.btnTower.GetComponent<InstanseEstructure>().costButtonText.text);

        float beer = LevelState.levelBeer;
        Host.Click(Scenes.StructureButtonPoint(0), TestEngine.frameTime);
        // The beer is taken at the click, before anything is built.
        Assert.Equal(beer - 8f, LevelState.levelBeer);
        Assert.False(spot.btnChamanTower.activeSelf);
        // Right after paying there is still no tower; it appears only when the countdown ends.
        Assert.Null(GameObject.Find("GoblinWatchtower(Clone)"));

        TestEngine.Seconds(3.2f);
        GameObject tower = GameObject.Find("GoblinWatchtower(Clone)");
        Assert.NotNull(tower);
        Assert.Equal((Vector3)Scenes.buildPoint, tower.transform.position);
        // Once the watchtower stands, the build spot itself no longer exists.
        Assert.Null(GameObject.Find("BuildEstructure"));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void WithTooLittleBeerTheButtonBlinksTheAlertAndNothingIsBuilt()
    {
        TestEngine.Playing("Level04");
        // 5 beer is below the watchtower's cost of 8.
        LevelState.levelBeer = 5f;
        Host.Click(Scenes.buildPoint, TestEngine.frameTime);
        InstanseEstructure button = GameObject.Find("GoblinTowerButton").GetComponent<InstanseEstructure>();
        // Even before any click, the button shows it cannot be afforded: red cost text and a
        // disabled towerEnable.
        Assert.Equal(Color.red, button.costButtonText.color);
        Assert.False(button.towerEnable.enabled);

        Host.Click(Scenes.StructureButtonPoint(0), TestEngine.frameTime);
        Assert.True(GameObject.Find("Alert").GetComponent<Text>().enabled);
        TestEngine.Seconds(4f);
        // Four seconds covers more than the 3.2-second build time, so nothing was charged and
        // nothing was built later.
        Assert.Equal(5f, LevelState.levelBeer);
        Assert.Null(GameObject.Find("GoblinWatchtower(Clone)"));
        Assert.True(button.gameObject.activeSelf);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void ASelectedWatchtowerOffersACatchTowerThatReplacesItForLess()
    {
        TestEngine.Playing("Level04");
        GameObject tower = Build(0);
        // structures[0] is the change button the watchtower offers; it stays hidden until the
        // tower is selected.
        GameObject change = tower.GetComponent<ChangeStructure>().structures[0];
        Assert.False(change.activeSelf);

        Host.Click(Scenes.buildPoint, TestEngine.frameTime);
        Assert.True(change.activeSelf);
        Assert.Equal("3", change.GetComponent<InstanseEstructure>().costButtonText.text);
        LevelState.levelBeer = 10f;
        // 10 - 3 leaves 7, so the catch tower is charged once at its own price.
        Host.Click(change.transform.position, TestEngine.frameTime);
        Assert.Equal(7f, LevelState.levelBeer);
        // A second click while it builds charges nothing more.
        Assert.True(change.activeInHierarchy);
        Host.Click(change.transform.position, TestEngine.frameTime);
        Assert.Equal(7f, LevelState.levelBeer);
        TestEngine.Seconds(3.2f);
        // A Unity object that has been destroyed compares equal to null through the overloaded ==,
        // but a plain reference check like Assert.Null would still see a live C# reference.
        Assert.True(tower == null);
        Assert.Equal((Vector3)Scenes.buildPoint, GameObject.Find("GoblinCatchTower(Clone)").transform.position);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void AtTheLastTierTheWatchtowerCostsSevenAndHitsHarderLongerAndFaster()
    {
        TestEngine.Playing("Level04");
        // The tier is set after the level starts but before the spot is clicked, so the cost has
        // to be read at click time.
        GameController.gameController.watchtowerUpgrades = 4;
        Host.Click(Scenes.buildPoint, TestEngine.frameTime);
        Assert.Equal("7", GameObject.Find("GoblinTowerButton").GetComponent<InstanseEstructure>().costButtonText.text);
        Host.Click(Scenes.StructureButtonPoint(0), TestEngine.frameTime);
        // 7 is charged and 3 remains, which means Level04 starts with 10 beer.
        Assert.Equal(3f, LevelState.levelBeer);
        TestEngine.Seconds(3.2f);
        GoblinWatchtower tower = GameObject.Find("GoblinWatchtower(Clone)").GetComponent<GoblinWatchtower>();
        Assert.Equal(25f, tower.damage);
        Assert.Equal(300f, tower.hpMax);
        Assert.Equal(0.5f, tower.attackCoolDown);
    }

    [Fact]
    public void TheWatchtowerShootsAWarriorInRangeAndNotAStructure()
    {
        // Level06's barricade stands in the watchtower's range.
        TestEngine.Playing("Level06");
        GoblinWatchtower tower = Build(0).GetComponent<GoblinWatchtower>();
        Barricade barricade = GameObject.Find("barricade").GetComponent<Barricade>();
        TestEngine.Seconds(2f);
        // With no warrior in range for 2 seconds, the tower fires no arrow.
        Assert.Null(GameObject.Find("ArrowGoblinWatchtower(Clone)"));

        // The warrior starts 400 units left of the tower and walks in to stop 100 units away,
        // inside its range.
        HumanWarrior warrior = Warrior(Scenes.buildPoint + new Vector2(-400f, 0f), Scenes.buildPoint + new Vector2(-100f, 0f));
        Assert.True(TestEngine.Until(() => GameObject.Find("ArrowGoblinWatchtower(Clone)") != null, 8f));
        Assert.True(TestEngine.Until(() => warrior.hp < 60f, 1f));
        // Warriors start at 60 hp, and the first arrow takes exactly one damage value.
        Assert.Equal(60f - tower.damage, warrior.hp);
        TestEngine.Seconds(1f);
        Assert.Equal(60f - 2f * tower.damage, warrior.hp);
        // The barricade stays at its full 120 hp, so the tower does not target structures.
        Assert.Equal(120f, barricade.hp);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void AWatchtowerBuiltBesideAWarriorShootsOncePerCooldown()
    {
        TestEngine.Playing("Level04");
        // Start and destination are the same point, so the warrior already stands in range when
        // the tower finishes.
        HumanWarrior warrior = Warrior(Scenes.buildPoint + new Vector2(-100f, 0f), Scenes.buildPoint + new Vector2(-100f, 0f));
        Build(0);
        TestEngine.Seconds(0.8f);
        // Only 15 of the warrior's 60 hp is gone 0.8 seconds after building; anything faster than
        // one shot per cooldown would take more.
        Assert.Equal(45f, warrior.hp);
        Assert.Empty(Host.errors);
    }

    /// <summary>
    /// A chaman tower of the given tier beside the path near the spawn point, as a build spot
    /// there would place it, and a looter summoned into its range.
    /// </summary>
    private static Goblin LooterInside(int aChamanUpgrades, out GoblinChamanTower aChaman)
    {
        LevelState levelState = TestEngine.Playing("Level04");
        GameController.gameController.chamanUpgrades = aChamanUpgrades;
        // The tower is instantiated directly, so no build spot or beer is involved; the tier set
        // just above must be in place first.
        GoblinChamanTower chaman = Object.Instantiate(Scenes.chamanTowerPrefab, new Vector2(-650f, -100f), Quaternion.identity).GetComponent<GoblinChamanTower>();
        TestEngine.Summon(0);
        // This is the only goblin summoned, so it sits at index 0.
        Goblin looter = levelState.goblins[0].GetComponent<Goblin>();
        Assert.True(TestEngine.Until(() => chaman.goblinList.Contains(looter.gameObject), 3f));
        // One extra frame runs after the looter joins goblinList, before the caller reads its
        // buffed values.
        Host.Frame(TestEngine.frameTime);
        aChaman = chaman;
        return looter;
    }

    [Fact]
    public void TheChamanTowerBuffsTheGoblinsInsideHealsThemAndTakesTheBuffsBack()
    {
        GoblinChamanTower chaman;
        Goblin looter = LooterInside(0, out chaman);
        // At tier 0 the buffs are +20 speed, +4 damage and defence 10.
        Assert.Equal(looter.velocity + 20f, looter.velocityNow);
        Assert.Equal(looter.damage + 4f, looter.damageNow);
        Assert.Equal(10, looter.defence);
        looter.Hit(20f, 0);
        // The hp is recorded after the hit, so the check below measures only the heal.
        float hp = looter.hp;
        Assert.True(TestEngine.Until(() => looter.hp > hp, 2.1f));
        Assert.Equal(hp + 5f, looter.hp);

        // Within 10 seconds the looter walks out of range along the path.
        Assert.True(TestEngine.Until(() => !chaman.goblinList.Contains(looter.gameObject), 10f));
        Host.Frame(TestEngine.frameTime);
        Assert.Equal(looter.velocity, looter.velocityNow);
        Assert.Equal(looter.damage, looter.damageNow);
        // Leaving the tower resets defence to 0, not just lowers it.
        Assert.Equal(0, looter.defence);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void AtTierTwoTheChamanTowerHealsFifteenAndSpeedsUpByAThirdMore()
    {
        GoblinChamanTower chaman;
        Goblin looter = LooterInside(2, out chaman);
        // At tier 2 the speed bonus rises from 20 to 27 and the heal from 5 to 15.
        Assert.Equal(looter.velocity + 27f, looter.velocityNow);
        looter.Hit(30f, 0);
        float hp = looter.hp;
        Assert.True(TestEngine.Until(() => looter.hp > hp, 2.1f));
        Assert.Equal(hp + 15f, looter.hp);
    }

    [Fact]
    public void TheCatchTowerRootsAWarriorInRangeForItsTimeThenLetsItGo()
    {
        TestEngine.Playing("Level04");
        Vector2 point = new Vector2(-100f, -350f);
        Object.Instantiate(Scenes.catchTowerPrefab, point, Quaternion.identity);
        // The warrior starts 150 units left of the catch tower and heads 400 units right of it, so
        // its route crosses the tower's range.
        HumanWarrior warrior = Warrior(point + new Vector2(-150f, 0f), point + new Vector2(400f, 0f));

        Assert.True(TestEngine.Until(() => warrior.GetComponentInChildren<RootPlant>() != null, 4.2f));
        // This frame lets the root take hold before the position is recorded.
        Host.Frame(TestEngine.frameTime);
        float x = warrior.transform.position.x;
        Assert.Equal(0f, warrior.velocity);
        TestEngine.Seconds(1.5f);
        // 1.5 seconds later the warrior has not moved along x.
        Assert.Equal(x, warrior.transform.position.x);
        Assert.Equal(0f, warrior.velocity);
        TestEngine.Seconds(0.6f);
        Assert.Null(warrior.GetComponentInChildren<RootPlant>());
        // By 2.1 seconds in total the root is gone and the speed is back to 50; the next frame
        // then moves the warrior right.
        Assert.Equal(50f, warrior.velocity);
        Host.Frame(TestEngine.frameTime);
        Assert.True(warrior.transform.position.x > x);
        Assert.Empty(Host.errors);
    }
}
