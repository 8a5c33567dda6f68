using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 9: each special goblin summoned in Level04 as the goblin menu summons it, then its effect.
/// </summary>
public class GoblinSpecialsTests
{
    /// <summary>
    /// Level04 with its opening dialogue clicked through, the level running.
    /// </summary>
    static LevelState Playing()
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

    /// <summary>
    /// What a goblin button of the menu does: SpawnGoblins with its cost.
    /// </summary>
    static T Summon<T>(GameObject aPrefab) where T : Component
    {
        GameObject.Find("Spawn").GetComponent<SpawnObjects>().SpawnGoblins(aPrefab, 1, 2f);
        return GameObject.Find(aPrefab.name + "(Clone)").GetComponent<T>();
    }

    static void RunUntil(Func<bool> aDone, float aSeconds)
    {
        for (float t = 0f; t < aSeconds && !aDone(); t += TestEngine.frameTime)
        {
            Host.Frame(TestEngine.frameTime);
        }
        Assert.True(aDone());
    }

    static T Find<T>(string aName) where T : Component
    {
        return GameObject.Find(aName).GetComponent<T>();
    }

    [Fact]
    public void LooterHidesInTheTavernAndBanksItsBeerBackAtTheStart()
    {
        Playing();
        EventManager events = Find<EventManager>("EventManager");
        Goblin looter = Summon<Goblin>(Scenes.looterPrefab);
        float beer = LevelState.levelBeer;

        RunUntil(() => !looter.GetComponent<SpriteRenderer>().enabled, 20f);
        Assert.Contains(looter.gameObject, Find<TabernControll>("Tabern").lootersList);
        Assert.Equal(beer, LevelState.levelBeer);
        RunUntil(() => events.cervezaDeTabernas > 0, 20f);

        Assert.Equal(beer + events.cervezaDeTabernas, LevelState.levelBeer);
        Assert.True(looter.transform.position.x < Scenes.pathPoints[1].x);
        Assert.Empty(Host.errors);
    }

    [Theory]
    [InlineData(2, 100f)]
    [InlineData(3, 120f)]
    public void LooterRunsFasterOnlyOnTheWayBack(int aUpgrades, float aReturnSpeed)
    {
        Playing();
        GameController.gameController.looterUpgrades = aUpgrades;
        EventManager events = Find<EventManager>("EventManager");
        Goblin looter = Summon<Goblin>(Scenes.looterPrefab);

        RunUntil(() => looter.velocityNow != looter.velocity, 20f);
        Assert.Equal(aReturnSpeed, looter.velocityNow);
        RunUntil(() => events.cervezaDeTabernas > 0, 20f);
        Host.Frame(TestEngine.frameTime);

        Assert.Equal(looter.velocity, looter.velocityNow);
    }

    [Fact]
    public void ShielderButtonPaysAndSendsShieldersToStandAtTheTavernPosts()
    {
        Playing();
        GameController.gameController.shielderUpgrades = 4;
        StopShielders posts = Find<TabernControll>("Tabern").GetComponentInChildren<StopShielders>();
        Summon<Goblin>(Scenes.looterPrefab);
        RunUntil(() => posts.button.activeInHierarchy, 20f);
        float beer = LevelState.levelBeer;

        Host.Click(posts.button.transform.position, TestEngine.frameTime);
        Assert.Equal(beer - 4 * posts.shielderCost, LevelState.levelBeer);
        RunUntil(() => posts.shieldersList.TrueForAll(s => s.GetComponent<Goblin>().habilityAnimation), 10f);

        for (int i = 0; i < 4; i++)
        {
            Goblin shielder = posts.shieldersList[i].GetComponent<Goblin>();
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
        Playing();
        StopShielders posts = Find<TabernControll>("Tabern").GetComponentInChildren<StopShielders>();
        Summon<Goblin>(Scenes.looterPrefab);
        Summon<Goblin>(Scenes.vulturePrefab);
        RunUntil(() => posts.button.activeInHierarchy, 20f);
        float beer = LevelState.levelBeer;

        Host.Click(posts.button.transform.position, TestEngine.frameTime);

        Assert.Equal(beer, LevelState.levelBeer);
        Assert.Equal(0, posts.CountShieldersList());
        Assert.True(Find<Text>("Alert").enabled);
    }

    [Fact]
    public void ChiefHandsItsTargetToTheGoblinsAroundIt()
    {
        Playing();
        Goblin chief = Summon<Goblin>(Scenes.chiefPrefab);
        Goblin cooper = Summon<Goblin>(Scenes.cooperPrefab);
        FirstEnemy tower = Find<FirstEnemy>("Tower");
        RunUntil(() => chief.nearEnemy == tower.transform, 20f);

        chief.GetComponentInChildren<HabilityChief>().StartHability();
        RunUntil(() => cooper.currentState == cooper.GetAttackTargetState(), 8f);

        Assert.Equal(tower.transform, cooper.enemyAttacking);
        Assert.Equal(1, Find<EventManager>("EventManager").ChiefsInvocados);
    }

    [Fact]
    public void ChiefOrderEndsAfterItsDurationAndCoolsDownAsLong()
    {
        Playing();
        Goblin chief = Summon<Goblin>(Scenes.chiefPrefab);
        Goblin cooper = Summon<Goblin>(Scenes.cooperPrefab);
        HabilityChief order = chief.GetComponentInChildren<HabilityChief>();
        RunUntil(() => chief.nearEnemy != null, 20f);
        order.StartHability();

        RunUntil(() => !order.chiefAttacking, order.durationAttack + 1f);
        Host.Frame(TestEngine.frameTime);
        Assert.Null(cooper.enemyAttacking);
        order.StartHability();
        Assert.False(order.chiefAttacking);
        RunUntil(() => order.attackTimer <= 0f, order.durationAttack + 1f);
        order.StartHability();
        Assert.True(order.chiefAttacking);
    }

    [Fact]
    public void HarasserShootsAnArrowThatHitsItsTargetAtItsUpgradedPace()
    {
        Playing();
        GameController.gameController.harasserUpgrades = 2;
        Harasser harasser = Summon<Harasser>(Scenes.harasserPrefab);
        CastleGate gate = Find<CastleGate>("Gate");
        RunUntil(() => harasser.currentState == harasser.GetAttackTargetState(), 40f);
        Assert.Equal(1.5f, harasser.GetComponent<Animator>().speed);
        float hp = gate.hp;

        Host.Send(harasser.gameObject, "Shoot");
        Assert.NotNull(GameObject.Find("GoblinArrow(Clone)"));
        RunUntil(() => gate.hp < hp, 2f);

        Assert.Equal(hp - harasser.damage, gate.hp);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void VultureHitsStructuresHarderWithItsUpgradeAndCallsOut()
    {
        Playing();
        GameController.gameController.vultureUpgrades = 1;
        Goblin vulture = Summon<Goblin>(Scenes.vulturePrefab);
        FirstEnemy tower = Find<FirstEnemy>("Tower");
        AudioManager audio = Find<AudioManager>("AudioManager");

        RunUntil(() => vulture.enemyAttacking == tower.transform, 30f);
        Assert.True(audio.IsPlayingFx("Rak") || audio.IsPlayingFx("Jokoo") || audio.IsPlayingFx("LarTan"));
        RunUntil(() => tower.hp < 200f, 10f);

        Assert.Equal(170f, tower.hp);
    }

    [Fact]
    public void WolfTakesOverThePathFasterWhenItsRiderDies()
    {
        Playing();
        OnlyRider rider = Summon<OnlyRider>(Scenes.riderPrefab);
        OnlyWolf wolf = rider.wolf.GetComponent<OnlyWolf>();
        Host.Frames(40, TestEngine.frameTime);

        rider.Hit(1000f, 1);
        Host.Frames(2, TestEngine.frameTime);
        float x = wolf.transform.position.x;
        Host.Frames(20, TestEngine.frameTime);

        Assert.True(rider == null);
        Assert.Null(wolf.transform.parent);
        Assert.Equal(wolf.velocity + 100f, wolf.velocityNow);
        Assert.Equal(x + wolf.velocityNow, wolf.transform.position.x, 1f);
        Assert.Equal(1, Find<EventManager>("EventManager").RidersDie);
    }

    [Fact]
    public void WolfFightsOnWhenItsRiderReachesTheGate()
    {
        Playing();
        OnlyRider rider = Summon<OnlyRider>(Scenes.riderPrefab);
        OnlyWolf wolf = rider.wolf.GetComponent<OnlyWolf>();
        CastleGate gate = Find<CastleGate>("Gate");

        RunUntil(() => rider == null, 30f);
        Assert.Equal(300f, gate.hp);
        RunUntil(() => gate.hp < 300f, 5f);

        Assert.Equal(300f - wolf.damage, gate.hp);
    }

    [Fact]
    public void CheaterWifeGoesOnFightingOnceHerHusbandFalls()
    {
        Playing();
        CheaterHousband husband = Summon<CheaterHousband>(Scenes.cheaterPrefab);
        CheaterWife wife = husband.wife.GetComponent<CheaterWife>();
        CastleGate gate = Find<CastleGate>("Gate");
        RunUntil(() => husband.transform.position.x >= Scenes.pathPoints[4].x - 30f, 30f);
        Host.Frames(40, TestEngine.frameTime);
        Assert.Equal(300f, gate.hp);

        husband.Hit(1000f, 0);
        RunUntil(() => gate.hp < 300f, 10f);

        Assert.True(husband == null);
        Assert.Equal(300f - wife.damage, gate.hp);
        Assert.Equal(1, Find<EventManager>("EventManager").CheatersDie);
    }

    [Fact]
    public void CooperBarrelBlowsUpOnTheEnemiesAroundAfterItsFuse()
    {
        Playing();
        Goblin cooper = Summon<Goblin>(Scenes.cooperPrefab);
        BarrelCooper barrel = cooper.GetComponentInChildren<BarrelCooper>();
        CastleGate gate = Find<CastleGate>("Gate");
        RunUntil(() => cooper.currentState == cooper.GetAttackTargetState(), 40f);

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

    /// <summary>
    /// A Grumnik spawner by the spawn point, as the editor's scene holds one.
    /// </summary>
    static SpawnGrumnik GrumnikSpawner()
    {
        SpawnGrumnik spawner = null;
        Host.Build(() =>
        {
            GameObject go = new GameObject("SpawnGrumnik");
            go.transform.position = Scenes.spawnPoint;
            spawner = go.AddComponent<SpawnGrumnik>();
            spawner.objectToSpawn = Scenes.grumnikPrefab;
            spawner.pathes = new GameObject[] { GameObject.Find("Path") };
            spawner.positionSpawn = 4;
            spawner.coolDownSpawnUnit = 3f;
        });
        return spawner;
    }

    [Fact]
    public void GrumnikComesAfterItsCooldownAndTheNextOnlyOnceItIsGone()
    {
        Playing();
        GrumnikSpawner();
        Host.Frames(55, TestEngine.frameTime);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Grumnik>());
        Host.Frames(10, TestEngine.frameTime);
        Goblin first = Find<Goblin>("Grumnik(Clone)");
        Assert.Equal(GameObject.Find("Path"), first.pathObject);

        Host.Frames(100, TestEngine.frameTime);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Grumnik>());
        first.Hit(1000f, 1);
        RunUntil(() => first == null, 1f);
        Host.Frames(50, TestEngine.frameTime);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Grumnik>());
        Host.Frames(20, TestEngine.frameTime);

        Assert.Single(UnityEngine.Object.FindObjectsOfType<Grumnik>());
    }

    [Fact]
    public void GoblinsHitHarderOnlyWhileInsideAGrumniksArea()
    {
        Playing();
        GrumnikSpawner();
        RunUntil(() => GameObject.Find("Grumnik(Clone)") != null, 4f);
        Goblin grumnik = Find<Goblin>("Grumnik(Clone)");
        RunUntil(() => grumnik.wayPointIndex > 0, 20f);

        Goblin chief = Summon<Goblin>(Scenes.chiefPrefab);
        Host.Frames(2, TestEngine.frameTime);
        Assert.Equal(18f, chief.damage);
        RunUntil(() => chief.transform.position.x > grumnik.transform.position.x + 200f, 20f);

        Assert.Equal(8f, chief.damage);
    }
}
