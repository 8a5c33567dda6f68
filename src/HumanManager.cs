/*
 * Collects Player-tagged colliders that enter this unit's trigger and, each unpaused frame, passes
 * the first usable one to the Enemy component as its attack target. The trigger callbacks add and
 * remove entries, UpdateGoblinList drops destroyed or Die-tagged ones, and an empty list clears
 * the Enemy attacking flag and goblinAttackingMe. A HumanWarrior only takes a target while its
 * moveToEnemy is true, that is while still approaching.
 */
using System.Collections.Generic;
using UnityEngine;

public class HumanManager : MonoBehaviour
{
    public List<GameObject> nearGoblins;
    public bool goblinAttackingMe;

    private LevelState levelState;
    private Enemy enemyComponent;
    private HumanWarrior humanWarriorComponent;

    private void Start()
    {
        humanWarriorComponent = GetComponent<HumanWarrior>();
        enemyComponent = GetComponent<Enemy>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
    }

    private void Update()
    {
        if(levelState != null && !levelState.gamePaused)
        {
            UpdateNearGoblin();
            UpdateGoblinList();
        }   
    }

    /// <summary>
    /// Stops at the first entry that exists and is not tagged Die, so list order decides the
    /// target: the earliest of those to have entered range.
    /// </summary>
    private void UpdateNearGoblin()
    {
        if (nearGoblins.Count > 0)
        {
            for(int i =0; i<nearGoblins.Count; i++)
            {
                if (humanWarriorComponent)
                {
                    if (nearGoblins[i] != null && nearGoblins[i].transform.tag != "Die" && GetComponent<HumanWarrior>().moveToEnemy)
                    {
                        enemyComponent.AttackTarget(nearGoblins[i].transform);
                        return;
                    }
                }
                else
                {
                    if (nearGoblins[i] != null && nearGoblins[i].transform.tag != "Die")
                    {
                        enemyComponent.AttackTarget(nearGoblins[i].transform);
                        return;
                    }
                }
            }
        }
    }

    private void UpdateGoblinList()
    {
        if (nearGoblins.Count > 0)
        {
            for(int i=0; i<nearGoblins.Count;i++)
            {
                if(nearGoblins[i] == null || nearGoblins[i].tag == "Die")
                {
                    nearGoblins.Remove(nearGoblins[i]);
                }
            }
        }
        else
        {
            // Nothing in range: clear both attacking flags.
            GetComponent<Enemy>().attacking = false;
            goblinAttackingMe = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Player")
        {
            nearGoblins.Add(collision.gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.tag == "Player")
        {
            nearGoblins.Remove(collision.gameObject);
        }
    }
}
