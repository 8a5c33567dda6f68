/*
 * Build site that raises one tower. In state 0 it spawns once the castle gate's hp percentage
 * falls to hpPorcentToSpawnTower. In state 1 it counts timeToSpawn down while the level timer
 * runs, then moves to state 2. State 2 spawns at once. progressBar shows the gate progress in
 * state 0 and the countdown otherwise. SetLevelTower stores the level and attack paths for the
 * spawned tower and lengthens the build time per level.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowerSpawn : MonoBehaviour
{
    public float timeToSpawn;
    public GameObject objectToSpawn;
    public Transform positionSpawn;
    public int cantObjects;
    public float hpPorcentToSpawnTower;
    /// <summary>
    /// Values for currentState; the starting stage is whatever currentState holds when Update first
    /// runs.
    /// </summary>
    int firstSpawnState = 0;
    int runTimeToSpawnState = 1;
    int SpawnAndDestroyState = 2;
    public int currentState;
    float timer;
    public GameObject progressBar;
    int towerLevel = 1;
    public GameObject hammer;
    GameObject objectInst;
    LevelState levelState;

    public float cdAmount;

    public GameObject[] pathAttack;

    Animator anim;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        timer = timeToSpawn;
    }

    // Update is called once per frame
    void Update()
    {
        // After a win, the hammer and bar are hidden even while paused.
        if (levelState.GetWinConditionState())
        {
            if (hammer.activeInHierarchy)
            {
                hammer.SetActive(false);
            }
            if (progressBar.activeInHierarchy)
            {
                progressBar.SetActive(false);
            }
        }
        if (levelState != null && !levelState.gamePaused)
        {
            if (anim != null && !anim.enabled && !levelState.GetWinConditionState())
            {
                anim.enabled = true;
            }
            if (progressBar != null)
            {
                if (currentState == firstSpawnState)
                {
                    // Gate hp from 100% down to the threshold fills the bar from 0 to 1: with
                    // threshold 60 and the gate at 80%, the fill is (80 - 60) * -1 / 40 + 1 = 0.5.
                    progressBar.GetComponent<Image>().fillAmount = Mapeo(levelState.castleDoor.GetComponent<CastleGate>().GetPorcentHp(), hpPorcentToSpawnTower, 100, 1, 0);
                }
                else if (timer != timeToSpawn)
                {
                    progressBar.GetComponent<Image>().fillAmount = Mapeo(timer, 0, timeToSpawn, 1, 0);
                }
                else
                {
                    progressBar.GetComponent<Image>().fillAmount = 0;
                }
            }
            if (currentState == firstSpawnState)
            {
                // State 0 spawns directly, without the countdown.
                if (levelState.castleDoor.GetComponent<CastleGate>().GetPorcentHp() <= hpPorcentToSpawnTower)
                {
                    SpawnAndDestroyObject();
                }
            }
            else if (currentState == SpawnAndDestroyState)
            {
                SpawnAndDestroyObject();
            }
            else if (currentState == runTimeToSpawnState && !levelState.GetWinConditionState())
            {
                TowerBuildingDelay();
            }
        }
        else if (anim != null && anim.enabled)
        {
            anim.enabled = false;
        }
    }

    private float Mapeo(float value, float inMin, float inMax, float outMin, float outMax)
    {
        return (value - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
    }

    void TowerBuildingDelay()
    {
        // The countdown stands still while the level timer is at zero.
        if (levelState.GetLevelTimer() > 0)
        {
            if (timer > 0)
            {
                timer -= Time.deltaTime;
            }
            else
            {
                currentState = SpawnAndDestroyState;
            }
        }
    }

    public void SetLevelTower(int aLevel, GameObject[] aPathAttack)
    {
        pathAttack = aPathAttack;
        towerLevel = aLevel;
        if (aLevel > 1)
        {
            // Each level above 1 adds cdAmount seconds: timeToSpawn 10, cdAmount 5 and level 3
            // give 20.
            timeToSpawn += (cdAmount * (aLevel -1));
            timer = timeToSpawn;
        }
    }

    /// <summary>
    /// Stats are applied only to the four prefab names checked here. The site destroys itself
    /// afterwards, so it spawns at most one tower.
    /// </summary>
    public void SpawnAndDestroyObject()
    {
        // The guard keeps a second tower from appearing if this runs again before Destroy takes
        // effect.
        if (objectInst == null)
        {
            objectInst = Instantiate(objectToSpawn, positionSpawn.position, Quaternion.identity);
        }
        if (objectToSpawn.name == "WatchTower")
        {
            objectInst.GetComponent<FirstEnemy>().SetStats(towerLevel, pathAttack);
        }
        else if (objectToSpawn.name == "SquareTower")
        {
            objectInst.GetComponent<SquareTower>().SetStats(towerLevel);
        }
        else if (objectToSpawn.name == "CircleTower")
        {
            objectInst.GetComponent<CircleTower>().SetStats(towerLevel);
        }
        if (objectToSpawn.name == "MagicTower")
        {
            objectInst.GetComponent<MagicTower>().SetStats(towerLevel, pathAttack);
        }
        Destroy(gameObject);
    }
}
