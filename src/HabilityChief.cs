/*
 * Runs a chief goblin's rally ability. Goblins tagged Player inside its trigger are tracked. While
 * the ability is active, each unpaused frame passes the chief's own target, read from the Goblin
 * in its parents, to those goblins. attackTimer counts up while active; once it reaches
 * durationAttack, a stop order is sent once and the ability ends. The timer then counts back down
 * to zero, and StartHability only succeeds at zero, so the cooldown lasts as long as the attack
 * did.
 */
using System.Collections.Generic;
using UnityEngine;

public class HabilityChief : MonoBehaviour
{
    public int cantGoblinsCerca;

    public List<GameObject> nearGoblins = new List<GameObject>();
    LevelState levelState;

    public float durationAttack;
    public float attackTimer;
    public float attackOrderCoolDown;
    public bool canSendOrder = true;

    public bool chiefAttacking;
    public bool orderStopAttackSended;

    // Start is called before the first frame update
    void Start()
    {
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
    }

    // Update is called once per frame
    void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            // Counted before pruning, so the count can include goblins destroyed since the last
            // frame.
            cantGoblinsCerca = nearGoblins.Count;
            UpdateNearGoblinsList();

            if (chiefAttacking)
            {
                attackTimer += Time.deltaTime;
            }
            else if (attackTimer > 0)
            {
                attackTimer -= Time.deltaTime;
                // Blocks orders while cooling down. canSendOrder turns true again below, on the
                // frame the timer reaches zero.
                canSendOrder = false;

                // Clamping lets StartHability's attackTimer <= 0 test pass. For example, a
                // durationAttack of 3 keeps the ability locked for about 3 seconds after it ends.
                if (attackTimer < 0)
                {
                    attackTimer = 0;
                }
            }
            

            if (chiefAttacking && canSendOrder)
            {
                AttackNearEnemy();
            }
            else if(attackTimer <= 0f)
            {
                canSendOrder = true;
            }
        }
    }

    void UpdateNearGoblinsList()
    {
        if(nearGoblins != null)
        {
            for (int i = nearGoblins.Count - 1; i >= 0; i--)
            {
                if (nearGoblins[i] == null)
                {
                    nearGoblins.Remove(nearGoblins[i]);
                }
            }
        }
    }

    public void AttackNearEnemy()
    {
        if(attackTimer >= durationAttack)
        {
            StopAttackNearEnemy();
            return;
        }

        // If the chief has no target, this frame sends nothing, but the duration keeps running.
        if(GetComponentInParent<Goblin>().nearEnemy != null)
        {
            // Re-arms the stop order so the next expiry sends it again.
            orderStopAttackSended = false;
            foreach (GameObject goblin in nearGoblins)
            {
                if (goblin != null)
                {
                    goblin.GetComponent<Goblin>().SetNearEnemy(GetComponentInParent<Goblin>().nearEnemy);

                    // Only goblins with moveToEnemy set are sent toward the target; the others
                    // just store it.
                    if (goblin.GetComponent<Goblin>().moveToEnemy)
                    {
                        goblin.GetComponent<Goblin>().SetMoveTargetState();
                    }
                }
            }
        }
    }

    public void StopAttackNearEnemy()
    {
        if (!orderStopAttackSended)
        {
            foreach (GameObject goblin in nearGoblins)
            {
                // Goblins whose target is of type 1 keep attacking it after the order.
                if (goblin != null && goblin.GetComponent<Goblin>().nearEnemy != null && goblin.GetComponent<Goblin>().nearEnemy.GetComponent<Enemy>().typeEnemy != 1)
                {
                    goblin.GetComponent<Goblin>().SetStopAttackState();
                }
            }

            orderStopAttackSended = true;
        }
        // Ends the ability even when the order was already sent.
        chiefAttacking = false;
    }

    public void StartHability()
    {
        if(attackTimer <= 0f)
        {
            chiefAttacking = true;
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
        if (collision.tag == "Player")
        {
            nearGoblins.Remove(collision.gameObject);
            // A goblin leaving the chief's range is stopped at once, whether or not the ability is
            // active.
            collision.GetComponent<Goblin>().StopAttack();
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        
    }
}
