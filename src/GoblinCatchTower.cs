/*
 * A goblin structure that periodically roots the humans in its range by attaching a root plant to
 * each one. A human joins the list when its StopGoblinMove child collider enters the trigger and
 * leaves when it exits. Destroyed or Die-tagged entries are pruned each unpaused frame. Every
 * timeToRoot seconds, reset from the value captured at Start, each listed human that has no
 * RootPlant gets a new one parented to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoblinCatchTower: GoblinStructure
{
    public List<GameObject> humanList;
    private float initTimeToRoot;
    public float timeToRoot;
    public GameObject rootPlant;
    private LevelState levelState;
    private GameObject rootPlantInstance;

    // Start is called before the first frame update
    void Start()
    {
        initTimeToRoot = timeToRoot;
        hpMax = hp;
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        humanList = new List<GameObject>();
    }

    // Update is called once per frame
    void Update()
    {
        if(levelState != null && !levelState.gamePaused)
        {
            UpdateHumanList();
            if (timeToRoot > 0)
            {
               timeToRoot -= Time.deltaTime;
            }
            else
            {
                if (humanList.Count >= 0)
                {
                    for (int i = 0; i < humanList.Count; i++)
                    {
                        // GetComponentInChildren also checks the human itself, and the new plant
                        // becomes its child. So a human gets another plant only after its current
                        // one is gone.
                        if(!humanList[i].GetComponentInChildren<RootPlant>())
                        {
                            rootPlantInstance = Instantiate(rootPlant, new Vector2(humanList[i].transform.position.x, humanList[i].transform.position.y), Quaternion.identity);
                            rootPlantInstance.transform.SetParent(humanList[i].transform);
                        }
                      }
                }
                // Restoring the captured start value restarts the cycle even when nobody was in
                // range.
                timeToRoot = initTimeToRoot;
            }
        }
    }
    public void UpdateHumanList()
    {
        for(int i=0; i<humanList.Count; i++)
        {
            if(humanList[i] == null || humanList[i].tag == "Die")
            {
                humanList.Remove(humanList[i]);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.name == "StopGoblinMove")
        {
            // The stored object is the collider's parent, and that parent is what gets rooted.
            // Exit removes the same parent.
            humanList.Add(collision.transform.parent.gameObject);
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.name == "StopGoblinMove")
        {
            humanList.Remove(collision.transform.parent.gameObject);
        }
    }
}
