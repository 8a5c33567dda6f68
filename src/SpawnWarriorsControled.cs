/*
 * Spawns timed waves of enemies around this object while the level runs, and blinks an alert icon
 * shortly before each wave. Update advances a timer: the first wave comes at timeInit and later
 * ones every timeSpawnUnit. Each wave instantiates cantInitWarriors copies of objectToSpawn at
 * offsets chosen by positionSpawn, gives each a random path and adds it to LevelState.enemies.
 * After each wave the size grows by cantAmountWarriors, within maxWarriorsToSpawn, and a UI text
 * shows the count to come.
 */
using UnityEngine;

public class SpawnWarriorsControled : MonoBehaviour
{
    public GameObject objectToSpawn;
    /// <summary>
    /// Holds the UI Text that SetText writes the upcoming count into.
    /// </summary>
    public GameObject cantWarriorsToSpawn;
    GameObject warrior;
    public GameObject[] pathes;
    /// <summary>
    /// Values 1 to 8 choose one of the offset patterns in Spawn.
    /// </summary>
    public int positionSpawn;
    /// <summary>
    /// Set just before each Spawn call and cleared inside it; Spawn does nothing while it is false.
    /// </summary>
    private bool canDropUnits;
    private float timer;
    /// <summary>
    /// Seconds from level start to the first wave, then seconds between later waves.
    /// </summary>
    public float timeInit, timeSpawnUnit;
    /// <summary>
    /// Current wave size and its growth per wave, kept as floats; Spawn's loop and SetText treat
    /// them as whole numbers.
    /// </summary>
    public float cantInitWarriors, cantAmountWarriors;
    /// <summary>
    /// Upper limit for the wave size; 0 turns growth off entirely.
    /// </summary>
    public int maxWarriorsToSpawn;
    //HUD Alert
    public float delayIcon;
    public GameObject alertIcon;
    /// <summary>
    /// True while a Parpadeo toggle is queued, so only one Invoke is pending at a time.
    /// </summary>
    private bool parpadeo;
    //Condition
    LevelState levelState;
    bool firstIsntance;//If already spawned
    bool firstAlertActive;//If already alert that will spawn
    //Shipwreck instances
    public GameObject pathesShipInstances;
    //Cook text
    bool textSeted;
    /// <summary>
    /// When true, the spawner destroys itself after its first wave.
    /// </summary>
    public bool spawnAndDestroy;

    private void Start()
    {
        SetText();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        alertIcon.SetActive(false);
    }

    private void Update()
    {
        // Nothing advances while paused, before the level starts, or once the level is won or
        // lost.
        if (levelState != null && !levelState.gamePaused && levelState.StartLevel && !levelState.GetWinConditionState() && !levelState.GetLooseConditionState())
            if (!canDropUnits)
            {
                timer += Time.deltaTime;
                // Each branch queues an icon toggle 0.25 s later. Before the first wave, blinking
                // starts at timeInit - delayIcon; after it, at timeSpawnUnit - delayIcon. With
                // timeSpawnUnit 10 and delayIcon 3, the icon toggles every 0.25 s from 7 s to 10
                // s.
                if (timer >= timeInit - delayIcon && !firstAlertActive && !parpadeo)//FirstAlert
                {
                    SetText();
                    parpadeo = true;
                    Invoke("Parpadeo", 0.25f);
                }
                else
                if (timer >= timeSpawnUnit - delayIcon && !parpadeo)
                {
                    SetText();
                    parpadeo = true;
                    Invoke("Parpadeo", 0.25f);
                }
                else
                if (timer < timeSpawnUnit - delayIcon && alertIcon.activeInHierarchy && !parpadeo)
                {
                    parpadeo = true;
                    Invoke("Parpadeo", 0.25f);
                }

                // The first wave waits timeInit; firstIsntance then switches to the timeSpawnUnit
                // interval. The timer restarts at 0 after every wave.
                if (timer >= timeInit && !firstIsntance)//Firstspawn
                {
                    canDropUnits = true;
                    SetText();
                    Spawn();
                    timer = 0;
                    firstIsntance = true;
                    firstAlertActive = true;
                }
                else
                if (timer >= timeSpawnUnit)
                {
                    canDropUnits = true;
                    SetText();
                    Spawn();
                    timer = 0;
                    // Clearing textSeted lets SetText refresh a HumanShip count before the next
                    // wave.
                    textSeted = false;
                }
            }
    }

    /// <summary>
    /// Called through Invoke by name; it flips the icon and allows the next toggle to be queued.
    /// </summary>
    private void Parpadeo()
    {
        if (alertIcon.activeInHierarchy)
        {
            alertIcon.SetActive(false);
        }
        else
        {
            alertIcon.SetActive(true);
        }
        parpadeo = false;
    }

    /// <summary>
    /// For a prefab named "HumanShip", shows that ship's cantObjects, written once until textSeted
    /// is cleared. Any other prefab shows the current wave size truncated, so 3.7 shows 3.
    /// </summary>
    private void SetText()
    {
        if (objectToSpawn.name == "HumanShip")
        {
            if (!textSeted)
            {
                cantWarriorsToSpawn.GetComponent<UnityEngine.UI.Text>().text = objectToSpawn.GetComponent<HumanShip>().cantObjects.ToString();
                textSeted = true;
            }
        }

        else
        {
            cantWarriorsToSpawn.GetComponent<UnityEngine.UI.Text>().text = ((int)cantInitWarriors).ToString();
        }



    }

    private void Spawn()
    {
        if (canDropUnits)
        {
            // The float counter runs floor(cantInitWarriors) times when that value is positive, so
            // 2.5 spawns two warriors.
            for (float i = 1; i <= cantInitWarriors; i++)
            {
                // Random.Range with int arguments excludes its maximum, so any index of pathes can
                // be chosen.
                int randomPath = Random.Range(0, pathes.Length);
                // Patterns 1, 4 and 6 offset left, 3, 5 and 8 offset right, and 2 and 7 keep x.
                // Patterns 1–3 offset up, 6–8 down, and 4 and 5 by -99 to 99. Right-side spawns
                // flip the sprite.
                if (positionSpawn == 1)
                {
                    warrior = Instantiate(objectToSpawn, new Vector2(transform.position.x - RandomPositionX(), transform.position.y + RandomPositionY()), Quaternion.identity);
                    warrior.GetComponent<SpriteRenderer>().flipX = false;
                }
                if (positionSpawn == 2)
                {
                    warrior = Instantiate(objectToSpawn, new Vector2(transform.position.x, transform.position.y + RandomPositionY()), Quaternion.identity);
                    warrior.GetComponent<SpriteRenderer>().flipX = false;
                }
                if (positionSpawn == 3)
                {
                    warrior = Instantiate(objectToSpawn, new Vector2(transform.position.x + RandomPositionX(), transform.position.y + RandomPositionY()), Quaternion.identity);
                    warrior.GetComponent<SpriteRenderer>().flipX = true;
                }
                if (positionSpawn == 4)
                {
                    warrior = Instantiate(objectToSpawn, new Vector2(transform.position.x - RandomPositionX(), transform.position.y + RandomPositionAlternate()), Quaternion.identity);
                    warrior.GetComponent<SpriteRenderer>().flipX = false;
                }
                if (positionSpawn == 5)
                {
                    warrior = Instantiate(objectToSpawn, new Vector2(transform.position.x + RandomPositionX(), transform.position.y + RandomPositionAlternate()), Quaternion.identity);
                    warrior.GetComponent<SpriteRenderer>().flipX = true;
                }
                if (positionSpawn == 6)
                {
                    warrior = Instantiate(objectToSpawn, new Vector2(transform.position.x - RandomPositionX(), transform.position.y - RandomPositionY()), Quaternion.identity);
                    warrior.GetComponent<SpriteRenderer>().flipX = false;
                }
                if (positionSpawn == 7)
                {
                    warrior = Instantiate(objectToSpawn, new Vector2(transform.position.x, transform.position.y - RandomPositionY()), Quaternion.identity);
                    warrior.GetComponent<SpriteRenderer>().flipX = false;
                }
                if (positionSpawn == 8)
                {
                    warrior = Instantiate(objectToSpawn, new Vector2(transform.position.x + RandomPositionX(), transform.position.y - RandomPositionY()), Quaternion.identity);
                    warrior.GetComponent<SpriteRenderer>().flipX = true;
                }
                // Warriors receive only a path; ships also receive the shared pathesShipInstances
                // object.
                if (warrior.GetComponent<HumanWarrior>())
                {
                    warrior.GetComponent<HumanWarrior>().SetPathObject(pathes[randomPath]);
                }
                else
                if (warrior.GetComponent<HumanShip>())
                {
                    warrior.GetComponent<HumanShip>().SetPathObject(pathes[randomPath]);
                    warrior.GetComponent<HumanShip>().SetPathInstanceObject(pathesShipInstances);
                }

                levelState.enemies.Add(warrior);
            }



            canDropUnits = false;
            // Growth happens only if the new size stays within the limit. With size 3, step 2 and
            // limit 6, the size becomes 5 and then stays 5, since 7 > 6.
            if (cantInitWarriors + cantAmountWarriors <= maxWarriorsToSpawn && maxWarriorsToSpawn != 0)
                cantInitWarriors = cantInitWarriors + cantAmountWarriors;
            if (spawnAndDestroy)
                Destroy(gameObject);
        }
    }

    /// <summary>
    /// Seconds since the last wave, or since level start before the first wave.
    /// </summary>
    public float GetTimer()
    {
        return timer;
    }
    public float GetCooldownSpawn()
    {
        return timeSpawnUnit;
    }

    //Away from my wave
    int RandomPositionX()
    {
        // Int Random.Range gives 150 to 299 units away from the spawner.
        int random = Random.Range(150, 300);
        return random;
    }

    int RandomPositionY()
    {
        int random = Random.Range(150, 300);
        return random;
    }

    /// <summary>
    /// A magnitude of 0 to 99, negated when Random.Range(1, 3) returns 1, which is half the time.
    /// </summary>
    int RandomPositionAlternate()
    {
        int random = Random.Range(0, 100);
        if (Random.Range(1, 3) == 1)
        {
            random = -random;
        }
        return random;
    }

}
