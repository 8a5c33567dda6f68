/*
 * Tests the human side on played levels: warriors brought by a spawner, controlled waves and
 * ships, life lost at the path's end, fights with goblins, tavern visits, archers, heroes brought
 * by gate damage, barricades and barrels. Warrior places a warrior and sets its path so that it
 * walks. Waves builds a SpawnWarriorsControled at runtime through Host.Build, with short timers so
 * waves come quickly. Warriors counts the HumanWarrior components that Unity's FindObjectsOfType
 * returns, which are only those on active objects.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Warriors come in waves and by ship, walk to the goblins' side costing life, fight,
/// visit the tavern; archers shoot; heroes come as the gate weakens; barricades and barrels.
/// </summary>
public class HumanUnitTests
{
    /// <summary>
    /// A warrior at aX on the warriors' way, walking it as a spawner sets it off.
    /// </summary>
    private static HumanWarrior Warrior(GameObject aPrefab, float aX)
    {
        // Setting WarriorPath is what starts the placed warrior walking; without it the warrior
        // stays at aX.
        HumanWarrior warrior = TestEngine.Place(aPrefab, new Vector2(aX, 0f)).GetComponent<HumanWarrior>();
        warrior.SetPathObject(GameObject.Find("WarriorPath"));
        return warrior;
    }

    private static HumanWarrior[] Warriors()
    {
        return UnityEngine.Object.FindObjectsOfType<HumanWarrior>();
    }

    /// <summary>
    /// A wave spawner by the gate: a wave after 2 s, then every 4 s, a unit larger each time up to 3.
    /// </summary>
    private static SpawnWarriorsControled Waves(GameObject aPrefab, GameObject aPath)
    {
        SpawnWarriorsControled spawner = null;
        Host.Build(() =>
        {
            // Every field the spawner reads is filled here, including a Text for the count it
            // shows and an alert icon. Each reference is a new object, so the spawner finds a
            // value in every field it uses.
            GameObject go = new GameObject("Waves");
            go.transform.position = new Vector3(500f, 200f, 0f);
            spawner = go.AddComponent<SpawnWarriorsControled>();
            spawner.objectToSpawn = aPrefab;
            spawner.cantWarriorsToSpawn = new GameObject("CantWarriors");
            spawner.cantWarriorsToSpawn.AddComponent<Text>();
            spawner.alertIcon = new GameObject("AlertIcon");
            spawner.pathes = new GameObject[] { aPath };
            spawner.pathesShipInstances = GameObject.Find("WarriorRoad");
            spawner.positionSpawn = 7;
            spawner.timeInit = 2f;
            spawner.timeSpawnUnit = 4f;
            spawner.cantInitWarriors = 1f;
            spawner.cantAmountWarriors = 1f;
            spawner.maxWarriorsToSpawn = 3;
        });
        return spawner;
    }

    [Fact]
    public void TheSpawnerSendsItsWarriorsOnTheirWayAfterItsCooldown()
    {
        TestEngine.Playing("Level05");
        SpawnWarriors spawner = GameObject.Find("WarriorSpawn").GetComponent<SpawnWarriors>();

        // Play runs to 0.1 before cDSpawnUnit, counted from the spawner's timer. No warrior may
        // exist yet. 0.2 later there must be two, and after 2 more seconds they must have moved
        // over 60.
        TestEngine.Seconds(spawner.cDSpawnUnit - spawner.GetTimer() - 0.1f);
        Assert.Empty(Warriors());
        TestEngine.Seconds(0.2f);
        HumanWarrior[] warriors = Warriors();
        Assert.Equal(2, warriors.Length);
        Vector3 start = warriors[0].transform.position;
        TestEngine.Seconds(2f);
        Assert.True((warriors[0].transform.position - start).magnitude > 60f);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void ControlledWavesComeAfterTheirTimersAndGrow()
    {
        LevelState levelState = TestEngine.Playing("Level04");
        Waves(Scenes.warriorPrefab, GameObject.Find("WarriorPath"));

        // The first wave of 1 comes at timeInit = 2, so none exist at 1.9 and one exists at 2.1.
        // At 6.1 a wave one unit larger has come, making 1 + 2 = 3.
        TestEngine.Seconds(1.9f);
        Assert.Empty(Warriors());
        TestEngine.Seconds(0.2f);
        Assert.Single(Warriors());
        Assert.Contains(Warriors()[0].gameObject, levelState.enemies);
        TestEngine.Seconds(4f);
        Assert.Equal(3, Warriors().Length);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void NoWaveComesOnceTheLevelIsLost()
    {
        LevelState levelState = TestEngine.Playing("Level04");
        // A life of 0 shows the lose screen after one frame. Once the level is lost, a spawner
        // made afterwards must send nothing within 3, although its first wave would come at 2.
        LevelState.levelLife = 0;
        Host.Frame(TestEngine.frameTime);
        Assert.True(levelState.LooseObject.activeSelf);
        Waves(Scenes.warriorPrefab, GameObject.Find("WarriorPath"));

        TestEngine.Seconds(3f);
        Assert.Empty(Warriors());
    }

    [Fact]
    public void AShipSailsItsRouteAndLandsItsWarriorsOnTheirWay()
    {
        TestEngine.Playing("Level04");
        GameObject route = null;
        // The route is a parent with two child points, set after parenting, from (700, -300) to
        // (450, -200). The ship sails between them.
        Host.Build(() =>
        {
            route = new GameObject("ShipRoute");
            new GameObject("Point0").transform.SetParent(route.transform, false);
            new GameObject("Point1").transform.SetParent(route.transform, false);
            route.transform.GetChild(0).position = new Vector3(700f, -300f, 0f);
            route.transform.GetChild(1).position = new Vector3(450f, -200f, 0f);
        });
        SpawnWarriorsControled spawner = Waves(Scenes.shipPrefab, route);

        Assert.True(TestEngine.Until(() => GameObject.Find("HumanShip(Clone)") != null, 2.5f));
        // The ship shows "2" as its count and has not landed anyone yet.
        Assert.Equal("2", spawner.cantWarriorsToSpawn.GetComponent<Text>().text);
        Assert.Empty(Warriors());
        // A pause holds the ship where it is, with its warriors aboard.
        Transform ship = GameObject.Find("HumanShip(Clone)").transform;
        Host.PressKey(KeyCode.Escape);
        Host.Frame(TestEngine.frameTime);
        Vector3 at = ship.position;
        TestEngine.Seconds(6f);
        Assert.Equal(at, ship.position);
        Assert.Empty(Warriors());
        // Unpausing lets the ship go on. Two warriors must land, and the ship's Animator "Stop"
        // flag must then be true.
        Host.PressKey(KeyCode.Escape);
        Assert.True(TestEngine.Until(() => Warriors().Length == 2, 6f));
        Assert.True(GameObject.Find("HumanShip(Clone)").GetComponent<Animator>().GetBool("Stop"));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void AWarriorPastTheEndOfItsPathCostsItsLifeAndTheLastLifeLosesTheLevel()
    {
        // Drunk warriors walk by the tavern, so nothing stops these on the way.
        LevelState levelState = TestEngine.Playing("Level04");
        // A drunk warrior starting at -600 walks off the end of its path and is destroyed. With
        // the default lifeLose the life text drops to 4 and the level is not lost.
        HumanWarrior first = Warrior(Scenes.drunkWarriorPrefab, -600f);
        Assert.True(TestEngine.Until(() => first == null, 15f));
        Host.Frame(TestEngine.frameTime);
        Assert.Equal("4", GameObject.Find("LifeText").GetComponent<Text>().text);
        Assert.False(levelState.LooseObject.activeSelf);

        HumanWarrior last = Warrior(Scenes.drunkWarriorPrefab, -600f);
        // A lifeLose of 4 takes the remaining 4 lives, reaching 0, which shows the lose screen.
        last.lifeLose = 4;
        Assert.True(TestEngine.Until(() => last == null, 15f));
        Host.Frame(TestEngine.frameTime);
        Assert.True(levelState.LooseObject.activeSelf);
    }

    [Fact]
    public void AWarriorFightsTheGoblinThatEngagesIt()
    {
        TestEngine.Playing("Level04");
        // The warrior starts 100 to the right of the shielder and must switch to attacking it. A
        // sent HitGoblin takes 8 off the shielder's 90. The shielder must then bring the warrior
        // below 60.
        HumanWarrior warrior = Warrior(Scenes.warriorPrefab, -130f);
        Goblin shielder = TestEngine.OnRoad(Scenes.shielderPrefab, -230f);

        Assert.True(TestEngine.Until(() => warrior.currentState == warrior.GetAttackTargetState(), 3f));
        Host.Send(warrior.gameObject, "HitGoblin");
        Assert.Equal(90f - 8f, shielder.hp);
        Assert.True(TestEngine.Until(() => warrior.hp < 60f, 2f));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void AWarriorPassingATavernWithRoomGoesInAndComesOutDrunkToGuardAPost()
    {
        TestEngine.Playing("Level04");
        // A warrior starting at -270 enters the tavern and is removed, and the tavern's warrior
        // icon comes on. A drunk warrior appears within timeToSpawn + 0.5 and walks to Post0. Life
        // stays at 5.
        HumanWarrior warrior = Warrior(Scenes.warriorPrefab, -270f);

        Assert.True(TestEngine.Until(() => warrior == null, 8f));
        TabernControll tabern = GameObject.Find("Tabern").GetComponent<TabernControll>();
        Assert.True(TestEngine.Until(() => tabern.warriorIcon.activeSelf, 0.2f));
        Assert.True(TestEngine.Until(() => GameObject.Find("DrunkWarrior(Clone)") != null, tabern.timeToSpawn + 0.5f));
        GameObject drunk = GameObject.Find("DrunkWarrior(Clone)");
        Vector3 post = GameObject.Find("Post0").transform.position;
        Assert.True(TestEngine.Until(() => (drunk.transform.position - post).magnitude < 5f, 5f));
        Assert.Equal(5, LevelState.levelLife);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void AnArcherShootsAGoblinInRangeAndFallsAtZeroHp()
    {
        TestEngine.Playing("Level06");
        Enemy archer = GameObject.Find("HumanArcher").GetComponent<Enemy>();
        // The looter is placed at the archer's x. An arrow must appear within 1 and take 6 off the
        // looter's 40.
        Goblin looter = TestEngine.OnRoad(Scenes.looterPrefab, archer.transform.position.x);

        Assert.True(TestEngine.Until(() => GameObject.Find("HumanArrow(Clone)") != null, 1f));
        Assert.True(TestEngine.Until(() => looter.hp < 40f, 2f));
        Assert.Equal(40f - 6f, looter.hp);
        // A hit equal to the archer's hp brings it to exactly 0, and it must be destroyed one
        // frame later.
        archer.Hit(archer.hp);
        Host.Frame(TestEngine.frameTime);
        Assert.True(archer == null);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void EachHeroComesWhenTheGateFallsToItsThresholdAndFightsOnItsPatrol()
    {
        TestEngine.Playing("Level06");
        CastleGate gate = GameObject.Find("Gate").GetComponent<CastleGate>();
        float hp = gate.hp;
        // Losing 30% of the gate's hp (100 → 70) brings HumanHero. A further 25% (to 45) brings
        // Varius, and another 25% (to 20) brings Garren. After that no HeroeSpawn objects are
        // left.
        gate.Hit(hp * 0.3f);
        TestEngine.Seconds(0.5f);
        Assert.NotNull(GameObject.Find("HumanHero(Clone)"));
        Assert.Null(GameObject.Find("Varius(Clone)"));

        gate.Hit(hp * 0.25f);
        Host.Frames(2, TestEngine.frameTime);
        Assert.NotNull(GameObject.Find("Varius(Clone)"));
        Assert.Null(GameObject.Find("Garren(Clone)"));
        gate.Hit(hp * 0.25f);
        Host.Frames(2, TestEngine.frameTime);
        Assert.NotNull(GameObject.Find("Garren(Clone)"));
        Assert.Empty(Object.FindObjectsOfType<HeroeSpawn>());

        // The archer by the gate falls first, so only the heroes hit.
        GameObject.Find("HumanArcher").GetComponent<Enemy>().Hit(1000f);
        // A shielder at x 380 must take one 15 hit from the heroes within 4.
        Goblin shielder = TestEngine.OnRoad(Scenes.shielderPrefab, 380f);
        Assert.True(TestEngine.Until(() => shielder.hp < 90f, 4f));
        Assert.Equal(90f - 15f, shielder.hp);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void VariusPatrolsAndFightsOnItsCooldown()
    {
        TestEngine.Playing("Level04");
        // Varius is placed at x 450 with WarriorPath as its patrol. It must hit the shielder at
        // 380 for 15 (90 → 75), then again within 2 (75 → 60).
        Varius varius = TestEngine.Place(Scenes.variusPrefab, new Vector2(450f, 0f)).GetComponent<Varius>();
        varius.pathPatrol = GameObject.Find("WarriorPath");
        Goblin shielder = TestEngine.OnRoad(Scenes.shielderPrefab, 380f);

        Assert.True(TestEngine.Until(() => shielder.hp < 90f, 4f));
        Assert.Equal(90f - 15f, shielder.hp);
        Assert.True(TestEngine.Until(() => shielder.hp < 75f, 2f));
        Assert.Equal(75f - 15f, shielder.hp);
        Assert.Empty(Host.errors);
    }

    /// <summary>
    /// Level06's barricade across the road.
    /// </summary>
    private static Barricade AcrossTheRoad()
    {
        TestEngine.Playing("Level06");
        return GameObject.Find("barricade").GetComponent<Barricade>();
    }

    [Fact]
    public void ABarricadeOnAGoblinsRoadDrawsItsAttack()
    {
        Barricade barricade = AcrossTheRoad();
        float x = barricade.transform.position.x;
        // The shielder starts 50 before the barricade. It hits it for 6 (120 → 114), then once
        // more a second later (108), and never gets past x + 10.
        Goblin shielder = TestEngine.OnRoad(Scenes.shielderPrefab, x - 50f);

        Assert.True(TestEngine.Until(() => barricade.hp < 120f, 4f));
        Assert.Equal(120f - 6f, barricade.hp);
        TestEngine.Seconds(1f);
        Assert.Equal(120f - 12f, barricade.hp);
        Assert.True(shielder.transform.position.x < x + 10f);
    }

    [Fact]
    public void ABarricadeHoldsTheWarriorsThatReachItUntilItFalls()
    {
        Barricade barricade = AcrossTheRoad();
        HumanWarrior warrior = Warrior(Scenes.warriorPrefab, barricade.transform.position.x + 80f);

        // The warrior starts 80 past the barricade and must stop with velocity 0, then stay at the
        // same x for a second.
        Assert.True(TestEngine.Until(() => warrior.velocity == 0f, 3f));
        float x = warrior.transform.position.x;
        TestEngine.Seconds(1f);
        Assert.Equal(x, warrior.transform.position.x);

        // A hit equal to the barricade's hp destroys it. The warrior's speed must go back to 50,
        // and it must move over 20 toward lower x within 1.
        barricade.Hit(barricade.hp);
        Assert.True(TestEngine.Until(() => barricade == null, 0.2f));
        Assert.Equal(50f, warrior.velocity);
        TestEngine.Seconds(1f);
        Assert.True(warrior.transform.position.x < x - 20f);
    }

    [Fact]
    public void ABarrelDrawsAGoblinAndPaysItsBeerWhenBroken()
    {
        TestEngine.Playing("Level05");
        GameObject barrel = GameObject.Find("Barrel");
        // The shielder is set 100 before Level05's barrel and must break it within 6. Breaking it
        // adds 3 beer and shows " + 3" on a popup.
        TestEngine.OnRoad(Scenes.shielderPrefab, barrel.transform.position.x - 100f);
        float beer = LevelState.levelBeer;

        Assert.True(TestEngine.Until(() => barrel == null, 6f));
        Assert.Equal(beer + 3f, LevelState.levelBeer);
        Assert.Equal(" + 3", GameObject.Find("BeerAdware(Clone)").GetComponent<Text>().text);
        Assert.Empty(Host.errors);
    }

}
