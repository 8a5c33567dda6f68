using UnityEngine;

/// <summary>
/// Base of every goblin unit. It walks the waypoints of its path, goes for the enemy that
/// EnemyManager picks, hits it on cooldown, takes arrow and melee hits against its defences and
/// is counted in EventManager when it dies. The state numbering mirrors HumanWarrior.
/// </summary>
public class Goblin : MonoBehaviour
{
    protected int iddleState = 0;
    protected int movePointState = 1;
    protected int moveTargetState = 2;
    protected int attackTargetState = 3;
    protected int stopAttackState = 4;
    protected int dieState = 5;
    /// <summary>
    /// Set by HabilityLooter and HabilityShielder while they move the goblin on their own; the
    /// frame runs no state branch for it.
    /// </summary>
    protected int outState = 6;

    public string nameGoblin;
    public float hp;
    public float damage;
    public float velocity;
    public float attackCoolDown;
    public float defenceVsArrows;
    public float defenceVsMele;
    /// <summary>
    /// Extra defence from the chaman buffs, added to both defences in Hit.
    /// </summary>
    public int defence;
    /// <summary>
    /// Which enemies EnemyManager picks for this goblin (1, 2 or 3).
    /// </summary>
    public int typeAttack;
    /// <summary>
    /// 0 for melee goblins, whose AttackEnemy hits the enemy directly.
    /// </summary>
    public int tipoGobinsRango;

    [HideInInspector]
    public float hpMax;
    [HideInInspector]
    public int originTypeAttack;
    [HideInInspector]
    public float damageNow;
    [HideInInspector]
    public float velocityNow;

    protected float buffVelocity;
    protected float debuffVelocity;
    protected float buffDamage;
    protected float debuffDamage;
    /// <summary>
    /// Speed kept while SetVelZero holds the goblin still; velocityNow is rebuilt only while it is 0.
    /// </summary>
    protected float prevVelocity;

    public int currentState;
    public int animationState;
    public float angleMove;
    private float oldX;

    public Transform nearEnemy;
    public Transform enemyAttacking;
    public bool enemyAssign;
    public bool moveToEnemy = true;
    public bool attacking;
    protected bool canAttack = true;
    protected float attackTimer;

    [HideInInspector]
    public GameObject pathObject;
    [HideInInspector]
    public Transform wayPoints;
    [HideInInspector]
    public Transform nextPoint;
    [HideInInspector]
    public int wayPointIndex;

    [HideInInspector]
    public bool royalWhip;
    protected float timerRoyalWhip;
    protected float royalWhipVelocity;
    protected float durationRoyalWhip;
    [HideInInspector]
    public bool abilityStandActive;
    [HideInInspector]
    public bool habilityAnimation;

    protected LevelState levelState;
    protected EventManager eventManager;
    protected Animator animatorComponent;
    private SpriteRenderer spriteRenderer;

    /// <summary>
    /// Runs before any Start, so the subclasses that declare their own Start find these set.
    /// </summary>
    void Awake()
    {
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        eventManager = GameObject.Find("EventManager").GetComponent<EventManager>();
        animatorComponent = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        hpMax = hp;
        originTypeAttack = typeAttack;
        damageNow = damage;
        velocityNow = velocity;
        oldX = transform.position.x;
    }

    /// <summary>
    /// The tavern's shielders (StopShielders) are placed with no path; they walk only to their post.
    /// </summary>
    protected void Start()
    {
        if (pathObject != null)
        {
            FindNearPoint();
        }
    }

    protected void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            if (prevVelocity == 0)
            {
                velocityNow = velocity + debuffVelocity + buffVelocity;
            }
            damageNow = damage + debuffDamage + buffDamage;

            // The whip's speed is added once and taken back after durationRoyalWhip.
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

    protected void Destroy()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Sets the animator "State" integer as HumanWarrior does: 6 standing, 1 and 2 walking up and
    /// down, 0 sideways, 3 attacking, a random 4 or 5 dying, and 7 for the shielder standing at
    /// its post.
    /// </summary>
    internal void AnimationUpdate()
    {
        if (GetcurrentState() != dieState)
        {
            if (habilityAnimation)
            {
                animationState = 7;
            }
            else if (velocityNow == 0)
            {
                animationState = 6;
            }
            else if (moveToEnemy)
            {
                // The sprite is flipped by the walking direction only in the sideways animation.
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

                if (angleMove >= 45f && angleMove <= 135f)
                {
                    animationState = 1;
                }
                else if (angleMove <= -45f && angleMove >= -135f)
                {
                    animationState = 2;
                }
                else
                {
                    animationState = 0;
                }
            }
            else
            {
                if (enemyAttacking != null)
                {
                    if (transform.position.x < enemyAttacking.position.x)
                    {
                        spriteRenderer.flipX = false;
                    }
                    else if (transform.position.x > enemyAttacking.position.x)
                    {
                        spriteRenderer.flipX = true;
                    }
                }
                animationState = 3;
            }
        }
        else
        {
            animationState = Random.Range(4, 6);
        }

        oldX = transform.position.x;

        animatorComponent.SetInteger("State", animationState);
    }

    public void SetPathObject(GameObject aPath)
    {
        pathObject = aPath;
    }

    public GameObject GetPathObject()
    {
        return pathObject;
    }

    /// <summary>
    /// Points wayPoints at the nearest child of the path from wayPointIndex on, and nextPoint at
    /// the one after it. Past the last child nothing changes.
    /// </summary>
    public void FindNearPoint()
    {
        if (wayPointIndex <= pathObject.transform.childCount - 1)
        {
            float distance = Vector3.Distance(pathObject.transform.GetChild(wayPointIndex).position, transform.position);
            int near = wayPointIndex;

            for (int i = wayPointIndex; i < pathObject.transform.childCount; i++)
            {
                float temporal = Vector3.Distance(pathObject.transform.GetChild(i).position, transform.position);
                if (temporal < distance)
                {
                    distance = temporal;
                    near = i;
                }
            }

            wayPointIndex = near;
            wayPoints = pathObject.transform.GetChild(near);
            if (near + 1 <= pathObject.transform.childCount - 1)
            {
                nextPoint = pathObject.transform.GetChild(near + 1);
            }
            else
            {
                nextPoint = wayPoints;
            }
        }
    }

    /// <summary>
    /// Walks toward aDestiny at velocityNow. Reaching the waypoint moves on to the next one;
    /// reaching an enemy starts the attack. With no destiny the goblin goes back to its path.
    /// </summary>
    public void MovementTarget(Transform aDestiny)
    {
        if (aDestiny != null)
        {
            Vector3 moveTemporal = aDestiny.position - transform.position;
            float movement = velocityNow * Time.deltaTime;

            // Heading in degrees in (-180, 180], read by AnimationUpdate.
            angleMove = Mathf.Atan2(moveTemporal.y, moveTemporal.x) * Mathf.Rad2Deg;

            if (moveTemporal.magnitude > movement)
            {
                transform.Translate(moveTemporal.normalized * movement, Space.World);
            }
            else if (aDestiny == wayPoints)
            {
                wayPointIndex += 1;
                FindNearPoint();
            }
            else
            {
                attacking = true;
                moveToEnemy = false;
                SetState(attackTargetState);
            }
        }
        else
        {
            moveToEnemy = true;
            SetState(movePointState);
        }
    }

    /// <summary>
    /// The die state tags the goblin "Die" so units, towers and lists drop it at once, and is never
    /// left. Moving to a target takes nearEnemy as the enemy to attack, unless it is the one
    /// already being fought.
    /// </summary>
    public void SetState(int aState)
    {
        if (currentState == dieState)
        {
            return;
        }
        if (aState == dieState)
        {
            transform.tag = "Die";
        }
        if (aState == moveTargetState)
        {
            // Barricade sends its goblins here every frame; one already hitting it keeps hitting.
            if (currentState == attackTargetState && nearEnemy == enemyAttacking)
            {
                return;
            }
            SetAttackEnemy(nearEnemy);
        }
        currentState = aState;
    }

    public int GetcurrentState()
    {
        return currentState;
    }

    /// <summary>
    /// Melee goblins hit the enemy every attackCoolDown. The fight ends when the enemy is gone or
    /// tagged "Die", and a different nearest enemy is walked to instead.
    /// </summary>
    public void AttackEnemy()
    {
        if (enemyAttacking == null || enemyAttacking.tag == "Die")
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
            if (canAttack && tipoGobinsRango == 0)
            {
                enemyAttacking.GetComponent<Enemy>().Hit(damageNow);
                CountTotalDamage();
                canAttack = false;
            }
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

    /// <summary>
    /// Leaves the fight and goes back to walking the path.
    /// </summary>
    public void StopAttack()
    {
        enemyAttacking = null;
        attacking = false;
        moveToEnemy = true;
        enemyAssign = false;
        SetState(movePointState);
    }

    /// <summary>
    /// aKind 0 is an arrow, cut by defenceVsArrows; 1 is a melee blow, cut by defenceVsMele. Both
    /// are percentages, as in Enemy.Hit.
    /// </summary>
    public void Hit(float aDamage, int aKind)
    {
        if (aKind == 0)
        {
            TakeDamage(aDamage, defenceVsArrows + defence);
        }
        else
        {
            TakeDamage(aDamage, defenceVsMele + defence);
        }
    }

    /// <summary>
    /// An arrow whose aArmorPenetration percent of the arrow defence is ignored: 100 ignores all
    /// of it, 50 half.
    /// </summary>
    public void HitPenetration(float aDamage, float aArmorPenetration)
    {
        TakeDamage(aDamage, (defenceVsArrows + defence) * (100 - aArmorPenetration) / 100);
    }

    /// <summary>
    /// The first hit that takes hp to 0 or below tags the goblin "Die" and counts its death.
    /// </summary>
    void TakeDamage(float aDamage, float aDefence)
    {
        hp -= Mathf.Abs(aDamage - (aDamage * aDefence / 100));

        if (hp <= 0 && transform.tag != "Die")
        {
            SetState(dieState);
            CountDie();
        }
    }

    void CountDie()
    {
        if (GetComponent<HabilityLooter>())
        {
            eventManager.LootersDie++;
        }
        else if (GetComponent<HabilityShielder>())
        {
            eventManager.ShieldersDie++;
        }
        else if (GetComponentInChildren<HabilityChief>())
        {
            eventManager.ChiefsDie++;
        }
        else if (GetComponent<CheaterHousband>() || GetComponent<CheaterWife>())
        {
            eventManager.CheatersDie++;
        }
        else if (GetComponent<Cooper>())
        {
            eventManager.CoopersDie++;
        }
        else if (GetComponent<Harasser>())
        {
            eventManager.HarasserDie++;
        }
        else if (GetComponent<Vulture>())
        {
            eventManager.VulturesDie++;
        }
        else if (GetComponent<OnlyRider>())
        {
            eventManager.RidersDie++;
        }
        else if (GetComponent<OnlyWolf>())
        {
            eventManager.WolfDie++;
        }
    }

    /// <summary>
    /// Adds one hit of damageNow to the TotalDamage counter of this goblin's kind.
    /// </summary>
    public void CountTotalDamage()
    {
        if (GetComponent<HabilityLooter>())
        {
            eventManager.TotalDamageLooters += damageNow;
        }
        else if (GetComponent<HabilityShielder>())
        {
            eventManager.TotalDamageShielders += damageNow;
        }
        else if (GetComponentInChildren<HabilityChief>())
        {
            eventManager.TotalDamageChiefs += damageNow;
        }
        else if (GetComponent<CheaterHousband>() || GetComponent<CheaterWife>())
        {
            eventManager.TotalDamageCheaters += damageNow;
        }
        else if (GetComponent<Cooper>())
        {
            eventManager.TotalDamageCoopers += damageNow;
        }
        else if (GetComponent<Harasser>())
        {
            eventManager.TotalDamageHarasser += damageNow;
        }
        else if (GetComponent<Vulture>())
        {
            eventManager.TotalDamageVultures += damageNow;
        }
        else if (GetComponent<OnlyRider>())
        {
            eventManager.TotalDamageRider += damageNow;
        }
        else if (GetComponent<OnlyWolf>())
        {
            eventManager.TotalDamageWolf += damageNow;
        }
    }

    public void SetNearEnemy(Transform aEnemy)
    {
        nearEnemy = aEnemy;
    }

    public Transform GetNearEnemy()
    {
        return nearEnemy;
    }

    public void SetAttackEnemy(Transform aEnemy)
    {
        enemyAttacking = aEnemy;
        enemyAssign = enemyAttacking != null;
    }

    public int GetTypeAttack()
    {
        return typeAttack;
    }

    public void SetOriginalAttack()
    {
        typeAttack = originTypeAttack;
    }

    public void AddVelocityBuff(float aVelocity)
    {
        buffVelocity += aVelocity;
    }

    public void AddDebuffVelocity(float aVelocity)
    {
        debuffVelocity -= aVelocity;
    }

    public void AddDamageBuff(float aDamage)
    {
        buffDamage += aDamage;
    }

    public void AddDebuffDamage(float aDamage)
    {
        debuffDamage -= aDamage;
    }

    public void AddDefenceBuff(int aDefence)
    {
        defence += aDefence;
    }

    public void AddDebuffDefence(int aDefence)
    {
        defence -= aDefence;
    }

    /// <summary>
    /// Heals aHp, never above hpMax.
    /// </summary>
    public void HealigBuff(float aHp)
    {
        hp += aHp;
        if (hp > hpMax)
        {
            hp = hpMax;
        }
    }

    /// <summary>
    /// Holds the goblin still, keeping its speed in prevVelocity until SetVelNow.
    /// </summary>
    public void SetVelZero()
    {
        if (velocityNow != 0)
        {
            prevVelocity = velocityNow;
            velocityNow = 0;
        }
    }

    public void SetVelNow()
    {
        if (prevVelocity != 0)
        {
            velocityNow = prevVelocity;
            prevVelocity = 0;
        }
    }

    /// <summary>
    /// The whip adds aVelocity for aDuration seconds (applied in the frame) and heals aHp at once.
    /// </summary>
    public void SetRoyalWhip(float aDuration, float aVelocity, int aHp)
    {
        royalWhip = true;
        durationRoyalWhip = aDuration;
        royalWhipVelocity = aVelocity;
        HealigBuff(aHp);
    }

    //Funciones de llamada de cambio de estados.
    public void SetIddleState()
    {
        SetState(iddleState);
    }
    public void SetMovePointState()
    {
        SetState(movePointState);
    }
    public void SetMoveTargetState()
    {
        SetState(moveTargetState);
    }
    public void SetStopAttackState()
    {
        SetState(stopAttackState);
    }
    public void SetOutState()
    {
        SetState(outState);
    }

    public int GetAttackTargetState()
    {
        return attackTargetState;
    }
}
