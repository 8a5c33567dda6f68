/*
 * Spawns one unit at a time near this object. While unpaused and no spawned unit is alive, a timer
 * counts up to coolDownSpawnUnit. Spawn then places a copy at an offset chosen by positionSpawn,
 * gives it a random path from pathes and adds it to KeepDistance's listPlayers. The grumnik
 * reference blocks further spawns until that instance is destroyed, after which the timer counts
 * again from zero.
 */
using UnityEngine;

public class SpawnGrumnik : MonoBehaviour
{

    public GameObject objectToSpawn;

    /// <summary>
    /// Needs at least one entry, because an empty array gives index 0 from Random.Range(0, 0) and
    /// indexing it throws.
    /// </summary>
    public GameObject [] pathes;


    /// <summary>
    /// Chooses one of eight offset patterns. Values 1–3 spawn above (left, centre, right), 4–5 at
    /// level height within ±99 (left, right), and 6–8 below (left, centre, right).
    /// </summary>
    public int positionSpawn;
    
    /// <summary>
    /// Raised only for the duration of Spawn and lowered again at its end.
    /// </summary>
    public bool canDropUnits = false;

    public float coolDownSpawnUnit;
    float timer = 0;

    GameObject grumnik;

    private LevelState levelState;


    // Start is called before the first frame update
    void Start()
    {
        this.levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
    }


    // Update is called once per frame
    void Update()
    {

        if(this.levelState != null && !this.levelState.gamePaused) {
            // grumnik compares equal to null once the spawned unit is destroyed, which restarts
            // the countdown.
            if(canDropUnits == false && grumnik == null ) {
                timer += Time.deltaTime;

                // After a spawn the timer is reset to 0, but it only advances again once the new
                // unit is gone. GetTimer reports this progress.
                if(timer >= coolDownSpawnUnit) {
                    canDropUnits = true;
                    Spawn();
                    timer = 0;
                }
            }
        }
    }

    private void Spawn() {

        if(canDropUnits) {


            // The path is picked before the position so every pattern shares the same choice.
            int aux = Random.Range(0, pathes.Length);              
            if(positionSpawn == 1)
            {
                grumnik = Instantiate(objectToSpawn, new Vector2(transform.position.x - RandomPositionX(), transform.position.y + RandomPositionY()), Quaternion.identity);
                // Units placed to the right (patterns 3, 5 and 8) get flipX true, and all others
                // false.
                grumnik.GetComponent<SpriteRenderer>().flipX = false;
            }
            if(positionSpawn == 2)
            {
                grumnik = Instantiate(objectToSpawn, new Vector2(transform.position.x, transform.position.y + RandomPositionY()), Quaternion.identity);
                grumnik.GetComponent<SpriteRenderer>().flipX = false;
            }
            if(positionSpawn == 3)
            {     
                grumnik = Instantiate(objectToSpawn, new Vector2(transform.position.x + RandomPositionX(), transform.position.y + RandomPositionY()), Quaternion.identity);   
                grumnik.GetComponent<SpriteRenderer>().flipX = true;
            }
            if(positionSpawn == 4)
            {
                grumnik = Instantiate(objectToSpawn, new Vector2(transform.position.x - RandomPositionX(), transform.position.y + RandomPositionAlternate()), Quaternion.identity);
                grumnik.GetComponent<SpriteRenderer>().flipX = false;
            }
            if(positionSpawn == 5)
            {      
                grumnik = Instantiate(objectToSpawn, new Vector2(transform.position.x + RandomPositionX(), transform.position.y + RandomPositionAlternate()), Quaternion.identity);  
                grumnik.GetComponent<SpriteRenderer>().flipX = true;
            }
            if(positionSpawn == 6)
            {
                grumnik = Instantiate(objectToSpawn, new Vector2(transform.position.x - RandomPositionX(), transform.position.y - RandomPositionY()), Quaternion.identity);
                grumnik.GetComponent<SpriteRenderer>().flipX = false;
            }
            if(positionSpawn == 7)
            {
                grumnik = Instantiate(objectToSpawn, new Vector2(transform.position.x, transform.position.y - RandomPositionY()), Quaternion.identity);
                grumnik.GetComponent<SpriteRenderer>().flipX = false;
            }
            if(positionSpawn == 8)
            {      
                grumnik = Instantiate(objectToSpawn, new Vector2(transform.position.x + RandomPositionX(), transform.position.y - RandomPositionY()), Quaternion.identity);    
                grumnik.GetComponent<SpriteRenderer>().flipX = true;
            }

            grumnik.GetComponent<Goblin>().SetPathObject(pathes[aux]);

            // Find runs on every spawn, and the new unit is added to KeepDistance's listPlayers.
            GameObject.Find("DistanceManager").GetComponent<KeepDistance>().listPlayers.Add(grumnik);


            canDropUnits = false;
        }

    }

    public float GetTimer () {
        return this.timer;
    }

    public float GetCooldownSpawn() {
        return this.coolDownSpawnUnit;
    }

    int RandomPositionX(){
        // Integer Random.Range excludes its max, so this offset is 150 to 299.
        int aux = Random.Range(150,300);
        return aux;
    }
    int RandomPositionY(){
        int aux = Random.Range(150,300);
        return aux;
    }
    /// <summary>
    /// Produces a magnitude of 0 to 99 with a coin-flip sign, giving -99 to 99, since 0 negated
    /// stays 0.
    /// </summary>
    int RandomPositionAlternate(){//-100 a 100  
        int aux = Random.Range(0,100);

        if(Random.Range(0, 2) == 1) {
            aux = -aux;
        }


        return aux;
    }
}
