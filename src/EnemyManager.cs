/*
 * Chooses a target for the Goblin on the same object from the enemies inside its trigger. Trigger
 * callbacks add and remove objects tagged Enemy. Each unpaused frame, UpdateNearEnemy picks a
 * target before UpdateEnemiesList prunes destroyed entries, so a list holding only destroyed
 * enemies still counts as non-empty for that frame. The choice depends on the goblin's attack
 * type, and the chosen enemy is marked with goblinAttackingMe, which type 1 goblins check before
 * choosing.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    public List<GameObject> nearEnemies;
    LevelState levelState;
    Goblin goblinComponent;

    void Start()
    {
        goblinComponent = GetComponent<Goblin>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
    }

    // Update is called once per frame
    void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            UpdateNearEnemy();
            UpdateEnemiesList();
        }
    }

    void UpdateNearEnemy()
    {
        if(nearEnemies.Count != 0)
        {
            // A goblin already in its attack-target state with a target keeps that target.
            // Otherwise the first suitable entry in list order wins.
            if (goblinComponent.GetNearEnemy() == null || (goblinComponent.GetcurrentState() != goblinComponent.GetAttackTargetState()))
            {
                for (int i = 0; i < nearEnemies.Count; i++)
                {
                    if (nearEnemies[i] != null && nearEnemies[i].tag != "Die")
                    {
                        // Type 1 takes only a type 1 enemy not yet marked, and also calls
                        // AttackTarget so the enemy turns on this goblin.
                        if (goblinComponent.GetTypeAttack() == 1)
                        {
                            if (nearEnemies[i].GetComponent<Enemy>().typeEnemy == 1 && !nearEnemies[i].GetComponent<Enemy>().goblinAttackingMe && !GetComponent<Goblin>().attacking)
                            {
                                nearEnemies[i].GetComponent<Enemy>().goblinAttackingMe = true;
                                nearEnemies[i].GetComponent<Enemy>().AttackTarget(transform);
                                goblinComponent.SetNearEnemy(nearEnemies[i].transform);
                                goblinComponent.SetMoveTargetState();
                                return;
                            }
                        }
                        else if (goblinComponent.typeAttack == 2)
                        {
                            // Type 2 may share an already marked type 1 enemy, and it does not
                            // make that enemy attack back.
                            if (nearEnemies[i].GetComponent<Enemy>().typeEnemy == 1 && !GetComponent<Goblin>().attacking)
                            {
                                nearEnemies[i].GetComponent<Enemy>().goblinAttackingMe = true;
                                goblinComponent.SetNearEnemy(nearEnemies[i].transform);
                                goblinComponent.SetMoveTargetState();
                                return;
                            }
                        }
                        else if (goblinComponent.typeAttack == 3)
                        {
                            // Type 3 accepts any live enemy, whatever its type.
                            if(goblinComponent.attacking == false)
                            {
                                nearEnemies[i].GetComponent<Enemy>().goblinAttackingMe = true;
                                goblinComponent.SetNearEnemy(nearEnemies[i].transform);
                                goblinComponent.SetMoveTargetState();
                                return;
                            }   
                        }
                    }
                }

                // Fallback: a Basic foe becomes nearEnemy without switching to the move
                // state.
                for (int i = 0; i < nearEnemies.Count; i++)
                {
                    if (nearEnemies[i] != null && nearEnemies[i].tag != "Die" && nearEnemies[i].GetComponent<Enemy>().typeEnemy == Enemy.TypeEnemy.Basic && !GetComponent<Goblin>().attacking)
                    {
                        goblinComponent.SetNearEnemy(nearEnemies[i].transform);
                        return;
                    }
                }
            }
        }
        else
        {
            // With nothing in range the target is cleared. A non-empty list where no entry
            // qualifies leaves the previous target in place.
            goblinComponent.SetNearEnemy(null);
        }
    }

    void UpdateEnemiesList()
    {
        if(nearEnemies != null)
        {
            for (int i = nearEnemies.Count - 1; i >= 0; i--)
            {
                if (nearEnemies[i] == null)
                {
                    nearEnemies.Remove(nearEnemies[i]);
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Objects that also carry a HumanArcher add no enemies here.
        if (collision.tag == "Enemy" && ((!GetComponent<HumanArcher>()) ))
        {
            nearEnemies.Add(collision.gameObject);
        }
    }



    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Enemy")
        {
            nearEnemies.Remove(collision.gameObject);

            // An enemy leaving range stops targeting this goblin, but its goblinAttackingMe mark
            // stays set.
            if(collision.GetComponent<Enemy>().target == transform)
            {
                collision.GetComponent<Enemy>().target = null;
            }

           
        }
    }
}
