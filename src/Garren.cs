using UnityEngine;

/// <summary>
/// Hero that patrols a path, fights goblins in melee, and replaces a normal hit with HabilityDamage
/// whenever the ability timer has filled.
/// </summary>
public class Garren : HumanHero
{
    /// <summary>
    /// Tiempo de cooldown.
    /// </summary>
    public float HabilityCooldown;
    /// <summary>
    /// Daño del ataque.
    /// </summary>
    public float HabilityDamage;

    /// <summary>
    /// Daño inicial del heroe.
    /// </summary>
    private float initDamage;
    /// <summary>
    /// Temproizador para llamar a la habilidad.
    /// </summary>
    private float timerHability;

    /// <summary>
    /// Referencia para desactivar el box collider el destruirse.
    /// </summary>
    GameObject centerSpawn;


    /// <summary>
    /// Inicializa.
    /// </summary>
    void Start()
    {
        enemyComponent = GetComponent<Enemy>();
        animatorComponent = GetComponent<Animator>();

        centerSpawn = GameObject.Find("SpawnCenter");
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        hpMax = hp;

        // Base damage and speed are stored at start so later changes can be restored.
        initDamage = GetComponent<Garren>().damage;
        initVelocity = velocity;

        // A patrol path overrides the single destiny point; without both it falls back to the
        // nearest patrol point.
        if (destinyPoint != null && pathPatrol == null)
        {
            destinyPosition = new Vector3(destinyPoint.position.x + randomValue(), destinyPoint.position.y + randomValue(), destinyPoint.position.z);
        }
        else
        {
            FindNearPoint();
        }
    }

    /// <summary>
    /// Si el nivel esta pausado lo desactiva el animator y si no ejecuta la maquina de estados. Comprueba la vida del enemigo, si esta a 0 sale del juego, si el enemigo esta en su posicion de destino desactiva el trigger.
    /// </summary>
    void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            if (enemyComponent.hp <= 0.0f)
            {
                // The hero dying sets the level's win condition flag and removes the hero.
                LevelState.winCondition = true;
                Destroy(gameObject);
            }

            if (animatorComponent != null)
            {
                if (!animatorComponent.enabled)
                {
                    animatorComponent.enabled = true;
                }
            }

            // The nearest patrol point is recomputed every frame.
            FindNearPoint();

            // Below y = -315 the SpawnCenter box collider is switched off.
            if (this.transform.position.y <= -315f)
            {
                centerSpawn.GetComponent<BoxCollider>().enabled = false;
            }

            if (GetcurrentState() == iddleState)
            {
                if (enemyComponent.target != null)
                {
                    SetState(moveTargetState);
                    move = true;
                }
                else if (move == true)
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
                AttackCoolDownTimer();
            }

            // The ability timer only runs while the game is not paused, whatever the state.
            Hablitytimer();
        }
        else
        {
            if (animatorComponent != null)
            {
                if (animatorComponent.enabled)
                {
                    animatorComponent.enabled = false;
                }
            }
        }

    }

    /// <summary>
    /// Temproizador de la habilidad.
    /// </summary>
    public void Hablitytimer()
    {
        // Capped by only adding below HabilityCooldown, so it stays near the threshold until the
        // special is used.
        if (timerHability < HabilityCooldown)
        {
            timerHability += Time.deltaTime;
        }
    }

    /// <summary>
    /// Pasado el tiempo de enfriamiento ataca con la habilidad si esta lista o con el ataque normal.
    /// </summary>
    public void AttackCoolDownTimer()
    {
        if (enemyComponent.target == null)
        {
            if (pathPatrol != null)
            {
                FindNearPoint();
            }
            moveToEnemy = true;
            move = true;

            SetState(iddleState);
        }
        else if (enemyComponent.attacking == true && moveToEnemy == false)
        {
            if (canAttack == true)
            {
                if (enemyComponent.target != null)
                {
                    // The special attack consumes a normal attack slot and shares the same
                    // attackCoolDown.
                    if (timerHability >= HabilityCooldown)
                    {
                        SpecialAttack();
                    }
                    else
                    {
                        NormalAttack();
                    }
                    canAttack = false;
                }
                else
                {
                    return;
                }
            }

            if (canAttack == false)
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
    /// Ataque normal manda el daño en concreto.
    /// </summary>
    public void NormalAttack()
    {
        enemyComponent.target.GetComponent<Goblin>().Hit(damage, 1);
    }

    /// <summary>
    /// Ataque especial que aplica el daño de la habilidad y reinicia su temporizador.
    /// </summary>
    public void SpecialAttack()
    {
        enemyComponent.target.GetComponent<Goblin>().Hit(HabilityDamage, 1);
        timerHability = 0.0f;
    }

   /// <summary>
   /// Cambia el tipo de ataque de los goblins que entran en el trigger.
   /// </summary>
   /// <param name="collision">El Collider2D que entra</param>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            // Goblins entering the hero's trigger switch to attack type 2.
            collision.GetComponent<Goblin>().typeAttack = 2;
        }
    }


}
