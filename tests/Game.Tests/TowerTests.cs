using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 10: the human towers shoot the goblins in their range by the rules of Goblin.Hit and
/// HitPenetration, fall paying their beer and come back one level up once the gate has fallen far
/// enough.
/// </summary>
public class TowerTests
{
    /// <summary>
    /// Level04 with its opening dialogue clicked through, so the level runs unpaused.
    /// </summary>
    private static LevelState Playing()
    {
        LevelState levelState = TestEngine.Level("Level04");
        DialogueBox box = GameObject.Find("DialogueManager").GetComponent<DialogueManager>().dBoxLeft.GetComponent<DialogueBox>();
        for (int i = 0; i < 2000 && levelState.gamePaused; i++)
        {
            if (box.gameObject.activeInHierarchy && box.textDialogue.IsWaitForClick())
            {
                box.OnPointerDown(new PointerEventData(EventSystem.current));
            }
            Host.Frame(TestEngine.frameTime);
        }
        return levelState;
    }

    /// <summary>
    /// Runs frames until aDone holds or aSeconds pass; whether it held.
    /// </summary>
    private static bool Until(Func<bool> aDone, float aSeconds)
    {
        for (float t = 0f; t < aSeconds && !aDone(); t += TestEngine.frameTime)
        {
            Host.Frame(TestEngine.frameTime);
        }
        return aDone();
    }

    private static GameObject Place(string aPrefab, Vector2 aPoint)
    {
        GameObject prefab = (GameObject)typeof(Scenes).GetField(aPrefab).GetValue(null);
        return UnityEngine.Object.Instantiate(prefab, aPoint, Quaternion.identity);
    }

    /// <summary>
    /// A goblin on the road at aX, walking its path toward the gate as SpawnObjects sets it off.
    /// </summary>
    private static Goblin OnRoad(string aPrefab, float aX)
    {
        Goblin goblin = Place(aPrefab, new Vector2(aX, 0f)).GetComponent<Goblin>();
        goblin.SetPathObject(GameObject.Find("Path"));
        return goblin;
    }

    [Fact]
    public void TheArrowTowerShootsAGoblinInRangeAndTheArrowHitsThroughItsArrowDefence()
    {
        Playing();
        Goblin shielder = OnRoad("shielderPrefab", 60f);

        Assert.True(Until(() => GameObject.Find("Arrow(Clone)") != null, 1f));
        Assert.True(Until(() => shielder.hp < 90f, 2f));
        Assert.Equal(90f - 10f * 50f / 100f, shielder.hp);
        Assert.Empty(Host.errors);
    }

    [Theory]
    [InlineData("godTowerPrefab", 10f * 50f / 100f)]
    [InlineData("squareTowerPrefab", 8f * 50f / 100f)]
    [InlineData("circleTowerPrefab", 12f * 75f / 100f)]
    [InlineData("magicTowerPrefab", 15f)]
    public void EachTowerKindShootsAGoblinInRangeByItsProjectilesRule(string aTower, float aDamage)
    {
        // The shielder blocks 50 % of an arrow: the god and square towers' arrows hit as arrows,
        // the circle tower's ignore half that defence and the magic blast all of it.
        Playing();
        Place(aTower, new Vector2(-200f, -40f));
        Goblin shielder = OnRoad("shielderPrefab", -150f);

        Assert.True(Until(() => shielder.hp < 90f, 3f));
        Assert.Equal(90f - aDamage, shielder.hp);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void TheMagicBlastHitsEveryGoblinInItsAreaWithTheTarget()
    {
        Playing();
        Place("magicTowerPrefab", new Vector2(-200f, -40f));
        Goblin target = OnRoad("shielderPrefab", -120f);
        Goblin near = OnRoad("looterPrefab", -80f);
        Goblin far = OnRoad("looterPrefab", 100f);

        Assert.True(Until(() => target.hp < 90f, 3f));
        Assert.Equal(90f - 15f, target.hp);
        Assert.Equal(40f - 15f, near.hp);
        Assert.Equal(40f, far.hp);
    }

    [Fact]
    public void TheOldTurretAimsItsArrowAtTheNearestGoblin()
    {
        Playing();
        Host.Build(() =>
        {
            GameObject go = new GameObject("Turret");
            go.transform.position = new Vector3(-200f, -100f, 0f);
            go.AddComponent<Animator>();
            Tower turret = go.AddComponent<Tower>();
            turret.range = 250f;
            turret.arrowPrefab = Scenes.arrowPrefab;
            turret.firePoint = new GameObject("FirePoint").transform;
            turret.firePoint.SetParent(go.transform, false);
            turret.heightParabola = 40f;
            turret.velocityArrow = 0.5f;
            turret.damage = 7f;
        });
        Goblin looter = OnRoad("looterPrefab", -150f);

        Assert.True(Until(() => looter.hp < 40f, 2f));
        Assert.Equal(40f - 7f, looter.hp);
        Assert.Empty(Host.errors);
    }

    [Theory]
    [InlineData("squareTowerPrefab", 4f, 150f + 50f)]
    [InlineData("circleTowerPrefab", 5f, 180f + 60f)]
    [InlineData("magicTowerPrefab", 6f, 200f + 50f)]
    public void AFallenTowerPaysItsBeerAndComesBackOneLevelUpOnceTheGateFalls(string aTower, float aBeer, float aHpLevel2)
    {
        Playing();
        GameObject tower = Place(aTower, new Vector2(-200f, -40f));
        string name = tower.name;
        Host.Frame(TestEngine.frameTime);
        float beer = LevelState.levelBeer;

        tower.GetComponent<Enemy>().Hit(1000f);
        Host.Frames(2, TestEngine.frameTime);
        Assert.True(tower == null);
        Assert.Equal(beer + aBeer, LevelState.levelBeer);
        GameObject site = GameObject.Find("TowerSpawn(Clone)");
        Assert.Equal("80", site.GetComponentInChildren<Text>().text);

        CastleGate gate = GameObject.Find("Gate").GetComponent<CastleGate>();
        gate.Hit(gate.hp * 0.15f);
        Assert.False(Until(() => site == null, 1f));
        gate.Hit(gate.hp * 0.1f);
        Assert.True(Until(() => site == null, 0.2f));
        Assert.Equal(aHpLevel2, GameObject.Find(name).GetComponent<Enemy>().hp);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void TheArrowTowerFallsAtZeroHpAndPaysItsBeerWhenItsClipEnds()
    {
        Playing();
        FirstEnemy tower = GameObject.Find("Tower").GetComponent<FirstEnemy>();
        float beer = LevelState.levelBeer;

        tower.Hit(tower.hp);
        Host.Frame(TestEngine.frameTime);
        Assert.Equal("Die", tower.tag);
        Assert.Equal(1, tower.GetComponent<Animator>().GetInteger("Lvl"));
        Host.Send(tower.gameObject, "StartFallParticle");
        Host.Send(tower.gameObject, "DestroyTower");
        Host.Frame(TestEngine.frameTime);

        Assert.True(tower == null);
        Assert.True(GameObject.Find("FallParticle").activeInHierarchy);
        Assert.Equal(beer + 5f, LevelState.levelBeer);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void ARebuildSiteCountingDownWaitsLongerForEachLevel()
    {
        // A site set to count down from the start (state 1) rather than wait for the gate.
        Playing();
        GameObject prefab = Scenes.squareTowerPrefab.GetComponent<SquareTower>().spawnTower;
        TowerSpawn site = UnityEngine.Object.Instantiate(prefab, new Vector2(-200f, -40f), Quaternion.identity).GetComponent<TowerSpawn>();
        site.currentState = 1;
        site.SetLevelTower(3, null);

        Assert.False(Until(() => site == null, 10f + 2f * 5f - 0.5f));
        Assert.True(Until(() => site == null, 1f));
        Assert.Equal(150f + 2f * 50f, GameObject.Find("SquareTower(Clone)").GetComponent<Enemy>().hp);
    }

    [Theory]
    [InlineData("godTowerPrefab")]
    [InlineData("squareTowerPrefab")]
    [InlineData("circleTowerPrefab")]
    public void ATowersHpBarHidesAtFullHpAndShowsWhatAHitLeaves(string aTower)
    {
        Playing();
        Enemy tower = Place(aTower, new Vector2(-600f, -300f)).GetComponent<Enemy>();
        GameObject green = tower.GetComponentInChildren<HpBar>().progressBarGreen;
        Host.Frames(2, TestEngine.frameTime);
        Assert.False(green.activeSelf);

        float hp = tower.hp;
        tower.Hit(hp / 4f);
        Host.Frame(TestEngine.frameTime);
        Assert.True(green.activeSelf);
        Assert.Equal(0.75f, green.GetComponent<Image>().fillAmount, 3);
    }
}
