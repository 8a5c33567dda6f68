/*
 * Tests the special goblins that the summon menu offers, each in a played level. Every test starts
 * a level with TestEngine.Playing, then summons a goblin or places it on the road, runs play
 * forward and checks hp, beer, positions, speeds and event counters. Summon spawns a goblin the
 * way a menu button does and Find looks up a component on a named scene object.
 * LevelState.levelBeer is static, so tests read it right before an action and compare it
 * afterwards. Many tests end by checking that Host.errors is empty, so any error logged during
 * play fails them.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each special goblin summoned as the goblin menu summons it, then its effect on the field.
/// </summary>
public class GoblinSpecialsTests
{
    /// <summary>
    /// What a goblin button of the menu does: SpawnGoblins with its cost.
    /// </summary>
    static T Summon<T>(GameObject aPrefab) where T : Component
    {
        // The count is 1 and the delay is 2f. The next line finds the new goblin by Unity's
        // "(Clone)" suffix on instantiated objects. GameObject.Find returns a single match, so
        // when several clones share a prefab name only one of them comes back.
        GameObject.Find("SpawnCenter").GetComponent<SpawnObjects>().SpawnGoblins(aPrefab, 1, 2f);
        return GameObject.Find(aPrefab.name + "(Clone)").GetComponent<T>();
    }

    /// <summary>
    /// GameObject.Find returns null for a name that is missing or inactive, so GetComponent on that
    /// result throws instead of returning a missing component.
    /// </summary>
    static T Find<T>(string aName) where T : Component
    {
        return GameObject.Find(aName).GetComponent<T>();
    }

    [Fact]
    public void Level06sMenuSummonsTheRiderTheCooperTheChiefAndTheCheaterCouple()
    {
        // Beer is set to 20 so that the four summons spend exactly that. The check at the end that
        // beer is 0 means the four costs add up to 20.
        LevelState levelState = TestEngine.Playing("Level06");
        LevelState.levelBeer = 20f;
        string[] names = { "Rider", "Cooper", "Chief", "Cheater" };
        for (int i = 0; i < names.Length; i++)
        {
            // Menu slots 4 to 7 line up with names[i]: i = 0 presses slot 4 and expects a Rider
            // clone, and i = 3 presses slot 7 and expects a Cheater clone.
            TestEngine.Summon(4 + i);
            Assert.Contains(levelState.goblins, g => g.name == names[i] + "(Clone)");
            TestEngine.Seconds(3.1f);
        }
        Assert.Equal(0f, LevelState.levelBeer);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void LooterHidesInTheTavernAndBanksItsBeerBackAtTheStart()
    {
        TestEngine.Playing("Level04");
        EventManager events = TestEngine.Events();
        Goblin looter = Summon<Goblin>(Scenes.looterPrefab);
        // Beer is read after the summon, so the looter's cost is already paid and any later change
        // comes from looting alone.
        float beer = LevelState.levelBeer;

        // A disabled sprite stands for the looter being inside the tavern. While it hides there it
        // must be in the tavern's lootersList and level beer must not have changed yet.
        Assert.True(TestEngine.Until(() => !looter.GetComponent<SpriteRenderer>().enabled, 20f));
        Assert.Contains(looter.gameObject, Find<TabernControll>("Tabern").lootersList);
        Assert.Equal(beer, LevelState.levelBeer);
        // cervezaDeTabernas turning positive marks the loot being banked. Level beer must then
        // rise by exactly that counter, and the looter must be back before pathPoints[1] on the
        // way to the start.
        Assert.True(TestEngine.Until(() => events.cervezaDeTabernas > 0, 20f));

        Assert.Equal(beer + events.cervezaDeTabernas, LevelState.levelBeer);
        Assert.True(looter.transform.position.x < Scenes.pathPoints[1].x);
        Assert.Empty(Host.errors);
    }

    /// <summary>
    /// With 2 upgrades the return speed is 100, and with 3 it is 120. The walk out to the tavern
    /// keeps the base velocity.
    /// </summary>
    [Theory]
    [InlineData(2, 100f)]
    [InlineData(3, 120f)]
    public void LooterRunsFasterOnlyOnTheWayBack(int aUpgrades, float aReturnSpeed)
    {
        TestEngine.Playing("Level04");
        GameController.gameController.looterUpgrades = aUpgrades;
        EventManager events = TestEngine.Events();
        Goblin looter = Summon<Goblin>(Scenes.looterPrefab);

        // The first time velocityNow differs from velocity is on the way back, and at that point
        // it must equal the upgraded speed.
        Assert.True(TestEngine.Until(() => looter.velocityNow != looter.velocity, 20f));
        Assert.Equal(aReturnSpeed, looter.velocityNow);
        Assert.True(TestEngine.Until(() => events.cervezaDeTabernas > 0, 20f));
        // One frame after the beer is banked, the speed must be back to its base value.
        Host.Frame(TestEngine.frameTime);

        Assert.Equal(looter.velocity, looter.velocityNow);
    }

    [Fact]
    public void ShielderButtonPaysAndSendsShieldersToStandAtTheTavernPosts()
    {
        TestEngine.Playing("Level04");
        // With 4 shielder upgrades, one click sends four shielders and costs 4 × shielderCost.
        GameController.gameController.shielderUpgrades = 4;
        StopShielders posts = Find<TabernControll>("Tabern").GetComponentInChildren<StopShielders>();
        Summon<Goblin>(Scenes.looterPrefab);
        // The tavern posts' button only becomes usable while play runs after a looter is sent, so
        // the test waits for it to be active in the hierarchy before clicking.
        Assert.True(TestEngine.Until(() => posts.button.activeInHierarchy, 20f));
        float beer = LevelState.levelBeer;

        Host.Click(posts.button.transform.position, TestEngine.frameTime);
        Assert.Equal(beer - 4 * posts.shielderCost, LevelState.levelBeer);
        // Every shielder in the list must reach its ability animation, which the loop below treats
        // as standing at its post.
        Assert.True(TestEngine.Until(() => posts.shieldersList.TrueForAll(s => s.GetComponent<Goblin>().habilityAnimation), 10f));

        for (int i = 0; i < 4; i++)
        {
            Goblin shielder = posts.shieldersList[i].GetComponent<Goblin>();
            // Shielder i must stand within 5 units of stopPoints[i] with speed 0. Its defences
            // must be 90 against arrows and 55 against melee.
            Assert.True(Vector3.Distance(posts.stopPoints[i].transform.position, shielder.transform.position) < 5f);
            Assert.Equal(0f, shielder.velocityNow);
            Assert.Equal(90f, shielder.defenceVsArrows);
            Assert.Equal(55f, shielder.defenceVsMele);
        }
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void ShielderButtonWithTooLittleBeerSendsNoneAndBlinksTheAlert()
    {
        // No shielder upgrades are set here. Summoning a looter and a vulture spends beer, so the
        // later click cannot be paid for.
        TestEngine.Playing("Level04");
        StopShielders posts = Find<TabernControll>("Tabern").GetComponentInChildren<StopShielders>();
        Summon<Goblin>(Scenes.looterPrefab);
        Summon<Goblin>(Scenes.vulturePrefab);
        Assert.True(TestEngine.Until(() => posts.button.activeInHierarchy, 20f));
        float beer = LevelState.levelBeer;

        // The failed click must leave beer unchanged and the shielder list empty, and it must turn
        // on the Alert text.
        Host.Click(posts.button.transform.position, TestEngine.frameTime);

        Assert.Equal(beer, LevelState.levelBeer);
        Assert.Equal(0, posts.CountShieldersList());
        Assert.True(Find<Text>("Alert").enabled);
    }

    [Fact]
    public void ChiefHandsItsTargetToTheGoblinsAroundIt()
    {
        TestEngine.Playing("Level04");
        // The cooper is the goblin near the chief that the order is handed to. The test waits
        // until the chief's nearEnemy is the Tower.
        Goblin chief = Summon<Goblin>(Scenes.chiefPrefab);
        Goblin cooper = Summon<Goblin>(Scenes.cooperPrefab);
        FirstEnemy tower = Find<FirstEnemy>("Tower");
        Assert.True(TestEngine.Until(() => chief.nearEnemy == tower.transform, 20f));

        // StartHability is called directly. Within 8 the cooper must switch to its attack-target
        // state with the chief's target as its enemyAttacking.
        chief.GetComponentInChildren<HabilityChief>().StartHability();
        Assert.True(TestEngine.Until(() => cooper.currentState == cooper.GetAttackTargetState(), 8f));

        Assert.Equal(tower.transform, cooper.enemyAttacking);
    }

    [Fact]
    public void ChiefOrderEndsAfterItsDurationAndCoolsDownAsLong()
    {
        // The order ends after durationAttack. A call during the cooldown is ignored, and a call
        // after attackTimer reaches 0 starts a new order. The cooldown limit of durationAttack + 1
        // ties the cooldown to the order's length.
        TestEngine.Playing("Level04");
        Goblin chief = Summon<Goblin>(Scenes.chiefPrefab);
        Goblin cooper = Summon<Goblin>(Scenes.cooperPrefab);
        HabilityChief order = chief.GetComponentInChildren<HabilityChief>();
        Assert.True(TestEngine.Until(() => chief.nearEnemy != null, 20f));
        order.StartHability();

        Assert.True(TestEngine.Until(() => !order.chiefAttacking, order.durationAttack + 1f));
        // One more frame passes before the cooper is checked, and by then it must have dropped the
        // handed-over target.
        Host.Frame(TestEngine.frameTime);
        Assert.Null(cooper.enemyAttacking);
        // This call comes while attackTimer is still above 0, so chiefAttacking must stay false.
        order.StartHability();
        Assert.False(order.chiefAttacking);
        Assert.True(TestEngine.Until(() => order.attackTimer <= 0f, order.durationAttack + 1f));
        order.StartHability();
        Assert.True(order.chiefAttacking);
    }

    [Fact]
    public void ChiefOrdersGivenWithNoEnemyNearEndAfterTheirDurationToo()
    {
        TestEngine.Playing("Level04");
        Goblin chief = Summon<Goblin>(Scenes.chiefPrefab);
        HabilityChief order = chief.GetComponentInChildren<HabilityChief>();
        // durationAttack is shortened to 1 so that two full rounds of order and cooldown fit
        // within each 2-unit Until limit.
        order.durationAttack = 1f;
        for (int i = 0; i < 2; i++)
        {
            order.StartHability();
            Assert.True(TestEngine.Until(() => !order.chiefAttacking, order.durationAttack + 1f));
            Assert.True(TestEngine.Until(() => order.attackTimer <= 0f, order.durationAttack + 1f));
        }
        // nearEnemy is still null at the end, which shows that both orders really ran with no
        // enemy near.
        Assert.Null(chief.nearEnemy);
    }

    [Fact]
    public void HarasserShootsAnArrowThatHitsItsTargetAtItsUpgradedPace()
    {
        TestEngine.Playing("Level04");
        // Two harasser upgrades give an Animator speed of 1.5, which is checked once the harasser
        // attacks.
        GameController.gameController.harasserUpgrades = 2;
        Harasser harasser = Summon<Harasser>(Scenes.harasserPrefab);
        // A chaman's damage buff rides on the arrow.
        harasser.AddDamageBuff(4f);
        Assert.True(TestEngine.Until(() => harasser.currentState == harasser.GetAttackTargetState(), 40f));
        Assert.Equal(1.5f, harasser.GetComponent<Animator>().speed);
        Enemy target = harasser.enemyAttacking.GetComponent<Enemy>();
        float hp = target.hp;

        // The shot is fired by sending "Shoot" to the harasser's object rather than waiting for
        // the animation. An arrow clone must exist right away.
        Host.Send(harasser.gameObject, "Shoot");
        Assert.NotNull(GameObject.Find("GoblinArrow(Clone)"));
        Assert.True(TestEngine.Until(() => target.hp < hp, 2f));

        // The arrow carries the buff on top of the harasser's damage. For example, a damage of 10
        // plus the buff of 4 takes 14 hp off the target.
        Assert.Equal(hp - (harasser.damage + 4f), target.hp);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void VultureHitsStructuresHarderWithItsUpgradeAndCallsOut()
    {
        TestEngine.Playing("Level04");
        // With one vulture upgrade, the Tower goes from 200 hp to 170 on the first hit that lands,
        // so one hit deals 30.
        GameController.gameController.vultureUpgrades = 1;
        Goblin vulture = Summon<Goblin>(Scenes.vulturePrefab);
        FirstEnemy tower = Find<FirstEnemy>("Tower");
        AudioManager audio = Find<AudioManager>("AudioManager");

        Assert.True(TestEngine.Until(() => vulture.enemyAttacking == tower.transform, 30f));
        // When the vulture targets the tower, one of its three voice effects must be playing.
        Assert.True(audio.IsPlayingFx("Rak") || audio.IsPlayingFx("Jokoo") || audio.IsPlayingFx("LarTan"));
        Assert.True(TestEngine.Until(() => tower.hp < 200f, 10f));

        Assert.Equal(170f, tower.hp);
    }

    [Fact]
    public void VultureAttacksATowerThatIsNotAnArrowTower()
    {
        // Level05's SquareTower must draw the vulture and lose hp below 150, with no errors
        // logged.
        TestEngine.Playing("Level05");
        Goblin vulture = Summon<Goblin>(Scenes.vulturePrefab);
        Enemy tower = Find<Enemy>("SquareTower");

        Assert.True(TestEngine.Until(() => vulture.enemyAttacking == tower.transform, 20f));
        Assert.True(TestEngine.Until(() => tower.hp < 150f, 10f));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void WolfTakesOverThePathFasterWhenItsRiderDies()
    {
        TestEngine.Playing("Level04");
        // After 40 frames the rider dies from a hit of 1000. The wolf's x is taken 2 frames later,
        // once it has taken over.
        OnlyRider rider = Summon<OnlyRider>(Scenes.riderPrefab);
        OnlyWolf wolf = rider.wolf.GetComponent<OnlyWolf>();
        Host.Frames(40, TestEngine.frameTime);

        rider.Hit(1000f, 1);
        Host.Frames(2, TestEngine.frameTime);
        float x = wolf.transform.position.x;
        Host.Frames(20, TestEngine.frameTime);

        Assert.True(rider == null);
        Assert.Null(wolf.transform.parent);
        // A riderless wolf runs at its base velocity plus 100.
        Assert.Equal(wolf.velocity + 100f, wolf.velocityNow);
        // The expected move equals velocityNow, which holds when the 20 frames span one unit of
        // time at that speed. The tolerance is 1.
        Assert.Equal(x + wolf.velocityNow, wolf.transform.position.x, 1f);
        Assert.Equal(1, TestEngine.Events().RidersDie);
    }

    [Fact]
    public void WolfFightsOnWhenItsRiderReachesTheGate()
    {
        // On reaching the gate the rider itself is gone without damaging it, since the gate is
        // still at 300. The wolf then hits the gate for exactly its damage.
        TestEngine.Playing("Level04");
        OnlyRider rider = Summon<OnlyRider>(Scenes.riderPrefab);
        OnlyWolf wolf = rider.wolf.GetComponent<OnlyWolf>();
        CastleGate gate = Find<CastleGate>("Gate");

        Assert.True(TestEngine.Until(() => rider == null, 30f));
        Assert.Equal(300f, gate.hp);
        Assert.True(TestEngine.Until(() => gate.hp < 300f, 5f));

        Assert.Equal(300f - wolf.damage, gate.hp);
    }

    [Fact]
    public void CheaterWifeGoesOnFightingOnceHerHusbandFalls()
    {
        // A husband whose wife field is left unset finds her as his second child.
        TestEngine.Playing("Level04");
        // Clearing wife on the prefab makes every husband summoned from it find his wife by the
        // lookup described above.
        Scenes.cheaterPrefab.GetComponent<CheaterHousband>().wife = null;
        CheaterHousband husband = Summon<CheaterHousband>(Scenes.cheaterPrefab);
        // One frame lets the husband fill in his wife field before it is read.
        Host.Frame(TestEngine.frameTime);
        CheaterWife wife = husband.wife.GetComponent<CheaterWife>();
        CastleGate gate = Find<CastleGate>("Gate");
        // The husband must come within 30 of pathPoints[4]. After 40 more frames the gate must
        // still be untouched, so only the wife's later hit counts.
        Assert.True(TestEngine.Until(() => husband.transform.position.x >= Scenes.pathPoints[4].x - 30f, 30f));
        Host.Frames(40, TestEngine.frameTime);
        Assert.Equal(300f, gate.hp);

        // The husband is killed by a 1000 hit of type 0. The wife's first hit must take exactly
        // her damage off the gate, and CheatersDie must count 1.
        husband.Hit(1000f, 0);
        Assert.True(TestEngine.Until(() => gate.hp < 300f, 10f));

        Assert.True(husband == null);
        Assert.Equal(300f - wife.damage, gate.hp);
        Assert.Equal(1, TestEngine.Events().CheatersDie);
    }

    [Fact]
    public void TheRiderAndTheCheaterHandOverAtTheBarricadeAsAtTheGate()
    {
        TestEngine.Playing("Level06");
        Barricade barricade = Find<Barricade>("barricade");
        float x = barricade.transform.position.x;
        // The rider starts 200 before the barricade and the husband 120 before it. Both must
        // vanish within 10 with no death counted, like a hand-over at the gate.
        OnlyRider rider = TestEngine.OnRoad(Scenes.riderPrefab, x - 200f).GetComponent<OnlyRider>();
        GameObject wolf = rider.wolf;
        CheaterHousband husband = TestEngine.OnRoad(Scenes.cheaterPrefab, x - 120f).GetComponent<CheaterHousband>();

        Assert.True(TestEngine.Until(() => rider == null && husband == null, 10f));
        Assert.Equal(0, TestEngine.Events().RidersDie + TestEngine.Events().CheatersDie);
        // The freed wolf must have no parent, and the barricade must lose hp within 3.
        Assert.Null(wolf.transform.parent);
        Assert.True(TestEngine.Until(() => barricade.hp < 120f, 3f));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void CooperBarrelBlowsUpOnTheEnemiesAroundAfterItsFuse()
    {
        TestEngine.Playing("Level04");
        Goblin cooper = Summon<Goblin>(Scenes.cooperPrefab);
        BarrelCooper barrel = cooper.GetComponentInChildren<BarrelCooper>();
        CastleGate gate = Find<CastleGate>("Gate");
        // The barrel's damage is checked on the gate, which the cooper must be attacking first.
        Assert.True(TestEngine.Until(() => cooper.currentState == cooper.GetAttackTargetState(), 40f));

        // The cooper is killed, and hp is read one frame later. For the next 30 frames the gate is
        // untouched. Within 12 more frames it loses exactly the barrel's damage.
        cooper.Hit(1000f, 1);
        Host.Frame(TestEngine.frameTime);
        float hp = gate.hp;
        Host.Frames(30, TestEngine.frameTime);
        Assert.True(cooper == null);
        Assert.Equal(hp, gate.hp);
        Host.Frames(12, TestEngine.frameTime);

        Assert.Equal(hp - barrel.damage, gate.hp);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void CooperBarrelByATavernHitsEachEnemyAroundOnce()
    {
        TestEngine.Playing("Level04");
        // The cooper is set on the road at the tavern's x, with a warrior 40 units to the right.
        // The warrior is given its own transform as destination so it stays in place.
        Goblin cooper = TestEngine.OnRoad(Scenes.cooperPrefab, Scenes.tabernPoint.x);
        HumanWarrior warrior = TestEngine.Place(Scenes.warriorPrefab, new Vector2(Scenes.tabernPoint.x + 40f, 0f)).GetComponent<HumanWarrior>();
        warrior.setDestinyPoint(warrior.transform);
        Host.Frames(2, TestEngine.frameTime);

        cooper.Hit(1000f, 1);
        Host.Frame(TestEngine.frameTime);
        float hp = warrior.hp;
        TestEngine.Seconds(2.5f);

        // After the barrel goes off beside the tavern, the warrior loses 20 only once over 2.5 of
        // play.
        Assert.Equal(hp - 20f, warrior.hp);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void GrumnikComesAfterItsCooldownAndTheNextOnlyOnceItIsGone()
    {
        TestEngine.Playing("Level06");
        SpawnGrumnik spawner = Find<SpawnGrumnik>("SpawnGrumnik");
        // Play is run to 0.2 before the spawner's cooldown runs out, using the spawner's current
        // timer. No Grumnik may exist yet.
        TestEngine.Seconds(spawner.GetCooldownSpawn() - spawner.GetTimer() - 0.2f);
        Assert.Empty(Object.FindObjectsOfType<Grumnik>());
        // Moving 0.4 more crosses the cooldown, and the Grumnik that appears must follow the
        // "Path" object.
        TestEngine.Seconds(0.4f);
        Goblin first = Find<Goblin>("Grumnik(Clone)");
        Assert.Equal(GameObject.Find("Path"), first.pathObject);

        TestEngine.Seconds(5f);
        Assert.Single(Object.FindObjectsOfType<Grumnik>());
        first.Hit(1000f, 1);
        Assert.True(TestEngine.Until(() => first == null, 1f));
        // After the first Grumnik dies, none appears at cooldown − 0.5. One appears within 1 more.
        // So the next one comes about one cooldown after the first is gone, and none comes while
        // it lives, as the 5-second check shows.
        TestEngine.Seconds(spawner.GetCooldownSpawn() - 0.5f);
        Assert.Empty(Object.FindObjectsOfType<Grumnik>());
        TestEngine.Seconds(1f);

        Assert.Single(Object.FindObjectsOfType<Grumnik>());
    }

    [Fact]
    public void GoblinsHitHarderOnlyWhileInsideAGrumniksArea()
    {
        TestEngine.Playing("Level06");
        Assert.True(TestEngine.Until(() => GameObject.Find("Grumnik(Clone)") != null, 16f));
        Goblin grumnik = Find<Goblin>("Grumnik(Clone)");
        // The Grumnik must have moved past waypoint 0 before the vulture is summoned into its
        // area.
        Assert.True(TestEngine.Until(() => grumnik.wayPointIndex > 0, 20f));

        Goblin vulture = Summon<Goblin>(Scenes.vulturePrefab);
        // Inside the area, damageNow must equal damage + 10.
        Assert.True(TestEngine.Until(() => vulture.damageNow == vulture.damage + 10f, 5f));
        // The vulture stays at the god tower while the grumnik walks on.
        Assert.True(TestEngine.Until(() => Vector3.Distance(vulture.transform.position, grumnik.transform.position) > 200f, 30f));
        GodTower tower = Find<GodTower>("GodTower");
        float hp = tower.hp;
        // Once the Grumnik is over 200 away, the god tower loses exactly 10 per hit.
        Assert.True(TestEngine.Until(() => tower.hp < hp, 5f));

        Assert.Equal(hp - 10f, tower.hp);
    }
}
