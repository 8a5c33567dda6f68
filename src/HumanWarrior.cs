/*
 * Runs a human warrior as an integer state machine driven from Update: idle, move along a path or
 * to a scattered point, approach the Enemy component's target, and attack. Before dispatching,
 * each unpaused frame handles the red catapult-hit flash, forces the die state on a win or at zero
 * hp, ticks the cooldown and sets the animator's State integer. HitGoblin deals the damage, while
 * AttackCoolDownTimer only handles losing a target. With no target a warrior may walk to the
 * tavern and become a queued spawn, and running off the end of its path costs the level lifeLose
 * life.
 */
using UnityEngine;

public class HumanWarrior : Enemy
{
    private int moveSpawnState = 1;
    private int moveTargetState = 2;
    private int attackTargetState = 3;
    private int stopAttackState = 4;
    /// <summary>
    /// Entering dieState also tags the object Die in SetState.
    /// </summary>
    private int dieState = 5;

    /// <summary>
    /// Never assigned, so it is 0 like currentState's default and a new warrior starts idle.
    /// </summary>
    private int iddleState;
    public int currentState;
    public int beforeState;

    public Transform nearEnemy;
    public bool enemyAssign;

    public bool moveToEnemy = true;
    private float attackTimer;
    private bool canAttack = true;

    public Transform enemyAttacking;

    private GameObject pathObject;
    public Transform destinyPoint;
    public float destinyRange;
    private Vector3 destinyPosition;

    public bool move;
    public int wayPointIndex;

    private bool imDie;
    /// <summary>
    /// Life subtracted from the static LevelState.levelLife when this warrior runs off the end of
    /// its path.
    /// </summary>
    public int lifeLose;

    /// <summary>
    /// Last value sent to the animator's State parameter; oldX and oldY hold the previous position
    /// for sprite flipping, and angleMove is the heading in degrees, -180..180, from Atan2 in the
    /// movement methods.
    /// </summary>
    public int animationState;
    private float oldX;
    private float oldY;
    public float angleMove;

    /// <summary>
    /// Kept equal to whether currentState is idle by SetState; AnimationUpdate then shows the
    /// standing animation.
    /// </summary>
    public bool IddleAnimation;

    private Enemy enemyComponent;
    private SpriteRenderer spriteRenderer;

    /// <summary>
    /// When set, a warrior with no target may walk here instead of patrolling; see the
    /// moveSpawnState branch.
    /// </summary>
    [HideInInspector]
    public GameObject tabern;
    public bool drunkWarrior;

    /// <summary>
    /// The sprite stays red for CDTimerHitCatapult seconds, 0.5, after enemyComponent.hitCatapult
    /// is raised.
    /// </summary>
    float timerHitCatapult;
    float CDTimerHitCatapult = .5f;

    void Start()
    {
        animatorComponent = GetComponent<Animator>();
        enemyComponent = GetComponent<Enemy>();
        spriteRenderer = GetComponent<SpriteRenderer>();

        hpMax = hp;

        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();

        oldX = transform.position.x;
        oldY = transform.position.y;

        initVelocity = velocity;

        if (animatorComponent)
        {
            // Starts the walk clip at a random normalized time so warriors spawned together are
            // out of step.
            animatorComponent.Play("Walk", -1, UnityEngine.Random.Range(0f, 1f));
        }

        // Without a path the warrior heads to destinyPoint scattered by up to destinyRange on x
        // and y; with a path the nearest waypoint is picked.
        if (destinyPoint != null && pathObject == null)
        {
            destinyPosition = new Vector3(destinyPoint.position.x + randomValue(), destinyPoint.position.y + randomValue(), destinyPoint.position.z);
        }
        else
        {
            FindNearPoint();
        }
    }

    void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            // The flash timer only advances while unpaused, so a pause lengthens the red flash.
            if (enemyComponent.hitCatapult)
            {
                timerHitCatapult += Time.deltaTime;
                GetComponent<SpriteRenderer>().color = Color.red;
                if (timerHitCatapult >= CDTimerHitCatapult)
                {
                    GetComponent<SpriteRenderer>().color = Color.white;
                    timerHitCatapult = 0;
                    enemyComponent.hitCatapult = false;
                }
            }
            // After a win this runs every frame; the collider goes off and the die state is set,
            // and Destroy() below then leaves the object in place.
            if (levelState.GetWinConditionState())
            {
                GetComponent<Collider2D>().enabled = false;
                SetState(dieState);
            }

            CdAttack();

            if (animatorComponent != null && !animatorComponent.enabled)
            {
                animatorComponent.enabled = true;
            }

            if (animatorComponent != null && !animatorComponent.enabled)
            {
                animatorComponent.enabled = true;
            }

            // Zero or less hp: collider off and die state, which also tags the object Die.
            if (enemyComponent.hp <= 0f)
            {
                GetComponent<Collider2D>().enabled = false;
                SetState(dieState);
            }

            if (animatorComponent)
            {
                AnimationUpdate();
            }

            // Unlike HumanHero, a target tagged Die counts as no target in every branch here.
            if (GetcurrentState() == iddleState)
            {
                if (enemyComponent.target != null && enemyComponent.target.tag != "Die")
                {
                    SetState(moveTargetState);
                    move = true;
                }
                else if (move)
                {
                    SetState(moveSpawnState);
                }
            }
            else if (GetcurrentState() == moveSpawnState)
            {
                if (enemyComponent.target != null && enemyComponent.target.tag != "Die")
                {
                    SetState(moveTargetState);
                }
                else if(tabern != null && tabern.GetComponent<TabernControll>().getCantDrunkWarriors() + tabern.GetComponent<TabernControll>().GetCantDrunkWarriorsToSpawn() < 5 && tabern.GetComponent<TabernControll>().getCantGoblins() <= 0 && !drunkWarrior)
                {
                    // Reached only when the tavern exists, its drunk warriors plus queued ones are
                    // under 5, it reports no goblins, and this is not already a drunk warrior;
                    // e.g. 3 drunk plus 1 queued gives 4, so it goes.
                    MovementTarget(tabern.transform);
                }
                else
                {
                    MoveToSpawnPoint(destinyPosition);
                }
            }
            else if (GetcurrentState() == moveTargetState)
            {
                if (enemyComponent.target != null && enemyComponent.target.tag != "Die")
                {
                    MovementTarget(enemyComponent.target);
                }
                else
                {
                    SetState(moveSpawnState);
                }
            }
            else if (GetcurrentState() == attackTargetState)
            {
                AttackEnemy();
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

    /// <summary>
    /// Runs the private Destroy() below by name one second later; Invoke looks the method up by its
    /// name string.
    /// </summary>
    public void DestroyObject()
    {
        Invoke("Destroy", 1);
    }

    /// <summary>
    /// Skipped once the level is won, so dead warriors stay in the scene after a win.
    /// </summary>
    void Destroy()
    {
        if (!levelState.GetWinConditionState())
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Picks the animator "State" integer: 6 standing, 1 and 2 for the two vertical movement angle
    /// bands, 0 sideways, 3 attacking. When dying it is a random 4 or 5, picked once, since the int
    /// max of Random.Range is exclusive.
    /// </summary>
    internal void AnimationUpdate()
    {
        if (GetcurrentState() != dieState)
        {
            if (velocity == 0)
            {
                animationState = 6;
            }
            else if (moveToEnemy)
            {
                // Flips only while in the sideways animation: moving right faces right, moving
                // left flips, and no change in x keeps the current facing.
                if (animationState == 0)
                {
                    if (transform.position.x > oldX)
                    {
                        spriteRenderer.flipX = false;
                    }
                    else if (transform.position.x < oldX)
                    {
                        spriteRenderer.flipX = true;
                    }
                }

                if (IddleAnimation)
                {
                    animationState = 6;
                }
                else if ((angleMove >= 90f && angleMove < 135f) || (angleMove <= 90f && angleMove >= 45f))
                {
                    // Bands are tested in order, so a boundary goes to the first match: 45 and 90
                    // give 1, -45 and -90 give 2, 135 gives 0; e.g. 100 gives 1, -60 gives 2, and
                    // 170 or 20 give 0.
                    animationState = 1;
                }
                else if ((angleMove <= -90f && angleMove >= -135f) || (angleMove >= -90f && angleMove <= -45f))
                {
                    animationState = 2;
                }
                else if ((angleMove >= 135f && angleMove <= 180f) || (angleMove >= -180f && angleMove <= -135f) ||
                         (angleMove >= 0f && angleMove <= 45f) || (angleMove <= 0f && angleMove >= -45f))
                {
                    animationState = 0;
                }
            }
            else
            {
                // Attacking (moveToEnemy false): face the target by x position and use state 3.
                if (enemyComponent.target != null)
                {
                    if (transform.position.x < GetComponent<Enemy>().target.transform.position.x)
                    {
                        spriteRenderer.flipX = false;
                    }
                    else if (transform.position.x > GetComponent<Enemy>().target.transform.position.x)
                    {
                        spriteRenderer.flipX = true;
                    }
                }
                animationState = 3;
            }
        }
        else if (animationState != 4 && animationState != 5)
        {
            animationState = UnityEngine.Random.Range(4, 6);
        }

        // Stored after the choice so next frame compares against this frame's position.
        oldX = transform.position.x;
        oldY = transform.position.y;

        animatorComponent.SetInteger("State", animationState);
    }

    public void SetPathObject(GameObject aPath)
    {
        pathObject = aPath;
    }

    /// <summary>
    /// Same nearest-child scan as HumanHero, from wayPointIndex up to but not including the last
    /// child. Past the last child the warrior has finished the path: levelLife drops by lifeLose
    /// (e.g. 10 - 3 = 7), the lose flag is set at 0 or below, and imDie keeps this from running
    /// again before Destroy takes effect at the end of the frame.
    /// </summary>
    public void FindNearPoint()
    {
        if (wayPointIndex <= pathObject.transform.childCount -1)
        {
            float distance = Vector3.Distance(pathObject.transform.GetChild(wayPointIndex).position, transform.localPosition);
            int near = wayPointIndex;

            for (int i = wayPointIndex; i < pathObject.transform.childCount-1; i++)
            {
                float temporal = Vector3.Distance(pathObject.transform.GetChild(i).position, transform.localPosition);    
                if(temporal < distance)
                {
                    distance = temporal;
                    near = i;
                }
            }

            destinyPosition = pathObject.transform.GetChild(near).position;
        }
        else
        {
            if (!imDie)
            {
                LevelState.levelLife -= lifeLose;
                if (LevelState.levelLife <= 0)
                {
                    LevelState.loseCondition = true;
                }
                Destroy(gameObject);
                imDie = true;
            }
        }
    }

    /// <summary>
    /// Same arrival rule as HumanHero: reached when the remaining distance fits in one step of
    /// velocity * deltaTime. It also records angleMove and sets moveToEnemy, so AnimationUpdate
    /// uses the movement bands while patrolling.
    /// </summary>
    public void MoveToSpawnPoint(Vector3 aDestiny)
    {
        Vector3 MoveTemporal;
        float movement;

        MoveTemporal = aDestiny - transform.localPosition;
        movement = velocity * Time.deltaTime;

        angleMove = Mathf.Atan2(MoveTemporal.y, MoveTemporal.x) * Mathf.Rad2Deg;
        moveToEnemy = true;

        if (pathObject == null)
        {
            if (MoveTemporal.magnitude <= movement)
            {
                move = false;
                moveToEnemy = true;
                SetState(iddleState);
            }
            else
            {
                move = true;
            }
            
            if(move == true)
            {
                transform.Translate((MoveTemporal.normalized) * movement);
            }
        }
        else
        {
            moveToEnemy = true;
            if (MoveTemporal.magnitude <= movement)
            {
                wayPointIndex += 1;
                FindNearPoint();

                SetState(moveSpawnState);
            }
            else
            {
                transform.Translate((MoveTemporal.normalized) * movement);
            }
        }
    }

    /// <summary>
    /// Serves both enemies and the tavern. A destination not tagged Player, the tavern included,
    /// forces moveToEnemy on so the warrior keeps walking. On arrival at the tavern the warrior is
    /// queued with AddWarriorToSpawn and destroyed; on arrival elsewhere it refreshes its waypoint
    /// when on a path without destinyPoint, clears moveToEnemy and attacks.
    /// </summary>
    public void MovementTarget(Transform aDestiny)
    {
        if (aDestiny != null)
        {
            if (aDestiny.tag == "Die" || aDestiny.tag != "Player")
            {
                moveToEnemy = true;
            }

            Vector3 MoveTemporal;
            float movement;

            MoveTemporal = aDestiny.position - transform.localPosition;
            movement = velocity * Time.deltaTime;

            angleMove = Mathf.Atan2(MoveTemporal.y, MoveTemporal.x) * Mathf.Rad2Deg;


            if (MoveTemporal.magnitude > movement && moveToEnemy)
            {
                transform.Translate((MoveTemporal.normalized) * movement);
            }
            else if(aDestiny.tag == "Tabern")
            {
                aDestiny.GetComponent<TabernControll>().AddWarriorToSpawn();
                Destroy(gameObject);
            }
            else
            {
                if(destinyPoint == null && pathObject != null)
                {
                    FindNearPoint();
                }
                moveToEnemy = false;
                SetState(attackTargetState);
            }
        }
        else
        {
            // Null destination: refresh the waypoint when on a path and re-arm both movement
            // flags.
            if (destinyPoint == null && pathObject != null)
            {
                FindNearPoint();
            }
            moveToEnemy = true;
            move = true;
        }
    }

    public void setDestinyPoint(Transform aDestinyPoint)
    {
        destinyPoint = aDestinyPoint;
    }

    public void setDestinyRange(float aDestinyRange)
    {
        destinyRange = aDestinyRange;
    }

    float randomValue()
    {
        float value;
        value = UnityEngine.Random.Range(0, destinyRange);
        if(UnityEngine.Random.Range(0,2) == 0)
        {
            value = -value;
        }
        return value;
    }

    /// <summary>
    /// Besides the beforeState and currentState bookkeeping shared with HumanHero, this tags the
    /// object Die on dieState and keeps IddleAnimation in step with idle. Update's dispatch has no
    /// branch for dieState, so a dying warrior stops moving and attacking.
    /// </summary>
    void SetState(int aState)
    {
        if(aState == dieState)
        {
            transform.tag = "Die";
        }

        if (aState == iddleState && !IddleAnimation)
        {
            IddleAnimation = true;
        }
        else if (aState != iddleState && IddleAnimation)
        {
            IddleAnimation = false;
        }

        //Guarda en que estado estaba.
        if (beforeState != aState)
        {
            beforeState = currentState;
        }
        //Primero lo hacemos igual al estado anterior para evitar errores de condicion en el Update.
        if (currentState != aState)
        {
            currentState = aState;
        }
        
        //En Patrol
        if(aState == moveSpawnState)
        {
            move = true;
        }
        //En MoveTargetState:
        if (aState == moveTargetState)
        {
            AttackEnemy();            
        }
    }

    public int GetcurrentState()
    {
        return currentState;
    }

    public void SetInitVelocity()
    {
        velocity = initVelocity;
    }

    public void AttackEnemy()
    {
        AttackCoolDownTimer();
    }

    /// <summary>
    /// Only handles a lost target: a Die-tagged target is cleared from the Enemy component, then
    /// the warrior goes back to approaching and idles.
    /// </summary>
    public void AttackCoolDownTimer()
    {
        if (enemyComponent.target == null || enemyComponent.target.transform.tag == "Die")
        {
            if(enemyComponent.target != null && enemyComponent.target.transform.tag == "Die")
            {
                enemyComponent.target = null;
            }
            moveToEnemy = true;

            SetState(iddleState);
        }   
    }

    /// <summary>
    /// Deals damage only after arrival (moveToEnemy false) with a target present, then clears
    /// canAttack so CdAttack starts counting; this method does not check canAttack itself.
    /// </summary>
    public void HitGoblin()
    {
        
        if (enemyComponent.target != null && !moveToEnemy)
        {
            enemyComponent.target.GetComponent<Goblin>().Hit(damage, 1);
            canAttack = false;
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Adds deltaTime until attackCoolDown is reached, then re-enables attacking and restarts the
    /// timer at 0.
    /// </summary>
    void CdAttack()
    {
        if (!canAttack)
        {
            attackTimer += Time.deltaTime;
            if (attackTimer >= attackCoolDown)
            {
                canAttack = true;
                attackTimer = 0;
            }
        }
    }

    //Funciones de llamada de cambio de estados.
    public void SetIddleState()
    {
        SetState(iddleState);
    }
    public void SetMoveSpawnState()
    {
        SetState(moveSpawnState);
    }
    public void SetMoveTargetState()
    {
        SetState(moveTargetState);
    }
    public void SetAttackTargetState()
    {
        SetState(attackTargetState);
    }
    public void SetStopAttackState()
    {
        SetState(stopAttackState);
    }
    public void SetDieState()
    {
        SetState(dieState);
    }



    //Getting esta_dos
    public int GetIddleState()
    {
        return iddleState;
    }
    public int GetMovePointState()
    {
        return moveSpawnState;
    }
    public int GetMoveTargetState()
    {
        return moveTargetState;
    }
    public int GetAttackTargetState()
    {
        return attackTargetState;
    }
    public int GetStopAttackState()
    {
        return stopAttackState;
    }
    public int GetDieState()
    {
        return dieState;
    }
    
}
