using UnityEngine;

/// <summary>
/// Goblin spawn point, tagged "Respawn". A click on it opens the goblin menu (LevelState's
/// SquareHUD) while the cooldown is over; SpawnGoblins puts the chosen goblins on its paths and
/// starts the cooldown, which GetTimer and GetCooldownSpawn expose to ProgresBarSpawn.
/// </summary>
public class SpawnObjects : MonoBehaviour
{
    public GameObject[] pathes;
    public int positionSpawn;
    public float cooldownSpawn;

    float timer = 0;
    bool cooldownActive;

    LevelState levelState;
    EventManager eventManager;

    void Start()
    {
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        eventManager = GameObject.Find("EventManager").GetComponent<EventManager>();
    }

    void Update()
    {
        // The timer climbs from 0 to cooldownSpawn while unpaused and goes back to 0, which reads
        // as available again.
        if (levelState != null && !levelState.gamePaused && cooldownActive)
        {
            timer += Time.deltaTime;
            if (timer >= cooldownSpawn)
            {
                timer = 0;
                cooldownActive = false;
            }
        }
    }

    void OnMouseDown()
    {
        if (timer == 0 && !levelState.gamePaused && !levelState.GetWinConditionState() && !levelState.GetLooseConditionState())
        {
            GameObject squareHUD = Instantiate(levelState.SquareHUD, transform.position, Quaternion.identity);
            squareHUD.GetComponent<SquareHUD>().SetSpawnInChildrens(gameObject);
        }
    }

    /// <summary>
    /// With enough beer, pays aCost once and puts aCant goblins around the point, each on a random
    /// path, in the level's and the DistanceManager's lists and in the counter of its kind. With
    /// too little beer nothing happens.
    /// </summary>
    public void SpawnGoblins(GameObject aGoblin, int aCant, float aCost)
    {
        if (LevelState.levelBeer >= aCost)
        {
            LevelState.levelBeer -= aCost;
            for (int i = 0; i < aCant; i++)
            {
                GameObject goblin = Instantiate(aGoblin, SpawnPosition(), Quaternion.identity);
                // Offsets to the right (3, 5, 8) flip the sprite, as SpawnGrumnik does.
                goblin.GetComponent<SpriteRenderer>().flipX = goblin.transform.position.x > transform.position.x;
                goblin.GetComponent<Goblin>().SetPathObject(pathes[Random.Range(0, pathes.Length)]);
                levelState.goblins.Add(goblin);
                GameObject.Find("DistanceManager").GetComponent<KeepDistance>().listPlayers.Add(goblin);
                CountInvocado(goblin);
            }
            timer = 0;
            cooldownActive = true;
        }
    }

    /// <summary>
    /// positionSpawn places the goblin as SpawnGrumnik does: 1 to 3 above the point, 4 and 5 level
    /// with it (up to 99 up or down), 6 to 8 below; 1, 4 and 6 to the left, 3, 5 and 8 to the
    /// right, 150 to 299 away. Any other value puts it on the point.
    /// </summary>
    Vector2 SpawnPosition()
    {
        float x = 0;
        float y = 0;
        if (positionSpawn == 1 || positionSpawn == 4 || positionSpawn == 6)
        {
            x = -Random.Range(150, 300);
        }
        else if (positionSpawn == 3 || positionSpawn == 5 || positionSpawn == 8)
        {
            x = Random.Range(150, 300);
        }
        if (positionSpawn >= 1 && positionSpawn <= 3)
        {
            y = Random.Range(150, 300);
        }
        else if (positionSpawn == 4 || positionSpawn == 5)
        {
            y = Random.Range(-99, 100);
        }
        else if (positionSpawn >= 6 && positionSpawn <= 8)
        {
            y = -Random.Range(150, 300);
        }
        return new Vector2(transform.position.x + x, transform.position.y + y);
    }

    /// <summary>
    /// The kind is told by the component that only that goblin's prefab carries.
    /// </summary>
    void CountInvocado(GameObject aGoblin)
    {
        if (aGoblin.GetComponent<HabilityLooter>())
        {
            eventManager.LootersInvocados++;
        }
        else if (aGoblin.GetComponent<HabilityShielder>())
        {
            eventManager.ShieldersInvocados++;
        }
        else if (aGoblin.GetComponentInChildren<HabilityChief>())
        {
            eventManager.ChiefsInvocados++;
        }
        else if (aGoblin.GetComponent<CheaterHousband>())
        {
            eventManager.CheatersInvocados++;
        }
        else if (aGoblin.GetComponent<Cooper>())
        {
            eventManager.CoopersInvocados++;
        }
        else if (aGoblin.GetComponent<Harasser>())
        {
            eventManager.HarasserInvocados++;
        }
        else if (aGoblin.GetComponent<Vulture>())
        {
            eventManager.VulturesInvocados++;
        }
        else if (aGoblin.GetComponent<OnlyRider>())
        {
            eventManager.RidersInvocados++;
        }
    }

    public float GetTimer()
    {
        return timer;
    }

    public float GetCooldownSpawn()
    {
        return cooldownSpawn;
    }
}
