/*
 * Holds back goblins and human fighters on the paths in pathAttack until its hp runs out.
 * OnTriggerEnter2D lists goblins whose path matches and halts human warriors and archers by
 * zeroing their velocity and disabling their colliders. Each frame, Update prunes destroyed
 * entries and makes every listed goblin on a matching path target and attack the barricade. At
 * zero hp it restores the goblins' attack and the humans' velocity and colliders, then destroys
 * itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class Barricade : Enemy
{
    /// <summary>
    /// Goblins admitted by OnTriggerEnter2D; entries turn null once their object is destroyed and
    /// are pruned each frame.
    /// </summary>
    List<GameObject> listGoblins;
    public GameObject[] pathAttack;
    /// <summary>
    /// Every Enemy-tagged collider that entered the trigger, added with no duplicate check.
    /// </summary>
    List<GameObject> listHuman;

    private void Start()
    {
        animatorComponent = GetComponent<Animator>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        // Fills the Enemy fields animatorComponent, levelState and hpMax that Enemy.Start would
        // otherwise set.
        hpMax = hp;
        listGoblins = new List<GameObject>();
        listHuman = new List<GameObject>();
    }

    // Update is called once per frame
    private void Update()
    {
        // Pruning runs before the hp check, so the release loops below only reach objects that
        // still exist.
        UpdateListGoblins();
        UpdateListHumans();
        if (hp <= 0)
        {
            if (listGoblins.Count > 0)
            {
                for (int i = 0; i < listGoblins.Count; i++)
                {
                    if(listGoblins[i].GetComponent(typeof(Goblin)))
                    {
                        listGoblins[i].GetComponent<Goblin>().SetOriginalAttack();
                    }
                }
            }
            
            if (listHuman.Count > 0)
            {
                for (int i = 0; i < listHuman.Count; i++)
                {
                    if (listHuman[i].GetComponent<HumanWarrior>())
                    {
                        // Undoes the halt from OnTriggerEnter2D: the initial velocity comes back
                        // and both colliders disabled there are re-enabled.
                        listHuman[i].gameObject.GetComponent<HumanWarrior>().SetInitVelocity();
                        listHuman[i].GetComponent<CircleCollider2D>().enabled = true;
                        listHuman[i].GetComponentInChildren<BoxCollider2D>().enabled = true;
                    }
                    if (listHuman[i].GetComponent<HumanArcher>())
                    {
                        listHuman[i].gameObject.GetComponent<HumanArcher>().SetInitVelocity();
                        listHuman[i].GetComponent<CircleCollider2D>().enabled = true;
                        listHuman[i].GetComponentInChildren<BoxCollider2D>().enabled = true;
                    }
                }
            }
            // Destroy takes effect at the end of the frame, so the pause handling below still runs
            // this frame.
            Destroy(this.gameObject);

        }
        // A missing LevelState counts as paused, and the animator is switched off.
        if (levelState != null && !levelState.gamePaused)
        {
            if (animatorComponent != null && animatorComponent.enabled == false)
            {
                animatorComponent.enabled = true;
            }
        }
        else if (animatorComponent != null && animatorComponent.enabled == true)
        {
            animatorComponent.enabled = false;
        }
    }

    /// <summary>
    /// Defence is the percentage of damage taken: defence 25 turns a 20-point hit into 5 hp lost.
    /// Death is handled in Update, not here.
    /// </summary>
    public override void Hit(float aDamage)
    {
        if (defence == 0)
        {
            hp -= aDamage;
        }
        else
        {
            hp -= aDamage*defence/100;
        }
        
    }

    void UpdateListGoblins()
    {
        if (listGoblins.Count > 0)
        {
            for (int i = listGoblins.Count - 1; i >= 0; i--)
            {
                // Walking back from the end, a removal shifts no entry still to be checked, so
                // every goblin is looked at each frame.
                if (listGoblins[i]==null)
                {
                    listGoblins.Remove(listGoblins[i]);
                }
                else
                {
                    // A goblin's path is the parent of its pathObject. A match keeps re-aiming
                    // that goblin at this barricade on every frame it stays listed.
                    if (IsInPath(listGoblins[i].GetComponent<Goblin>().pathObject.transform.parent.gameObject))
                    {
                        listGoblins[i].GetComponent<Goblin>().SetNearEnemy(gameObject.transform);
                        listGoblins[i].GetComponent<Goblin>().SetAttackEnemy(gameObject.transform);
                        listGoblins[i].GetComponent<Goblin>().attacking=true;
                        listGoblins[i].GetComponent<Goblin>().SetState(2);
                    }
                }
            }
        }
    }

    void UpdateListHumans()
    {
        if (listHuman.Count > 0)
        {
            for (int i = listHuman.Count - 1; i >= 0; i--)
            {
                if (listHuman[i] == null)
                {
                    listHuman.Remove(listHuman[i]);
                }
            }
        }
    }

    /// <summary>
    /// Compares by object identity against each entry; an empty pathAttack gives false.
    /// </summary>
    public bool IsInPath(GameObject aPath)
    {
        if (pathAttack.Length>0)
        {
            for (int i = 0; i < pathAttack.Length; i++)
            {
                if (pathAttack[i].gameObject == aPath.gameObject)
                {
                    return true;
                }
            }
            return false;
        }
        return false;
    }

    bool IsInList(GameObject aGoblin)
    {
        if (listGoblins.Count>0)
        {
            for (int i = 0; i < listGoblins.Count; i++)
            {
                if (listGoblins[i].gameObject == aGoblin.gameObject)
                {
                    return true;
                }
            }
            return false;
        }
        return false;
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
       // A Player-tagged collider is expected to carry a Goblin, whose path parent is compared
       // with each pathAttack entry.
       if (collision.tag == "Player")
       {
            for (int i = 0; i < pathAttack.Length; i++)
            {
                if (collision.GetComponent<Goblin>().GetPathObject().transform.parent.gameObject == pathAttack[i].gameObject)
                {
                    // The loop can match several pathAttack entries, and a goblin can re-enter the
                    // trigger, so IsInList keeps it listed once.
                    if (!IsInList(collision.gameObject))
                    {
                        listGoblins.Add(collision.gameObject);
                        collision.gameObject.GetComponent<Goblin>().typeAttack=2;
                    }
                }
            }
       }
        if (collision.tag == "Enemy")
        {
            listHuman.Add(collision.gameObject);
        }
        // Only the StopGoblinMove child of an Enemy-tagged parent halts a human. Update turns its
        // colliders and velocity back on when the barricade dies.
        if (collision.name == "StopGoblinMove" && collision.transform.parent.tag== "Enemy")
        {
            if(collision.transform.parent.gameObject.GetComponent<HumanWarrior>())
            {
                collision.transform.parent.gameObject.GetComponent<HumanWarrior>().velocity = 0;
                collision.GetComponentInParent<CircleCollider2D>().enabled = false;
                collision.GetComponent<BoxCollider2D>().enabled = false;
            }
            if (collision.transform.parent.gameObject.GetComponent<HumanArcher>())
            {
                collision.transform.parent.gameObject.GetComponent<HumanArcher>().velocity = 0;
                collision.GetComponentInParent<CircleCollider2D>().enabled = false;
                collision.GetComponent<BoxCollider2D>().enabled = false;
            }
        }
    }
}
