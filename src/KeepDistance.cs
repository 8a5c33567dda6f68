using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Distance between warriors without having to go accumulated when one stops in one place the order is that it is not an idle accumulated on top of the others but that leaves a space between them so that they do not accumulate and therefore also when the enemy approaches they are more
/// </summary>
public class KeepDistance : MonoBehaviour
{
	//serialize fields
	public float distance;
	public float transitionSpeed;
    public List<GameObject> listPlayers;
    public List<GameObject> listEnemies;

	void Start ()
    {

    }

    void Update ()
    {
		UpdateList();
        Control();
    }

	/// <summary>
	/// Update the lists removing the objects that no longer exist
	/// </summary>
	void UpdateList()
    {
		//In the first list the objects that are no longer in the scene are removed
		if (listPlayers.Count > 0)
        {
            for (int i = listPlayers.Count - 1; i >= 0; i--)
            {
                if (listPlayers[i] == null)
                {
                    // Walking back from the end, a removal shifts no entry still to be checked.
                    listPlayers.Remove(listPlayers[i]);
                }
            }
        }

        //also in the enemy list
        //AS the same as the goblins list.
        if (listEnemies.Count > 0)
        {
            for (int i = listEnemies.Count - 1; i >= 0; i--)
            {
                if (listEnemies[i] == null)
                {
                    listEnemies.Remove(listEnemies[i]);
                }
            }
        }
    }

	/// <summary>
	/// Keeps the goblins and the enemies separated so that they do not gather in the map.
	/// </summary>
    void Control()
    {
		//every pair of players closer than the distance, visible and in the same state
		//is moved apart so that they do not accumulate.
		for (int i = 0; i < listPlayers.Count; i++)
        {
            // Each pair is visited once, and only element i moves, so j is pushed by nothing when
            // it comes later in the list.
            for (int j = i + 1; j < listPlayers.Count; j++)
            {
                if (listPlayers[j] != null && listPlayers[i] != null)
                {
                    float d = Vector3.Distance(listPlayers[j].transform.position, listPlayers[i].transform.position);
                    // Every entry must have Goblin and SpriteRenderer components or this throws.
                    if (distance > d && listPlayers[i].GetComponent<Goblin>().currentState ==
                        listPlayers[j].GetComponent<Goblin>().currentState &&
                        listPlayers[i].GetComponent<Goblin>().animationState ==
                        listPlayers[j].GetComponent<Goblin>().animationState &&
                        listPlayers[i].GetComponent<SpriteRenderer>().enabled &&
                        listPlayers[j].GetComponent<SpriteRenderer>().enabled)
                    {
                        Vector3 direction = listPlayers[j].transform.position - listPlayers[i].transform.position;
                        direction = direction.normalized;
                        direction *= d - distance;
                        listPlayers[i].transform.position = Vector3.Lerp(listPlayers[i].transform.position,
                            listPlayers[i].transform.position + direction, Time.deltaTime * transitionSpeed);
                    }
                }
            }
        }

        //The same for the enemy characters in the same state.
		for (int i = 0; i < listEnemies.Count; i++)
        {
            for (int j = i + 1; j < listEnemies.Count; j++)
            {
                if (listEnemies[j] != null && listEnemies[i] != null)
                {
                    float d = Vector3.Distance(listEnemies[j].transform.position, listEnemies[i].transform.position);
                    // Unlike the goblin pass, enemies do not compare animation state or
                    // visibility.
                    if (d < distance && listEnemies[i].GetComponent<HumanWarrior>().currentState ==
                        listEnemies[j].GetComponent<HumanWarrior>().currentState)
                    {
                        Vector3 direction = listEnemies[j].transform.position - listEnemies[i].transform.position;
                        direction = direction.normalized;
                        direction *= d - distance;
                        listEnemies[i].transform.position = Vector3.Lerp(listEnemies[i].transform.position,
                            listEnemies[i].transform.position + direction, Time.deltaTime * transitionSpeed);
                    }
                }
            }
        }
	}
}
