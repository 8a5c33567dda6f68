/*
 * Runs the rider of a mounted pair: a melee Goblin whose wolf is its first child and gains a
 * damage bonus from each of the rider's hits. From riderUpgrades 1, its speed buff follows the
 * share of hp it has lost. When it dies, or touches the stop collider of a gate or barricade,
 * SetFuryWolf detaches the wolf and hands over the rider's route so the wolf can continue alone.
 * Otherwise, each unpaused frame it refreshes its nearest point and dispatches on the inherited
 * state.
 */
using UnityEngine;

public class OnlyRider : Goblin
{
    public GameObject wolf;
    float initHp;
    public int damagePerHitUpgrade = 1;
    int damageWolfUpgrade;
    bool velocityUpgradeActive = false;

    int velocityUpgrade;

    int prevVelocityUpgrade;

    void Start()
    {
        animatorComponent = GetComponent<Animator>();
        // Full hp is captured here as the base for both the hp percentage and the lost-hp speed
        // buff, so hp must already be set when Start runs.
        initHp = hp;
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        if (wolf != null)
        {
            // Only when a wolf is already assigned is it replaced by the first child, which must
            // carry OnlyWolf. The wolf then learns its rider through SetRider.
            wolf = transform.GetChild(0).gameObject;
            wolf.GetComponent<OnlyWolf>().SetRider(gameObject);
        }
        if(GameController.gameController.riderUpgrades >= 1)
        {
            velocityUpgradeActive = true;
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            if (velocityUpgradeActive)
            {
                // Runs before velocityNow is rebuilt, so a changed buff takes effect this same
                // frame.
                SetSpeedUpgrade();
            }
            if (prevVelocity == 0)
            {
                velocityNow = velocity + debuffVelocity + buffVelocity;
            }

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
            // Unlike Harasser, this goblin refreshes its nearest point every frame.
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
                // The wolf is released before the rider is destroyed, so the rider's route is
                // still available to hand over.
                SetFuryWolf();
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
                    // A hit lands only when tipoGobinsRango is 0, and each hit also raises the
                    // wolf's damage bonus by damagePerHitUpgrade.
                    if (tipoGobinsRango == 0)
                    {
                        enemyAttacking.GetComponent<Enemy>().Hit(damage);
                        wolf.GetComponent<OnlyWolf>().AddDamageUpgrade(damagePerHitUpgrade);
                        CountTotalDamage();
                        canAttack = false;
                    }
                }
                else
                {
                    return;
                }
            }
            // Checked right after a hit, so the cooldown starts counting in that frame. It only
            // advances while the rider stays in the attack state with attacking set.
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

    public int GetPorcentHp()
    {
        // Truncated whole percentage; for example, 45 of 60 hp gives 75.
        return (int)((hp * 100) / initHp);
    }

    void SetSpeedUpgrade()
    {
        float lostHp = initHp - hp;
        // The lost hp, as a whole percent, becomes the speed buff; starting from 200 hp, at 150 hp
        // the buff is 25.
        int actualUpgrade = (int)((lostHp * 100) / initHp);
        if(actualUpgrade != velocityUpgrade)
        {
            // The old buff is removed with a matching debuff before the new one is added, so only
            // the current percentage is applied.
            AddDebuffVelocity(velocityUpgrade);
            velocityUpgrade = actualUpgrade;
            AddVelocityBuff(velocityUpgrade);
        }
    }

    float Mapeo(float value, float inMin, float inMax, float outMin, float outMax)
    {
        // Linear remap from one range to another; for example, 5 in 0..10 mapped to 0..100 gives
        // 50.
        return (value - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
    }

    void SetFuryWolf()
    {
        // Unparenting first keeps the wolf alive when the rider object is destroyed.
        wolf.GetComponent<OnlyWolf>().transform.parent = null;
        wolf.GetComponent<OnlyWolf>().SetFuryState(pathObject, nextPoint, wayPoints, wayPointIndex, nearEnemy);
        
    }

    public int GetwayPointIndex()
    {
        return wayPointIndex;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.name == "StopGoblinMove" && collision is BoxCollider2D)
        {
            // Reaching a gate or barricade stop point removes the rider at once, but the wolf is
            // still released first.
            if(collision.transform.parent.name == "Gate" || collision.transform.parent.name == "barricade")
            {
                
                SetFuryWolf();
                Destroy(gameObject);
            }
        }
    }

}
