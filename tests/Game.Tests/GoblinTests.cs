/*
 * Tests ordinary goblins on Level01 and Level06: walking waypoints, choosing and hitting a human
 * in range, damage cut by defence and penetration, dying once, pausing, and keeping apart. Summon
 * spawns goblins through SpawnCenter and returns a copy of levelState.goblins, so the returned
 * list does not change when goblins later die. Warrior places the level's warrior prefab and pins
 * it by making its own transform its destination, so it stays where the test put it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Goblins summoned on Level01's path walk it, fight the humans that come in range, take
/// hits against their defences, die and are counted, and keep apart.
/// </summary>
public class GoblinTests
{
    /// <summary>
    /// The goblins the spawn point puts on the path, as SelectGoblin asks for them.
    /// </summary>
    private static List<GameObject> Summon(LevelState aLevelState, GameObject aPrefab, int aCant)
    {
        // The delay is 0f, and aCant goblins are spawned at once. The list holds every goblin in
        // the level, which on a freshly started Level01 means only these.
        GameObject.Find("SpawnCenter").GetComponent<SpawnObjects>().SpawnGoblins(aPrefab, aCant, 0f);
        return new List<GameObject>(aLevelState.goblins);
    }

    /// <summary>
    /// The level's warrior prefab standing at a post where it is put, as the tavern's warriors
    /// stand at theirs.
    /// </summary>
    private static HumanWarrior Warrior(Vector2 aAt)
    {
        HumanWarrior warrior = Object.Instantiate(Scenes.warriorPrefab, aAt, Quaternion.identity).GetComponent<HumanWarrior>();
        warrior.setDestinyPoint(warrior.transform);
        return warrior;
    }

    [Fact]
    public void AGoblinWalksItsPathAndHitsAWarriorInRangeEveryCooldownUntilItDies()
    {
        LevelState levelState = TestEngine.Playing("Level01");
        Goblin shielder = Summon(levelState, Scenes.shielderPrefab, 1)[0].GetComponent<Goblin>();
        HumanWarrior warrior = Warrior(new Vector2(-550f, 50f));
        float hp = warrior.hp;

        TestEngine.Seconds(2f);
        Assert.Equal(1, shielder.wayPointIndex);
        Assert.True(shielder.transform.position.x > Scenes.pathPoints[0].x);

        // Frames run one at a time, up to 200, until the shielder's first hit lands, so the
        // cooldown checks below start from that hit.
        for (int i = 0; i < 200 && warrior.hp == hp; i++)
        {
            Host.Frame(TestEngine.frameTime);
        }
        Assert.Same(warrior.transform, shielder.enemyAttacking);
        // The shielder deals 6 per hit on a 1-second cooldown. At 0.9 after the first hit only one
        // hit has landed, and at 1.1 a second one has.
        Assert.Equal(hp - 6f, warrior.hp);
        TestEngine.Seconds(0.9f);
        Assert.Equal(hp - 6f, warrior.hp);
        TestEngine.Seconds(0.2f);
        Assert.Equal(hp - 12f, warrior.hp);

        for (int i = 0; i < 400 && warrior.tag != "Die"; i++)
        {
            Host.Frame(TestEngine.frameTime);
        }
        // The total counts the full 6 for every hit, including the last one that overshoots. For
        // example, a warrior with 64 hp takes ceil(64/6) = 11 hits, so 66 is counted.
        Assert.Equal(6f * (float)System.Math.Ceiling(hp / 6f), TestEngine.Events().TotalDamageShielders);
        float x = shielder.transform.position.x;
        TestEngine.Seconds(1f);
        Assert.Null(shielder.enemyAttacking);
        // A second after the warrior dies, the shielder has dropped it as a target and walked on
        // more than 30.
        Assert.True(shielder.transform.position.x > x + 30f);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void ArrowAndMeleeHitsAreCutByTheirDefenceAndByPenetration()
    {
        LevelState levelState = TestEngine.Playing("Level01");
        Goblin shielder = Summon(levelState, Scenes.shielderPrefab, 1)[0].GetComponent<Goblin>();
        shielder.defenceVsMele = 20f;

        // The shielder starts at 90 hp, and its melee defence is set to 20. A type 0 hit of 10
        // leaves 85, so that type is halved by 50 arrow defence. A type 1 hit of 10 loses 8,
        // through the 20 melee defence.
        shielder.Hit(10f, 0);
        Assert.Equal(85f, shielder.hp);
        shielder.Hit(10f, 1);
        Assert.Equal(77f, shielder.hp);
        // Penetration 100 ignores defence, so the full 10 is lost (77 → 67). Penetration 50 halves
        // the 50 arrow defence to 25, so 7.5 is lost (67 → 59.5).
        shielder.HitPenetration(10f, 100f);
        Assert.Equal(67f, shielder.hp);
        shielder.HitPenetration(10f, 50f);
        Assert.Equal(59.5f, shielder.hp);
        // A buff of 30 raises the arrow defence to 80, so a type 0 hit of 10 costs only 2 (59.5 →
        // 57.5).
        shielder.AddDefenceBuff(30);
        shielder.Hit(10f, 0);
        Assert.Equal(57.5f, shielder.hp);
    }

    [Fact]
    public void AGoblinAtZeroHpIsTaggedDieCountedOnceAndDestroyed()
    {
        LevelState levelState = TestEngine.Playing("Level01");
        GameObject shielder = Summon(levelState, Scenes.shielderPrefab, 1)[0];
        Host.Frame(TestEngine.frameTime);

        // Two lethal hits in a row must tag the object "Die" and count one death. The object is
        // destroyed on the next frame, and it leaves levelState.goblins by the frame after that.
        shielder.GetComponent<Goblin>().Hit(200f, 1);
        shielder.GetComponent<Goblin>().Hit(200f, 1);
        Assert.Equal("Die", shielder.tag);
        Assert.Equal(1, TestEngine.Events().ShieldersDie);

        Host.Frame(TestEngine.frameTime);
        Assert.True(shielder == null);
        Host.Frame(TestEngine.frameTime);
        Assert.Empty(levelState.goblins);
        Assert.Equal(1, TestEngine.Events().ShieldersDie);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void AGoblinKilledWhileABarricadeHoldsItStaysDead()
    {
        TestEngine.Playing("Level06");
        Barricade barricade = GameObject.Find("barricade").GetComponent<Barricade>();
        // The cooper is set 50 before the barricade. It is killed only after the barricade has
        // lost hp, so it dies while held there.
        Goblin cooper = TestEngine.OnRoad(Scenes.cooperPrefab, barricade.transform.position.x - 50f);
        Assert.True(TestEngine.Until(() => barricade.hp < 120f, 4f));

        cooper.Hit(1000f, 1);
        Host.Frames(2, TestEngine.frameTime);

        Assert.True(cooper == null);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void GoblinsWalkingToTheSameWaypointKeepTheirDistance()
    {
        LevelState levelState = TestEngine.Playing("Level01");
        List<GameObject> shielders = Summon(levelState, Scenes.shielderPrefab, 2);
        // The second shielder is put 4 above the spawn point. After 1 second both are still
        // heading to waypoint 0 and are more than 8 apart.
        shielders[1].transform.position = new Vector3(Scenes.spawnPoint.x, Scenes.spawnPoint.y + 4f, 0f);

        TestEngine.Seconds(1f);
        Assert.Equal(0, shielders[0].GetComponent<Goblin>().wayPointIndex);
        Assert.True(Vector3.Distance(shielders[0].transform.position, shielders[1].transform.position) > 8f);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void AHarassersRangeSeesAWarriorByItsStopGoblinMove()
    {
        LevelState levelState = TestEngine.Playing("Level01");
        Goblin harasser = Summon(levelState, Scenes.harasserPrefab, 1)[0].GetComponent<Goblin>();
        // The warrior at (-700, 150) must appear in the harasser's nearEnemies within 3 frames and
        // become its target.
        HumanWarrior warrior = Warrior(new Vector2(-700f, 150f));

        Host.Frames(3, TestEngine.frameTime);
        Assert.Contains(warrior.gameObject, harasser.GetComponent<EnemyManager>().nearEnemies);
        Assert.Same(warrior.transform, harasser.enemyAttacking);
    }

    [Fact]
    public void APausedLevelHoldsTheGoblinAndStopsItsAnimator()
    {
        LevelState levelState = TestEngine.Playing("Level01");
        Goblin shielder = Summon(levelState, Scenes.shielderPrefab, 1)[0].GetComponent<Goblin>();
        TestEngine.Seconds(0.5f);
        // Escape pauses the level. The position is taken one frame later, and a second of play
        // must then leave the goblin in place with its Animator off.
        Host.PressKey(KeyCode.Escape);
        Host.Frame(TestEngine.frameTime);
        Vector3 at = shielder.transform.position;

        TestEngine.Seconds(1f);
        Assert.Equal(at, shielder.transform.position);
        Assert.False(shielder.GetComponent<Animator>().enabled);
    }

    [Fact]
    public void ACheaterHousbandWalksItsPathWithHisWifeBehind()
    {
        LevelState levelState = TestEngine.Playing("Level01");
        CheaterHousband cheater = Summon(levelState, Scenes.cheaterPrefab, 1)[0].GetComponent<CheaterHousband>();

        // After 3 seconds the husband heads to waypoint 1 and is over 30 past pathPoints[0]. The
        // wife must also be over 30 past the spawn point.
        TestEngine.Seconds(3f);
        Assert.Equal(1, cheater.wayPointIndex);
        Assert.True(cheater.transform.position.x > Scenes.pathPoints[0].x + 30f);
        Assert.True(cheater.wife.transform.position.x > Scenes.spawnPoint.x + 30f);
        Assert.Empty(Host.errors);
    }
}
