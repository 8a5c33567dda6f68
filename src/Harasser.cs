/*
 * Drives a ranged Goblin subclass on each unpaused frame: it refreshes its damage, attack type,
 * fire point side and speed, then runs the state machine inherited from Goblin by dispatching on
 * the current state. Attack readiness is split in two: CdAttack refills canAttack from attackTimer
 * every frame, and AttackCoolDownTimer spends it while in the attack state. Shoot spawns a
 * GoblinArrow at firePoint aimed at the current target. gameController.harasserUpgrades sets the
 * attack animation speed and gates the armour cut in WeaknessArmorWarrior. When paused, only the
 * animator is switched off.
 */
using UnityEngine;

public class Harasser : Goblin
{
    public GameObject arrowPrefab;
    public Transform firePoint;
    public float velocityArrow;
    SpriteRenderer spriteRenderer;
    GameController gameController;
    float initSpeedAnimator;
    Animator anim;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        eventManager = GameObject.Find("EventManager").GetComponent<EventManager>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        gameController = GameObject.Find("GameController").GetComponent<GameController>();
        // The base values hpMax and originTypeAttack are captured here, before Update first runs
        // and changes hp or typeAttack.
        hpMax = hp;
        animatorComponent = GetComponent<Animator>();
        originTypeAttack = typeAttack;
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        // Outside the attack state, the animator speed returns to this value.
        initSpeedAnimator = animatorComponent.speed;
        // Called only once here, whereas the rider and the wolf call it every frame.
        FindNearPoint();
    }
    void Update()
    {
        if(levelState != null && !levelState.gamePaused)
        {
            // Rebuilt from the base value every frame so buffs and debuffs never pile up inside
            // damage; for example, 10 + (-2) + 3 gives 7.
            damageNow = damage + debuffDamage + buffDamage;
            // A barricade blocking this goblin's own route (the parent of the path object) forces
            // attack type 3; in every other case control passes to SetOriginalAttack.
            if (nearEnemy != null && nearEnemy.GetComponent<Barricade>() && nearEnemy.GetComponent<Barricade>().IsInPath(pathObject.transform.parent.gameObject))
            {
                 typeAttack = 3;
            }
            else
            {
                SetOriginalAttack();
            }

            if (spriteRenderer.flipX)
            {
                // The fire point is mirrored to whichever side the sprite faces, and is only
                // written when it differs from the target value.
                if(firePoint.localPosition.x != -28.4f)
                {
                    firePoint.localPosition = new Vector3(-28.4f, firePoint.localPosition.y, firePoint.localPosition.z);
                }
            }
            if (!spriteRenderer.flipX)
            {
                if(firePoint.localPosition.x != 28.4f)
                {
                    firePoint.localPosition = new Vector3(28.4f, firePoint.localPosition.y, firePoint.localPosition.z);
                }
            }
            // velocityNow is only rebuilt while prevVelocity is 0.
            if(prevVelocity == 0)
            {
                velocityNow = velocity + debuffVelocity + buffVelocity;
            }
            // Runs before the state dispatch, so a cooldown that finishes this frame can be spent
            // by AttackCoolDownTimer in the same frame.
            CdAttack();
            if(royalWhip && !abilityStandActive)
            {
                // The buff is added only when the timer is exactly 0, which is the first frame of
                // the whip. After durationRoyalWhip, the same amount is removed as a debuff and
                // the timer resets for the next whip.
                if(timerRoyalWhip == 0)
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
                // Disabling the collider stops new trigger contacts once hp is gone; the die state
                // is set before the dispatch below reads it.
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
                AttackCoolDownTimer();
            }
            else if (GetcurrentState() == stopAttackState)
            {
                StopAttack();
            }
            if(GetcurrentState() == attackTargetState)
            {
                // Only the attack state plays faster; every other state snaps back to the speed
                // captured in Start.
                animatorComponent.speed = GetSpeedUpgrade();
            }
            else
            {
                animatorComponent.speed = initSpeedAnimator;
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

    float GetSpeedUpgrade()
    {
        // Maps upgrade level to attack animation speed: 1 gives 1.25, 2 and 3 give 1.5, and 4
        // gives 2. Any other value, including 0, keeps the start speed.
        if(gameController.harasserUpgrades == 1)
        {
            return 1.25f;
        } else if (gameController.harasserUpgrades >= 2 && gameController.harasserUpgrades < 4)
        {
            return 1.5f;
        } else if (gameController.harasserUpgrades == 4)
        {
            return 2f;
        }
        return initSpeedAnimator;
    }
    void AttackCoolDownTimer()
    {
        // A target that is gone or tagged "Die" ends the attack: both references are cleared and
        // the flags are reset before moving to stopAttackState.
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
            // A different, non-null near enemy sends the harasser back to moving toward a target.
            moveToEnemy = true;
            enemyAssign = false;
            SetState(moveTargetState);
        }
        else if (attacking && canAttack)
        {
            if (enemyAttacking != null)
            {
                // Here a ready attack is only counted and canAttack is spent; CdAttack refills it
                // on later frames.
                CountTotalDamage();
                canAttack = false;
            }
            else
            {
                return;
            }
        }
    }
    void CdAttack()
    {
        if(canAttack == false)
        {
            attackTimer += Time.deltaTime;
            // For example, with attackCoolDown 1.5, canAttack returns about 1.5 s after it was
            // spent, and the timer restarts from 0.
            if(attackTimer >= attackCoolDown)
            {
                canAttack = true;
                attackTimer = 0f;
            }
        }
    }

    void Shoot()
    {
        if (enemyAttacking != null)
        {
            // The angle from this goblin to the target sets the spawn rotation. If the spawned
            // object has a GoblinArrow, it receives the target, the speed and this frame's
            // damageNow.
            Vector3 targetPos = enemyAttacking.GetComponent<Enemy>().transform.position - transform.position;
            float angle = Mathf.Atan2(targetPos.y, targetPos.x) * Mathf.Rad2Deg;
            GameObject arrowObj = Instantiate(arrowPrefab, firePoint.position, Quaternion.AngleAxis(angle, Vector3.forward));
            GoblinArrow arrow = arrowObj.GetComponent<GoblinArrow>();
            if (arrow != null)
            {
                arrow.setTarget(enemyAttacking.GetComponent<Enemy>().transform, velocityArrow, damageNow);
            }
        }
    }

    void WeaknessArmorWarrior()
    {
        if(enemyAttacking != null && gameController.harasserUpgrades >= 3)
        {
            // Defence is cut by 5 only when the result stays at or above 0: 12 becomes 7, while 3
            // is left at 3.
            if(enemyAttacking.GetComponent<Enemy>().defence - 5f >= 0f)
            {
                enemyAttacking.GetComponent<Enemy>().defence -= 5f;
            }
        }
    }
    
}
