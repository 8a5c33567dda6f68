using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 12: a build spot's buttons pay beer and build a goblin structure; the watchtower shoots
/// warriors, the chaman tower buffs and heals goblins, the catch tower roots humans.
/// </summary>
public class StructureTests
{
    /// <summary>
    /// Level04 with its opening dialogue clicked through, so the level runs unpaused.
    /// </summary>
    private static LevelState Playing()
    {
        LevelState levelState = TestEngine.Level("Level04");
        DialogueManager dialogues = GameObject.Find("DialogueManager").GetComponent<DialogueManager>();
        for (int i = 0; i < 2000 && levelState.gamePaused; i++)
        {
            foreach (GameObject box in new GameObject[] { dialogues.dBoxLeft, dialogues.dBoxRight })
            {
                if (box.activeInHierarchy && box.GetComponent<DialogueBox>().textDialogue.IsWaitForClick())
                {
                    box.GetComponent<DialogueBox>().OnPointerDown(new PointerEventData(EventSystem.current));
                }
            }
            Host.Frame(TestEngine.frameTime);
        }
        return levelState;
    }

    private static void Seconds(float aSeconds)
    {
        Host.Frames(Mathf.RoundToInt(aSeconds / TestEngine.frameTime), TestEngine.frameTime);
    }

    /// <summary>
    /// Clicks the build spot, then its button aButton (0 the watchtower, 1 the chaman tower), and
    /// waits out the countdown; the structure it built.
    /// </summary>
    private static GameObject Build(int aButton)
    {
        Host.Click(Scenes.buildPoint, TestEngine.frameTime);
        Host.Click(Scenes.StructureButtonPoint(aButton), TestEngine.frameTime);
        Seconds(3.2f);
        return GameObject.Find(aButton == 0 ? "GoblinWatchtower(Clone)" : "GoblinChamanTower(Clone)");
    }

    /// <summary>
    /// A warrior placed at aPoint that walks to aDestiny and stands there.
    /// </summary>
    private static HumanWarrior Warrior(Vector2 aPoint, Vector2 aDestiny)
    {
        GameObject destiny = new GameObject("WarriorDestiny");
        destiny.transform.position = aDestiny;
        HumanWarrior warrior = Object.Instantiate(Scenes.warriorPrefab, aPoint, Quaternion.identity).GetComponent<HumanWarrior>();
        warrior.setDestinyPoint(destiny.transform);
        return warrior;
    }

    private static void RunUntil(System.Func<bool> aDone, float aSeconds)
    {
        for (float t = 0f; t < aSeconds && !aDone(); t += TestEngine.frameTime)
        {
            Host.Frame(TestEngine.frameTime);
        }
        Assert.True(aDone());
    }

    [Fact]
    public void ABuildSpotShowsItsButtonsAndOnePaysAndBuildsItsStructure()
    {
        LevelState levelState = Playing();
        Assert.False(levelState.gamePaused);
        BuildEstructure spot = GameObject.Find("BuildEstructure").GetComponent<BuildEstructure>();
        Assert.False(spot.btnTower.activeSelf);

        Host.Click(Scenes.buildPoint, TestEngine.frameTime);
        Assert.True(spot.btnTower.activeSelf);
        Assert.True(spot.btnChamanTower.activeSelf);
        Assert.Equal("8", spot.btnTower.GetComponent<InstanseEstructure>().costButtonText.text);

        float beer = LevelState.levelBeer;
        Host.Click(Scenes.StructureButtonPoint(0), TestEngine.frameTime);
        Assert.Equal(beer - 8f, LevelState.levelBeer);
        Assert.False(spot.btnChamanTower.activeSelf);
        Assert.Null(GameObject.Find("GoblinWatchtower(Clone)"));

        Seconds(3.2f);
        GameObject tower = GameObject.Find("GoblinWatchtower(Clone)");
        Assert.NotNull(tower);
        Assert.Equal((Vector3)Scenes.buildPoint, tower.transform.position);
        Assert.Null(GameObject.Find("BuildEstructure"));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void WithTooLittleBeerTheButtonBlinksTheAlertAndNothingIsBuilt()
    {
        Playing();
        LevelState.levelBeer = 5f;
        Host.Click(Scenes.buildPoint, TestEngine.frameTime);
        InstanseEstructure button = GameObject.Find("GoblinTowerButton").GetComponent<InstanseEstructure>();
        Assert.Equal(Color.red, button.costButtonText.color);
        Assert.False(button.towerEnable.enabled);

        Host.Click(Scenes.StructureButtonPoint(0), TestEngine.frameTime);
        Assert.True(GameObject.Find("Alert").GetComponent<Text>().enabled);
        Seconds(4f);
        Assert.Equal(5f, LevelState.levelBeer);
        Assert.Null(GameObject.Find("GoblinWatchtower(Clone)"));
        Assert.True(button.gameObject.activeSelf);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void ASelectedWatchtowerOffersACatchTowerThatReplacesItForLess()
    {
        Playing();
        GameObject tower = Build(0);
        GameObject change = tower.GetComponent<ChangeStructure>().structures[0];
        Assert.False(change.activeSelf);

        Host.Click(Scenes.buildPoint, TestEngine.frameTime);
        Assert.True(change.activeSelf);
        Assert.Equal("3", change.GetComponent<InstanseEstructure>().costButtonText.text);
        LevelState.levelBeer = 10f;
        Host.Click(change.transform.position, TestEngine.frameTime);
        Assert.Equal(7f, LevelState.levelBeer);
        Seconds(3.2f);
        Assert.True(tower == null);
        Assert.Equal((Vector3)Scenes.buildPoint, GameObject.Find("GoblinCatchTower(Clone)").transform.position);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void AtTheLastTierTheWatchtowerCostsSevenAndHitsHarderLongerAndFaster()
    {
        Playing();
        GameController.gameController.watchtowerUpgrades = 4;
        Host.Click(Scenes.buildPoint, TestEngine.frameTime);
        Assert.Equal("7", GameObject.Find("GoblinTowerButton").GetComponent<InstanseEstructure>().costButtonText.text);
        Host.Click(Scenes.StructureButtonPoint(0), TestEngine.frameTime);
        Assert.Equal(3f, LevelState.levelBeer);
        Seconds(3.2f);
        GoblinWatchtower tower = GameObject.Find("GoblinWatchtower(Clone)").GetComponent<GoblinWatchtower>();
        Assert.Equal(25f, tower.damage);
        Assert.Equal(300f, tower.hpMax);
        Assert.Equal(0.5f, tower.attackCoolDown);
    }

    [Fact]
    public void TheWatchtowerShootsAWarriorInRangeAndNotAStructure()
    {
        Playing();
        GoblinWatchtower tower = Build(0).GetComponent<GoblinWatchtower>();
        Barricade barricade = Object.Instantiate(Scenes.barricadePrefab, Scenes.buildPoint + new Vector2(120f, 0f), Quaternion.identity).GetComponent<Barricade>();
        barricade.pathAttack = new GameObject[] { GameObject.Find("Road") };
        Seconds(2f);
        Assert.Null(GameObject.Find("ArrowGoblinWatchtower(Clone)"));

        HumanWarrior warrior = Warrior(Scenes.buildPoint + new Vector2(-400f, 0f), Scenes.buildPoint + new Vector2(-100f, 0f));
        RunUntil(() => GameObject.Find("ArrowGoblinWatchtower(Clone)") != null, 8f);
        RunUntil(() => warrior.hp < 60f, 1f);
        Assert.Equal(60f - tower.damage, warrior.hp);
        Seconds(1f);
        Assert.Equal(60f - 2f * tower.damage, warrior.hp);
        Assert.Equal(120f, barricade.hp);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void AWatchtowerBuiltBesideAWarriorShootsOncePerCooldown()
    {
        Playing();
        HumanWarrior warrior = Warrior(Scenes.buildPoint + new Vector2(-100f, 0f), Scenes.buildPoint + new Vector2(-100f, 0f));
        Build(0);
        Seconds(0.8f);
        Assert.Equal(45f, warrior.hp);
        Assert.Empty(Host.errors);
    }

    /// <summary>
    /// A chaman tower of the given tier beside the path near the spawn point, as a build spot
    /// there would place it, and a looter summoned into its range.
    /// </summary>
    private static Goblin LooterInside(int aChamanUpgrades, out GoblinChamanTower aChaman)
    {
        LevelState levelState = Playing();
        GameController.gameController.chamanUpgrades = aChamanUpgrades;
        GoblinChamanTower chaman = Object.Instantiate(Scenes.chamanTowerPrefab, new Vector2(-650f, -100f), Quaternion.identity).GetComponent<GoblinChamanTower>();
        Host.Click(Scenes.spawnPoint, TestEngine.frameTime);
        Host.Click(Scenes.ButtonPoint(0), TestEngine.frameTime);
        Goblin looter = levelState.goblins[0].GetComponent<Goblin>();
        RunUntil(() => chaman.goblinList.Contains(looter.gameObject), 3f);
        Host.Frame(TestEngine.frameTime);
        aChaman = chaman;
        return looter;
    }

    [Fact]
    public void TheChamanTowerBuffsTheGoblinsInsideHealsThemAndTakesTheBuffsBack()
    {
        GoblinChamanTower chaman;
        Goblin looter = LooterInside(0, out chaman);
        Assert.Equal(looter.velocity + 20f, looter.velocityNow);
        Assert.Equal(looter.damage + 4f, looter.damageNow);
        Assert.Equal(10, looter.defence);
        looter.Hit(20f, 0);
        float hp = looter.hp;
        RunUntil(() => looter.hp > hp, 2.1f);
        Assert.Equal(hp + 5f, looter.hp);

        RunUntil(() => !chaman.goblinList.Contains(looter.gameObject), 10f);
        Host.Frame(TestEngine.frameTime);
        Assert.Equal(looter.velocity, looter.velocityNow);
        Assert.Equal(looter.damage, looter.damageNow);
        Assert.Equal(0, looter.defence);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void AtTierTwoTheChamanTowerHealsFifteenAndSpeedsUpByAThirdMore()
    {
        GoblinChamanTower chaman;
        Goblin looter = LooterInside(2, out chaman);
        Assert.Equal(looter.velocity + 27f, looter.velocityNow);
        looter.Hit(30f, 0);
        float hp = looter.hp;
        RunUntil(() => looter.hp > hp, 2.1f);
        Assert.Equal(hp + 15f, looter.hp);
    }

    [Fact]
    public void TheCatchTowerRootsAWarriorInRangeForItsTimeThenLetsItGo()
    {
        Playing();
        Vector2 point = new Vector2(-100f, -350f);
        Object.Instantiate(Scenes.catchTowerPrefab, point, Quaternion.identity);
        HumanWarrior warrior = Warrior(point + new Vector2(-150f, 0f), point + new Vector2(400f, 0f));

        RunUntil(() => warrior.GetComponentInChildren<RootPlant>() != null, 4.2f);
        Host.Frame(TestEngine.frameTime);
        float x = warrior.transform.position.x;
        Assert.Equal(0f, warrior.velocity);
        Seconds(1.5f);
        Assert.Equal(x, warrior.transform.position.x);
        Assert.Equal(0f, warrior.velocity);
        Seconds(0.6f);
        Assert.Null(warrior.GetComponentInChildren<RootPlant>());
        Assert.Equal(50f, warrior.velocity);
        Host.Frame(TestEngine.frameTime);
        Assert.True(warrior.transform.position.x > x);
        Assert.Empty(Host.errors);
    }
}
