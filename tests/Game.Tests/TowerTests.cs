using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The human towers shoot the goblins in their range by the rules of Goblin.Hit and
/// HitPenetration, fall paying their beer and come back one level up when their site has counted
/// down; Level05's site raises an arrow tower once the gate has fallen far enough.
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
    [InlineData("Level06", "GodTower", 10f * 50f / 100f)]
    [InlineData("Level05", "SquareTower", 8f * 50f / 100f)]
    [InlineData("Level05", "CircleTower", 12f * 75f / 100f)]
    public void EachTowerKindShootsAGoblinInRangeByItsProjectilesRule(string aLevel, string aTower, float aDamage)
    {
        // The shielder blocks 50 % of an arrow: the god and square towers' arrows hit as arrows,
        // the circle tower's ignore half that defence.
        TestEngine.Playing(aLevel);
        Goblin shielder = TestEngine.OnRoad(Scenes.shielderPrefab, GameObject.Find(aTower).transform.position.x);

        Assert.True(TestEngine.Until(() => shielder.hp < 90f, 3f));
        Assert.Equal(90f - aDamage, shielder.hp);
        Assert.Empty(Host.errors);
    }

    [Theory]
    [InlineData("Level04", "Tower", "Arrow(Clone)")]
    [InlineData("Level05", "CircleTower", "CircleArrow(Clone)")]
    public void ATowersArrowSwellsInWidthAloneOnItsWay(string aLevel, string aTower, string aArrow)
    {
        TestEngine.Playing(aLevel);
        TestEngine.OnRoad(Scenes.shielderPrefab, GameObject.Find(aTower).transform.position.x);
        Assert.True(TestEngine.Until(() => GameObject.Find(aArrow) != null, 3f));
        Transform arrow = GameObject.Find(aArrow).transform;
        Host.Frames(3, TestEngine.frameTime);

        Assert.True(arrow.localScale.x > 1f);
        Assert.Equal(1f, arrow.localScale.y);
    }

    [Fact]
    public void TheMagicBeamTurnsToAGoblinAboveItAndItsBlastHitsEveryGoblinInItsArea()
    {
        // The beam turns up and to the left, toward a target that is not to its right; its blast
        // ignores the shielder's defence.
        TestEngine.Playing("Level05");
        float x = GameObject.Find("MagicTower").transform.position.x;
        Goblin target = TestEngine.OnRoad(Scenes.shielderPrefab, x - 40f);
        Goblin near = TestEngine.OnRoad(Scenes.looterPrefab, x - 80f);
        Goblin far = TestEngine.OnRoad(Scenes.looterPrefab, x - 500f);

        Assert.True(TestEngine.Until(() => target.hp < 90f, 3f));
        Assert.Equal(90f - 15f, target.hp);
        Assert.Equal(40f - 15f, near.hp);
        Assert.Equal(40f, far.hp);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void TheOldTurretAimsItsArrowAtTheNearestGoblin()
    {
        TestEngine.Playing("Level06");
        Goblin looter = TestEngine.OnRoad(Scenes.looterPrefab, GameObject.Find("Turret").transform.position.x);

        Assert.True(TestEngine.Until(() => looter.hp < 40f, 2f));
        Assert.Equal(40f - 7f, looter.hp);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void AFallenTowerPaysItsBeerAndItsSiteRaisesItOneLevelUpAfterACountdownLongerEachLevel()
    {
        TestEngine.Playing("Level05");
        float beer = LevelState.levelBeer;
        GameObject.Find("SquareTower").GetComponent<Enemy>().Hit(1000f);
        Host.Frames(2, TestEngine.frameTime);
        Assert.Equal(beer + 4f, LevelState.levelBeer);

        // The site waits timeToSpawn 10 plus cdAmount 5 for each level above 1.
        for (int level = 2; level <= 3; level++)
        {
            GameObject site = GameObject.Find("TowerSpawn(Clone)");
            float wait = 10f + 5f * (level - 1);
            Assert.False(TestEngine.Until(() => site == null, wait - 0.5f));
            Assert.True(TestEngine.Until(() => site == null, 1f));
            Enemy tower = GameObject.Find("SquareTower(Clone)").GetComponent<Enemy>();
            Assert.Equal(150f + 50f * (level - 1), tower.hp);
            tower.Hit(1000f);
            Host.Frames(2, TestEngine.frameTime);
        }
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void Level05sSiteRaisesAnArrowTowerOnTheRoadOnceTheGateFalls()
    {
        TestEngine.Playing("Level05");
        GameObject site = GameObject.Find("TowerSpawn");
        Assert.Equal("80", site.GetComponentInChildren<Text>().text);

        CastleGate gate = GameObject.Find("Gate").GetComponent<CastleGate>();
        gate.Hit(gate.hp * 0.15f);
        Assert.False(TestEngine.Until(() => site == null, 1f));
        // A goblin already in range is shot in the frame the tower rises.
        Goblin looter = TestEngine.OnRoad(Scenes.looterPrefab, site.transform.position.x);
        gate.Hit(gate.hp * 0.1f);
        Assert.True(TestEngine.Until(() => site == null, 0.2f));
        Assert.True(GameObject.Find("WatchTower(Clone)").GetComponent<FirstEnemy>().IsInPath(GameObject.Find("Path")));
        Assert.True(TestEngine.Until(() => looter.hp < 40f, 3f));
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

    [Theory]
    [InlineData("Level05")]
    [InlineData("Level06")]
    public void EachHpBarHidesAtFullHpAndShowsWhatAHitLeaves(string aLevel)
    {
        // The gate falls to a fifth: in Level05 its site raises the arrow tower, in Level06 the
        // three heroes come.
        TestEngine.Playing(aLevel);
        CastleGate gate = GameObject.Find("Gate").GetComponent<CastleGate>();
        gate.Hit(gate.hp * 0.8f);
        Host.Frames(2, TestEngine.frameTime);
        HpBar[] bars = Object.FindObjectsOfType<HpBar>();
        Assert.Equal(6, bars.Length);
        Assert.All(bars, b => Assert.False(b.progressBarGreen.activeSelf));

        // A barrel breaks at its first hit, whatever the damage.
        HpBar[] hit = bars.Where(b => !b.GetComponentInParent<Barrel>()).ToArray();
        foreach (HpBar bar in hit)
        {
            Enemy enemy = bar.GetComponentInParent<Enemy>();
            enemy.Hit(enemy.hp / 4f);
        }
        Host.Frame(TestEngine.frameTime);
        Assert.All(hit, b => Assert.Equal(0.75f, b.progressBarGreen.GetComponent<Image>().fillAmount, 3));
    }
}
