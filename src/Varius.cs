/*
 * Runs the same state loop as HumanHero with two differences. Start skips the unconditional
 * FindNearPoint call before choosing a destination. Going from idle to the target state also sets
 * move, and the patrol branch moves without setting move first.
 */
using UnityEngine;

/// <summary>
/// Variant of HumanHero with its own Start and Update; it patrols and fights through HumanHero's
/// attack and cooldown.
/// </summary>
public class Varius : HumanHero
{
    // Start is called before the first frame update
    void Start()
    {
        enemyComponent = GetComponent<Enemy>();
        animatorComponent = GetComponent<Animator>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        hpMax = hp;
        initVelocity = velocity;

        // With destinyPoint and no path the scattered point is used; otherwise FindNearPoint reads
        // pathPatrol, which must be assigned by then.
        if (destinyPoint != null && pathPatrol == null)
        {
            destinyPosition = new Vector3(destinyPoint.position.x + randomValue(), destinyPoint.position.y + randomValue(), destinyPoint.position.z);
        }
        else
        {
            FindNearPoint();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(levelState != null && !levelState.gamePaused)
        {
            CdAttack();

            if(animatorComponent != null && !animatorComponent.enabled)
            {
                animatorComponent.enabled = true;
            }

            // Runs every unpaused frame, so passing the last waypoint raises the lose flag and
            // destroys this object.
            FindNearPoint();

            if(GetcurrentState() == iddleState)
            {
                if(enemyComponent.target != null)
                {
                    SetState(moveTargetState);
                    // move stays set so that a later return to idle resumes patrol.
                    move = true;
                }
                else if(move)
                {
                    SetState(movePointPatrol);
                }
            }
            else if(GetcurrentState() == movePointPatrol)
            {
                if(enemyComponent.target != null)
                {
                    SetState(moveTargetState);
                }
                else
                {
                    MoveToSpawnPoint(destinyPosition);
                }
            }
            else if(GetcurrentState() == moveTargetState)
            {
                if(enemyComponent.target != null)
                {
                    MovementTarget(enemyComponent.target);
                }
                else
                {
                    SetState(movePointPatrol);
                }
            }
            else if(GetcurrentState() == attackTargetState)
            {
                // HumanHero.AttackCoolDownTimer deals the hit under the cooldown and falls back to
                // idle once the target is gone.
                AttackEnemy();
            }
        }
        else
        {
            if(animatorComponent != null && animatorComponent.enabled)
            {
                animatorComponent.enabled = false;
            }
        }
    }
}
