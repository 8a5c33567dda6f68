/*
 * Drives a barrel-carrying goblin. Each unpaused frame it refreshes its near point and then acts
 * on its inherited state: moving along waypoints, moving toward or attacking a target, or stopping
 * an attack. On death, or when its ability starts, it arms its barrel child and detaches it before
 * destroying itself, so the barrel stays in the scene to explode.
 */
using UnityEngine;

public class Cooper : Goblin
{
    public GameObject barrel;
    // Start is called before the first frame update
    void Start()
    {
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
    }

    // Update is called once per frame
    void Update()
    {
        if(levelState != null && !levelState.gamePaused)
        {
            if (GetComponent<Animator>() != null && !GetComponent<Animator>().enabled)
            {
                GetComponent<Animator>().enabled = true;
            }

            FindNearPoint();

            if (GetcurrentState() == iddleState)
            {
                SetMovePointState();
            }
            else if (GetcurrentState() == movePointState)
            {
                MovementTarget(wayPoints);
            }
            else if (GetcurrentState() == moveTargetState)
            {
                MovementTarget(enemyAttacking);
            }
            else if (GetcurrentState() == attackTargetState)
            {
                AttackEnemy();
            }
            else if (GetcurrentState() == stopAttackState)
            {
                StopAttack();
            }
            else if (GetcurrentState() == dieState)
            {
                // The barrel must be child 0, and it is fetched before DetachChildren while it is
                // still reachable as a child. Detaching keeps Destroy from removing the barrel
                // along with the goblin.
                transform.GetChild(0).GetComponent<BarrelCooper>().SetExploding(2);
                transform.DetachChildren();
                Destroy(gameObject);
            }
        }
        else if (GetComponent<Animator>() != null && GetComponent<Animator>().enabled)
        {
            GetComponent<Animator>().enabled = false;
        }
    }

    void StartHability()
    {
        // Same sequence as on death, but with no delay.
        transform.GetChild(0).GetComponent<BarrelCooper>().SetExploding(0);
        transform.DetachChildren();
        Destroy(gameObject);
    }
}
