/*
 * Drives a goblin that first trails its husband object. Once he is gone or SetFuryState is called,
 * she runs the usual goblin cycle of walking the path, chasing, attacking and dying. setHousband
 * must have supplied the husband before Start, which copies his path object.
 */
using UnityEngine;

public class CheaterWife : Goblin
{
    private bool deadHusband;
    public GameObject housband;

    private RectTransform rect;
    private new void Start()
    {
        pathObject = housband.GetComponent<CheaterHousband>().pathObject;
        // She counts among the level's goblins left, and goes on in fury once her husband falls.
        levelState.goblins.Add(gameObject);
    }

    private new void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {

            if (prevVelocity == 0)
            {
                velocityNow = velocity + debuffVelocity + buffVelocity;
            }
            if (GetComponent<Animator>() != null && !GetComponent<Animator>().enabled)
            {
                GetComponent<Animator>().enabled = true;
            }
            // The switch happens either when SetFuryState sets deadHusband or when the husband
            // object has been destroyed.
            if (deadHusband || housband == null)
            {
                FindNearPoint();
                if (GetcurrentState() == iddleState)
                {
                    SetMovePointState();

                }
                else if (GetcurrentState() == movePointState)// Caminar
                {
                    MovementTarget(wayPoints);
                    // Any enemy found by the nearEnemy search turns the walk into a chase.
                    if (nearEnemy != null)
                    {
                        SetMoveTargetState();
                    }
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
                    Destroy(this.gameObject);
                }
            }
            else
            {
                FollowHousband();
            }
        }
        else
        {
            if (GetComponent<Animator>() != null && GetComponent<Animator>().enabled)
            {
                GetComponent<Animator>().enabled = false;
            }
        }
    }

    private void FollowHousband()
    {
        // After the husband detaches her she has no parent, so localPosition equals her world
        // position and this is a world-space direction to him.
        Vector3 targetDirection = housband.transform.position - this.transform.localPosition;
        // For example, velocityNow 20 at 0.02 s per frame moves her 0.4 units toward him.
        float speed = velocityNow * Time.deltaTime;
        transform.Translate(targetDirection.normalized * speed);
    }
    /// <summary>
    /// Setea la mujer en un estado para deje de seguir al esposo y vaya en busqueda de un enemigo
    /// </summary>
    internal void SetFuryState(GameObject aPathObject, Transform aNextPoint, Transform aWayPoints, int aWayPointIndex, Transform aNearEnemy)
    {
        gameObject.GetComponent<Goblin>().pathObject = aPathObject;
        gameObject.GetComponent<CheaterWife>().nextPoint = aNextPoint;
        gameObject.GetComponent<CheaterWife>().wayPoints = aWayPoints;
        gameObject.GetComponent<CheaterWife>().wayPointIndex = aWayPointIndex;
        // Fury sets a fixed speed of 40 and starts her in the chasing state.
        gameObject.GetComponent<CheaterWife>().velocityNow = 40;
        gameObject.GetComponent<CheaterWife>().SetMoveTargetState();
        deadHusband = true;
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        // The attack stops only when the trigger being left belongs to the enemy she is currently
        // attacking.
        if (collision.tag == "Enemy" && enemyAttacking != null && collision.gameObject == enemyAttacking.gameObject)
        {
            StopAttack();
        }

    }

    internal void setHousband(GameObject aHousband)
    {
        housband = aHousband;
    }


}
