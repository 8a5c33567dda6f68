/*
 * Runs a barrel's delayed blast. Trigger callbacks keep a list of enemies whose StopGoblinMove box
 * overlaps the barrel. Once SetExploding arms it, Update counts unpaused time, and when the delay
 * is reached it hits each listed enemy once with damage and starts the Explotion animation. While
 * the level is paused the Animator is disabled, and it is re-enabled on the first unpaused frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class BarrelCooper : MonoBehaviour
{
    LevelState levelState;

    public float damage = 20f;
    public float attackTimer;

    bool exploding;
    /// <summary>
    /// Seconds of unpaused time before the blast. The parameterless SetExploding keeps the value
    /// set before, which is zero if none was set.
    /// </summary>
    float timeToExploding;

    public List<GameObject> nearEnemies;

    Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        anim = GetComponent<Animator>();
        nearEnemies = new List<GameObject>();
    }

    // Update is called once per frame
    void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            if (GetComponent<Animator>() != null && !GetComponent<Animator>().enabled)
            {
                GetComponent<Animator>().enabled = true;
            }

            // Destroyed enemies compare equal to null in Unity, so pruning here drops their
            // entries.
            UpdateNearEnemies();

            if (exploding)
            {
                attackTimer += Time.deltaTime;

                // attackTimer is not reset when the barrel is armed. For example, armed with 2
                // while the timer is at 0, the blast fires on the first frame where the summed
                // deltaTime reaches 2.
                if(attackTimer >= timeToExploding)
                {
                    for (int i = nearEnemies.Count - 1; i >= 0; i--)
                    {
                        if(nearEnemies[i] != null)
                        {
                            nearEnemies[i].GetComponent<Enemy>().Hit(damage);
                        }
                    } 

                    anim.SetBool("Explotion", true);

                    // Clearing the flag limits the blast to once per arming.
                    exploding = false;
                }
            }
        }
        else if (GetComponent<Animator>() != null && GetComponent<Animator>().enabled)
        {
            GetComponent<Animator>().enabled = false;
        }
    }

    void UpdateNearEnemies()
    {
        for (int i = nearEnemies.Count - 1; i >= 0; i--)
        {
            if (nearEnemies[i] == null)
            {
                nearEnemies.Remove(nearEnemies[i]);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.name == "StopGoblinMove" && collision is BoxCollider2D && collision.transform.parent.GetComponent<Enemy>())
        {
            // The parent of the named box collider is stored, so the exit handler removes the same
            // object. A tavern's door box belongs to no enemy and is left out.
            nearEnemies.Add(collision.transform.parent.gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.name == "StopGoblinMove" && collision is BoxCollider2D)
        {
            nearEnemies.Remove(collision.transform.parent.gameObject);
        }
    }

    /// <summary>
    /// Cooper passes 2 when it dies and 0 when its ability starts. A delay of 0 fires on the
    /// barrel's next unpaused Update.
    /// </summary>
    internal void SetExploding(int aTimeToExploding)
    {
        timeToExploding = aTimeToExploding;
        exploding = true;
    }

    internal void SetExploding()
    {
        exploding = true;
    }

    public void DestroyObject()
    {
        Destroy(gameObject);
    }
}
