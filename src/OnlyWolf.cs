/*
 * Runs the wolf of a mounted pair, which lives as a child of its rider until the rider is gone.
 * While the rider lives, it only attacks at riderUpgrades 4, taking the rider's target through
 * GetEnemyRider. Once SetFuryState marks the rider dead, or the rider reference becomes null, it
 * runs the full Goblin state machine itself along the route it was given. Its damageWolfUpgrade
 * bonus grows with each of the rider's hits and, from upgrade 2, by one with each of its own hits.
 */
using UnityEngine;

public class OnlyWolf : Goblin
{
    bool deadRider;
    public GameObject rider;
    RectTransform rect;
    bool attackUpgrade;
    int damageWolfUpgrade;
    bool dueAttackUpgrade;
    void Start()
    {
        animatorComponent = GetComponent<Animator>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        // The rider reference must already be set when Start runs, because its path object is read
        // here.
        pathObject = rider.GetComponent<OnlyRider>().pathObject;
        // The wolf counts among the level's goblins left, and goes on alone once its rider falls.
        levelState.goblins.Add(gameObject);
        if(GameController.gameController.riderUpgrades >= 2)
        {
            attackUpgrade = true;
        }
        // Exactly upgrade 3 halves the cooldown once at start, so 2 s becomes 1 s. Upgrade 4
        // leaves the cooldown as it is but enables attacking while mounted.
        if(GameController.gameController.riderUpgrades == 3)
        {
            attackCoolDown = attackCoolDown / 2;
        }
        if(GameController.gameController.riderUpgrades == 4)
        {
            dueAttackUpgrade = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            if (prevVelocity == 0)
            {
                velocityNow = velocity + debuffVelocity + buffVelocity;
            }
            // deadRider is set by SetFuryState, and a destroyed rider compares equal to null in
            // Unity, so either case makes the wolf act on its own.
            if (deadRider || rider == null)
            {

                if (levelState != null && !levelState.gamePaused)
                {
                    if (royalWhip && !abilityStandActive)
                    {
                        if (timerRoyalWhip == 0)
                        {
                            AddVelocityBuff(royalWhipVelocity);
                        }
                        timerRoyalWhip += Time.deltaTime;
                        if (timerRoyalWhip >= durationRoyalWhip)
                        {
                            AddDebuffVelocity(royalWhipVelocity);
                            timerRoyalWhip = 0f;
                            royalWhip = false;
                        }
                    }
                    if (animatorComponent != null && !animatorComponent.enabled)
                    {
                        animatorComponent.enabled = true;
                    }


                    if (hp <= 0)
                    {
                        GetComponent<Collider2D>().enabled = false;
                        SetState(dieState);
                    }

                    if (animatorComponent)
                    {
                        AnimationUpdate();
                    }
                    // On its own, the wolf refreshes its nearest point every frame, as the rider
                    // does.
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
                        AttackCoolDownTimer();
                    }
                    else if (GetcurrentState() == stopAttackState)
                    {
                        StopAttack();
                    }
                    else if (GetcurrentState() == dieState)
                    {
                        Destroy();
                    }


                }
                else
                {
                    if (animatorComponent != null && animatorComponent.enabled)
                    {
                        animatorComponent.enabled = false;
                    }
                }
            }
            else
            {
                // While mounted and below upgrade 4, Update does nothing beyond rebuilding
                // velocityNow.
                if (dueAttackUpgrade && levelState != null && !levelState.gamePaused)
                {
                    // The wolf keeps attacking a target it already holds; once that target is
                    // cleared, it takes the rider's target again.
                    if(enemyAttacking != null)
                    {
                        AttackCoolDownTimer();
                    }
                    else
                    {
                        GetEnemyRider();
                    }
                    
                }
            }

        }
    }

    public void GetEnemyRider()
    {
        // GetComponentInParent finds the OnlyRider on the rider object or on one of its parents.
        if (rider.gameObject.GetComponentInParent<OnlyRider>().enemyAttacking)
        {
            SetAttackEnemy(rider.gameObject.GetComponentInParent<OnlyRider>().enemyAttacking);
            attacking = true;
            moveToEnemy = false;
            // Setting nearEnemy to the same target keeps AttackCoolDownTimer from switching to the
            // move state because of a different near enemy.
            nearEnemy = enemyAttacking;
        }
    }
    void AttackCoolDownTimer()
    {
        if (enemyAttacking == null || enemyAttacking.transform.tag == "Die")
        {
            if (enemyAttacking != null)
            {
                enemyAttacking = null;
                nearEnemy = null;
            }
            moveToEnemy = true;
            enemyAssign = false;
            SetState(stopAttackState);
        }
        else if (nearEnemy != enemyAttacking && nearEnemy != null)
        {
            moveToEnemy = true;
            enemyAssign = false;
            SetState(moveTargetState);
        }
        else if (attacking)
        {
            if (canAttack)
            {
                if (enemyAttacking != null)
                {
                    if (tipoGobinsRango == 0)
                    {
                        if (attackUpgrade)
                        {
                            // Each hit adds the bonus and then raises it by one. With base 10 and
                            // no rider hits, successive hits deal 10, 11, 12, and each rider hit
                            // adds damagePerHitUpgrade on top.
                            enemyAttacking.GetComponent<Enemy>().Hit(damage + damageWolfUpgrade);
                            damageWolfUpgrade++;
                        }
                        else
                        {
                            enemyAttacking.GetComponent<Enemy>().Hit(damage);
                        }
                        CountTotalDamage();
                        canAttack = false;
                    }
                }
                else
                {
                    return;
                }
            }
            // The cooldown runs in the same frame as the hit, and only while the wolf stays in
            // this attack path.
            if (!canAttack)
            {
                attackTimer += Time.deltaTime;
                if (attackTimer >= attackCoolDown)
                {
                    canAttack = true;
                    attackTimer = 0f;
                }
            }
        }       
    }

    public void AddDamageUpgrade(int aDamage)
    {
        // Called by the rider on each landed hit; the bonus only affects damage when attackUpgrade
        // is set.
        damageWolfUpgrade += aDamage;
    }

    void FollowRider()
    {
        Vector3 dir = rider.transform.position - transform.localPosition;
        // The direction is normalized, so each call moves velocityNow * deltaTime regardless of
        // distance.
        float distThisFrame = velocityNow * Time.deltaTime;
        transform.Translate(dir.normalized * distThisFrame, Space.World);

    }

    internal void SetFuryState(GameObject aPathObject, Transform aNextPoint, Transform aWayPoints, int aWayPointIndex, Transform aNearEnemy)
    {
        // All route fields are written on this same object, so the wolf resumes the rider's route
        // from the given waypoint index.
        gameObject.GetComponent<Goblin>().pathObject = aPathObject;
        gameObject.GetComponent<OnlyWolf>().nextPoint = aNextPoint;
        gameObject.GetComponent<OnlyWolf>().wayPoints = aWayPoints;
        gameObject.GetComponent<OnlyWolf>().wayPointIndex = aWayPointIndex;
        gameObject.GetComponent<OnlyWolf>().SetMoveTargetState();
        // A flat speed buff of 100 is added once, when the wolf starts acting alone.
        AddVelocityBuff(100);
        // The box collider is switched on here, when the wolf becomes its own unit.
        gameObject.GetComponent<BoxCollider2D>().enabled = true;
        // Set last, so Update takes the independent branch from the next frame.
        deadRider = true;
    }

    internal void SetRider(GameObject aRider)
    {
        rider = aRider;
    }
}
