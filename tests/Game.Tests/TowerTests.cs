using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 10: the human towers shoot the goblins in their range by the rules of Goblin.Hit and
/// HitPenetration, fall paying their beer and come back one level up once the gate has fallen far
/// enough.
/// </summary>
public class TowerTests
{
    [Fact]
    public void TheArrowTowerShootsAGoblinInRangeAndTheArrowHitsThroughItsArrowDefence()
    {
        TestEngine.Playing("Level04");
        Goblin shielder = TestEngine.OnRoad(Scenes.shielderPrefab, 60f);

        Assert.True(TestEngine.Until(() => GameObject.Find("Arrow(Clone)") != null, 1f));
        Assert.True(TestEngine.Until(() => shielder.hp < 90f, 2f));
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
        TestEngine.Playing("Level04");
        TestEngine.Place(TestEngine.Prefab(aTower), new Vector2(-200f, -40f));
        Goblin shielder = TestEngine.OnRoad(Scenes.shielderPrefab, -150f);

        Assert.True(TestEngine.Until(() => shielder.hp < 90f, 3f));
        Assert.Equal(90f - aDamage, shielder.hp);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void TheMagicBlastHitsEveryGoblinInItsAreaWithTheTarget()
    {
        TestEngine.Playing("Level04");
        TestEngine.Place(Scenes.magicTowerPrefab, new Vector2(-200f, -40f));
        Goblin target = TestEngine.OnRoad(Scenes.shielderPrefab, -120f);
        Goblin near = TestEngine.OnRoad(Scenes.looterPrefab, -80f);
        Goblin far = TestEngine.OnRoad(Scenes.looterPrefab, 100f);

        Assert.True(TestEngine.Until(() => target.hp < 90f, 3f));
        Assert.Equal(90f - 15f, target.hp);
        Assert.Equal(40f - 15f, near.hp);
        Assert.Equal(40f, far.hp);
    }

    [Fact]
    public void TheOldTurretAimsItsArrowAtTheNearestGoblin()
    {
        TestEngine.Playing("Level04");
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
        Goblin looter = TestEngine.OnRoad(Scenes.looterPrefab, -150f);

        Assert.True(TestEngine.Until(() => looter.hp < 40f, 2f));
        Assert.Equal(40f - 7f, looter.hp);
        Assert.Empty(Host.errors);
    }

    [Theory]
    [InlineData("squareTowerPrefab", 4f, 150f + 50f)]
    [InlineData("circleTowerPrefab", 5f, 180f + 60f)]
    [InlineData("magicTowerPrefab", 6f, 200f + 50f)]
    public void AFallenTowerPaysItsBeerAndComesBackOneLevelUpOnceTheGateFalls(string aTower, float aBeer, float aHpLevel2)
    {
        TestEngine.Playing("Level04");
        GameObject tower = TestEngine.Place(TestEngine.Prefab(aTower), new Vector2(-200f, -40f));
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
        Assert.False(TestEngine.Until(() => site == null, 1f));
        gate.Hit(gate.hp * 0.1f);
        Assert.True(TestEngine.Until(() => site == null, 0.2f));
        Assert.Equal(aHpLevel2, GameObject.Find(name).GetComponent<Enemy>().hp);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void TheArrowTowerFallsAtZeroHpAndPaysItsBeerWhenItsClipEnds()
    {
        TestEngine.Playing("Level04");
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
        TestEngine.Playing("Level04");
        GameObject prefab = Scenes.squareTowerPrefab.GetComponent<SquareTower>().spawnTower;
        TowerSpawn site = UnityEngine.Object.Instantiate(prefab, new Vector2(-200f, -40f), Quaternion.identity).GetComponent<TowerSpawn>();
        site.currentState = 1;
        site.SetLevelTower(3, null);

        Assert.False(TestEngine.Until(() => site == null, 10f + 2f * 5f - 0.5f));
        Assert.True(TestEngine.Until(() => site == null, 1f));
        Assert.Equal(150f + 2f * 50f, GameObject.Find("SquareTower(Clone)").GetComponent<Enemy>().hp);
    }

    [Theory]
    [InlineData("godTowerPrefab")]
    [InlineData("squareTowerPrefab")]
    [InlineData("circleTowerPrefab")]
    public void ATowersHpBarHidesAtFullHpAndShowsWhatAHitLeaves(string aTower)
    {
        TestEngine.Playing("Level04");
        Enemy tower = TestEngine.Place(TestEngine.Prefab(aTower), new Vector2(-600f, -300f)).GetComponent<Enemy>();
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
