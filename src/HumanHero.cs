/*
 * Runs a hero unit as a small integer state machine driven from Update. The states are idle,
 * patrol toward a destination or waypoint, move to the target held by the Enemy component, and
 * attack. Each unpaused frame it ticks the attack cooldown with CdAttack, refreshes the patrol
 * point with FindNearPoint, then dispatches on currentState. SetState records the previous state
 * and, on entering the move-to-target state, runs AttackEnemy at once. Destinations come from the
 * children of pathPatrol or from destinyPoint plus a random offset, and each frame's step is
 * velocity times deltaTime.
 */
using UnityEngine;

public class HumanHero : Enemy
{
    /// <summary>
    /// Integer codes for the states; SetState and the Update dispatch compare currentState against
    /// these, and the Get...State methods return them.
    /// </summary>
    internal int movePointPatrol = 1;
    internal int moveTargetState = 2;
    internal int attackTargetState = 3;
    internal int stopAttackState = 4;
    internal int dieState = 5;

    /// <summary>
    /// Never assigned here, so it stays 0, the same as currentState's default, which makes a new
    /// hero start idle.
    /// </summary>
    internal int iddleState;
    public int currentState;
    public int beforeState;

    public Transform nearEnemy;
    public bool enemyAssign;

    /// <summary>
    /// True while approaching the target; MovementTarget clears it on arrival, and
    /// AttackCoolDownTimer sets it back once the target is gone.
    /// </summary>
    public bool moveToEnemy = true;
    /// <summary>
    /// Cooldown pair: a hit clears canAttack, then CdAttack adds deltaTime to attackTimer until
    /// attackCoolDown is reached and re-enables it.
    /// </summary>
    internal float attackTimer;
    internal bool canAttack = true;

    public Transform enemyAttacking;

    public GameObject pathPatrol;
    public Transform destinyPoint;    
    public float destinyRange;
    /// <summary>
    /// Point MoveToSpawnPoint heads for: a pathPatrol child or destinyPoint with a random offset.
    /// </summary>
    internal Vector3 destinyPosition;

    public bool move;
    /// <summary>
    /// First pathPatrol child FindNearPoint may pick; it grows by one each time a waypoint is
    /// reached.
    /// </summary>
    public int wayPointIndex;

    private bool imDie;
    public int beerLose;

    private bool direction;

    internal Enemy enemyComponent;

    private void Start()
    {
        enemyComponent = GetComponent<Enemy>();
        animatorComponent = GetComponent<Animator>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        // Keeps the starting hp and speed; SetInitVelocity restores velocity from initVelocity.
        hpMax = hp;
        initVelocity = velocity;

        // Picks the first patrol point from pathPatrol's children before the branch below, so
        // pathPatrol is read here even when destinyPoint is used.
        FindNearPoint();
        if (destinyPoint != null && pathPatrol == null)
        {
            // Each axis offset comes from randomValue; e.g. destinyRange 10 puts x and y each
            // within -10..10 of destinyPoint, with z unchanged.
            destinyPosition = new Vector3(destinyPoint.position.x + randomValue(), destinyPoint.position.y + randomValue(), destinyPoint.position.z);
        }
        else
        {
            FindNearPoint();
        }
    }

    private void Update()
    {
        // While paused no state logic runs and the animator is switched off so animations freeze;
        // it is switched back on the first unpaused frame.
        if (levelState != null && !levelState.gamePaused)
        {
            CdAttack();

            if (animatorComponent != null && !animatorComponent.enabled)
            {
                animatorComponent.enabled = true;
            }

            // Refreshed every frame, so destinyPosition follows the nearest remaining waypoint as
            // the hero moves; past the last waypoint this is where the hero is removed.
            FindNearPoint();

            // One state is handled per frame; a transition set here is acted on in the next
            // frame's dispatch, except that entering moveTargetState also runs AttackEnemy at once
            // through SetState.
            if (GetcurrentState() == iddleState)
            {
                if (enemyComponent.target != null)
                {
                    SetState(moveTargetState);
                }
                else if (move)
                {
                    SetState(movePointPatrol);
                }
            }
            else if (GetcurrentState() == movePointPatrol)
            {
                if (enemyComponent.target != null)
                {
                    SetState(moveTargetState);
                }
                else
                {
                    // Keeps move set so that after any later idle the idle branch sends the hero
                    // back to patrol.
                    move = true;
                    MoveToSpawnPoint(destinyPosition);
                }
            }
            else if (GetcurrentState() == moveTargetState)
            {
                if (enemyComponent.target != null)
                {
                    MovementTarget(enemyComponent.target);
                }
                else
                {
                    SetState(movePointPatrol);
                }
            }
            else if (GetcurrentState() == attackTargetState)
            {
                // Each frame in attack state tries a hit subject to the cooldown, and falls back
                // to idle once the target is gone.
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

    public void SetPathObject(GameObject aPath)
    {
        pathPatrol = aPath;
    }

    /// <summary>
    /// Sets destinyPosition to the closest pathPatrol child, starting with the child at
    /// wayPointIndex and scanning later children up to but not including the last one. E.g. with 4
    /// children and index 1 it compares children 1 and 2, and child 3 is picked only once the index
    /// reaches 3. Distance is taken to localPosition, which equals the world position only when the
    /// hero has no parent.
    /// </summary>
    public void FindNearPoint()
    {
        if (wayPointIndex <= pathPatrol.transform.childCount - 1 && !direction)
        {
            float distance = Vector3.Distance(pathPatrol.transform.GetChild(wayPointIndex).position, transform.localPosition);
            int near = wayPointIndex;

            for (int i = wayPointIndex; i < pathPatrol.transform.childCount - 1; i++)
            {
                float temporal = Vector3.Distance(pathPatrol.transform.GetChild(i).position, transform.localPosition);
                if (temporal < distance)
                {
                    distance = temporal;
                    near = i;
                }
            }

            destinyPosition = pathPatrol.transform.GetChild(near).position;
        }
        else
        {
            // The index has passed the last child (or direction is set): the static lose flag is
            // raised and the hero is destroyed.
            if (!LevelState.loseCondition)
            {
                LevelState.loseCondition = true;
            }

            Destroy(gameObject);
            wayPointIndex = 0;
        }
    }

    /// <summary>
    /// Steps toward aDestiny by velocity * deltaTime and treats it as reached when the remaining
    /// distance fits in one step; e.g. velocity 50 at deltaTime 0.02 gives a 1-unit step, so a
    /// point 0.8 away counts as reached. Without a path the hero stops and goes idle; with a path
    /// it advances wayPointIndex, picks the next point and stays on patrol.
    /// </summary>
    public void MoveToSpawnPoint(Vector3 aDestiny)
    {
        Vector3 MoveTemporal;
        float movement;

        MoveTemporal = (aDestiny - transform.localPosition);
        movement = velocity * Time.deltaTime;

        if (pathPatrol == null)
        {
            if (MoveTemporal.magnitude <= movement)
            {
                move = false;
                SetState(iddleState);
            }
            else
            {
                move = true;
            }

            if (move == true)
            {
                transform.Translate((MoveTemporal.normalized) * movement);
            }
        }
        else
        {
            if (MoveTemporal.magnitude <= movement)
            {
                wayPointIndex += 1;
                FindNearPoint();

                SetState(movePointPatrol);
            }
            else
            {
                transform.Translate((MoveTemporal.normalized) * movement);
            }
        }
    }

    /// <summary>
    /// Closes on the target while moveToEnemy is set; within one step, or once moveToEnemy is
    /// already false, it clears the flag and switches to attack, so after arriving it stops
    /// following until AttackCoolDownTimer resets the flag.
    /// </summary>
    public void MovementTarget(Transform aDestiny)
    {
        if (aDestiny != null)
        {
            Vector3 MoveTemporal;
            float movement;

            MoveTemporal = aDestiny.position - transform.localPosition;
            movement = velocity * Time.deltaTime;

            if (MoveTemporal.magnitude > movement && moveToEnemy)
            {
                transform.Translate((MoveTemporal.normalized) * movement);
            }
            else
            {
                moveToEnemy = false;
                SetState(attackTargetState);
            }
        }
        else
        {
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

    /// <summary>
    /// Returns a magnitude from the float overload of Random.Range, between 0 and destinyRange,
    /// with a coin-flip sign; Random.Range(0, 2) is the int overload and yields 0 or 1.
    /// </summary>
    internal float randomValue()
    {
        float value;
        value = UnityEngine.Random.Range(0, destinyRange);
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            value = -value;
        }
        return value;
    }

    /// <summary>
    /// beforeState takes the old currentState only when it differs from aState. Trace: current 1,
    /// before 0, SetState(2) leaves before 1 and current 2. Entering patrol arms move; entering
    /// moveTargetState runs AttackEnemy at once, which drops back to idle if there is no target.
    /// </summary>
    internal void SetState(int aState)
    {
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
        if (aState == movePointPatrol)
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
    /// Runs at the top of every unpaused Update; e.g. attackCoolDown 1 at 60 fps re-enables
    /// attacking after about 60 frames, and the timer restarts from 0, dropping any excess.
    /// </summary>
    public void CdAttack()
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

    internal void AttackCoolDownTimer()//Al entrar en contacto con otro rival, espera un tiempo antes de dañarlo
    {
        // No target: refresh the waypoint when on a path, re-arm moving and approaching, and go
        // idle so Update can take a new target or resume patrol.
        if (GetComponent<Enemy>().target == null)
        {
            if(pathPatrol != null)
            {
                FindNearPoint();
            }
            
            move = true;
            moveToEnemy = true;

            SetState(iddleState);
        }
        else if (enemyComponent.attacking && !moveToEnemy && canAttack)
        {
            if (enemyComponent.target != null)
            {
                enemyComponent.target.GetComponent<Goblin>().Hit(damage, 1);
                canAttack = false;
            }
            else
            {
                return;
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
        SetState(movePointPatrol);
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
        return movePointPatrol;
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
