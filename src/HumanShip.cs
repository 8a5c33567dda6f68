/*
 * Moves a ship along the children of a path object in order and, at the last child, spawns
 * cantObjects copies of a prefab near positionSpawn, gives each a random child of pathesWarriors
 * as its path and adds it to the level's enemy list. objectsInst then blocks another drop until
 * CDSpawn seconds pass, so a ship that stays at the last waypoint drops a batch every CDSpawn
 * seconds. SetPathObject must be called before the first Update, because pathObject is read every
 * frame.
 */
using UnityEngine;

public class HumanShip : MonoBehaviour
{
	GameObject pathObject;
	public float velocity;
	int index = 0;
	float angleMove;

	SpriteRenderer spriteRenderer;

    // Instance objects in the position spawn
    public GameObject positionSpawn;
    public GameObject objectToSpawn;
    public int cantObjects;
    bool objectsInst;
    public GameObject pathesWarriors;
    public float CDSpawn;
    float timer;

    // Stop game
    LevelState levelState;

    // Stop particles
    Animator anim;

    // Use this for initialization
    void Start()
    {
        anim = GetComponent<Animator>();

        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();

		spriteRenderer = GetComponent<SpriteRenderer> ();
	}

	// Update is called once per frame
	void Update ()
    {
        // While the game is paused the ship neither moves nor counts down nor lands warriors.
        if (levelState.gamePaused)
        {
            return;
        }

        // Cool down to spawn enemies
        if(objectsInst)
        {
            timer += Time.deltaTime;
            if(timer >= CDSpawn)
            {
                objectsInst = false;
                timer = 0f;
            }
        }

		Vector3 dir = pathObject.transform.GetChild (index).transform.position - transform.localPosition;
		float radioVelocity = velocity * Time.deltaTime;
		angleMove = Mathf.Atan2 (dir.y, dir.x) * Mathf.Rad2Deg;

		// If the waypoint is farther than this frame's step, the ship moves a full step. Otherwise
		// the waypoint counts as reached. For example, velocity 60 and deltaTime 0.02 give a
		// 1.2-unit step, so within 1.2 units the ship advances instead of moving.
		if (dir.magnitude > radioVelocity)
        {
			transform.Translate(dir.normalized * radioVelocity, Space.World);
		}
        else if(index + 1 <= pathObject.transform.childCount - 1 && !objectsInst)
        {
			// The index only advances while a later child exists. With 3 children it goes 0, 1, 2
			// and then stays at 2.
			index++;
		}
        else
        {
            if(!objectsInst)
            {
                if (!anim.GetBool("Stop"))
                    anim.SetBool("Stop", true);

                // The int overload of Random.Range excludes its maximum, so each spawn is offset 0
                // to 31 units on x and y, and its path index covers every child of pathesWarriors.
                for (int i = 0; i < cantObjects; i++)
                {
                    int path = Random.Range(0, pathesWarriors.transform.childCount);
                    GameObject instantitive = Instantiate(objectToSpawn, new Vector2(positionSpawn.transform.position.x + Random.Range(0, 32), positionSpawn.transform.position.y + Random.Range(0, 32)), Quaternion.identity);
                    
                    if (instantitive.GetComponent<HumanWarrior>())
                        instantitive.GetComponent<HumanWarrior>().SetPathObject(pathesWarriors.transform.GetChild(path).gameObject);
              
                    // Every spawned object goes into levelState.enemies, but only those carrying
                    // HumanWarrior are given a path.
                    levelState.enemies.Add(instantitive);
                }

                // Setting the flag starts the CDSpawn countdown at the top of Update. When it
                // expires the flag clears, and with the ship still at the end another batch
                // spawns.
                objectsInst = true;
            }
            

        }
	}

    public void SetPathObject(GameObject aPath)
    {
        pathObject = aPath;
    }

    public void SetPathInstanceObject(GameObject aPath)
    {
        pathesWarriors = aPath;
    }
}
