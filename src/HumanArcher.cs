using UnityEngine;

/// <summary>
/// Archer driven by an int state machine: idle, move to its destiny point, move to target, attack;
/// stop and die states are only set, not handled in Update.
/// </summary>
public class HumanArcher : MonoBehaviour
{
    /// <summary>
    /// Indica el estado iddle para la maquina de estados.
    /// </summary>
    internal int iddleState = 0;
    /// <summary>
    /// Asigna la velocidad.
    /// </summary>
    public float velocity;
    /// <summary>
    /// Asgina el daño de ataque.
    /// </summary>
    public float damage;
    /// <summary>
    /// Asigna la penetracion de armadura.
    /// </summary>
    public float armorPenetration;
    /// <summary>
    /// Asigna el tiempo de cooldown.
    /// </summary>
    public float attackCoolDown = 1.0f;
    /// <summary>
    /// Asigna el prefab de la flecha.
    /// </summary>
    public GameObject arrowPrefab;
    /// <summary>
    /// Asigna el punto de spawn.
    /// </summary>
    public Transform firePoint;
    /// <summary>
    /// Asgina la velocidad de la flecha.
    /// </summary>
    public float velocityArrow;
    /// <summary>
    /// Estado actual en la maquina de estados.
    /// </summary>
    public int currentState;
    /// <summary>
    /// Estado anterior en la maquina de estados.
    /// </summary>
    public int beforeState;
    /// <summary>
    /// Transforma cercano para centrarse en el.
    /// </summary>
    public Transform nearEnemy;
    /// <summary>
    /// flag para controlar el informe de posicion si no hay un enemigo.
    /// </summary>
    public bool enemyAssign = false;
    /// <summary>
    /// variable temporizador del ataque.
    /// </summary>
    internal float attackTimer;
    /// <summary>
    /// flag que devuelve si el esta atacando o no.
    /// </summary>
    public bool attacking = false;
    /// <summary>
    /// Pilla el trnasfomrm de un enemigo en cuestion.
    /// </summary>
    public Transform enemyAttacking;
    /// <summary>
    /// Asigna el transform de destino.
    /// </summary>
    public Transform destinyPoint;
    /// <summary>
    /// Asigna un rango de destino poara aleatorizarlo.
    /// </summary>
    public float destinyRange;
    /// <summary>
    /// Metemos la pocision de destino.
    /// </summary>
    internal Vector3 destinyPosition;
    /// <summary>
    /// Flaga de movimiento por si no hay un enemigo a la vista.
    /// </summary>
    public bool move;

    /// <summary>
    /// Estado de movimiento a la posicion de destino.
    /// </summary>
    internal int moveSpawnState = 1;
    /// <summary>
    /// Estado de movimiento a un target.
    /// </summary>
    internal int moveTargetState = 2;
    /// <summary>
    /// Estado de ataque al target.
    /// </summary>
    internal int attackTargetState = 3;
    /// <summary>
    /// Estado de decision para decir si para el ataque o sigue trasladandose a la posicion de destino.
    /// </summary>
    internal int stopAttackState = 4;
    /// <summary>
    /// Estado de muerte.
    /// </summary>
    internal int dieState = 5;
    /// <summary>
    /// Flag del ataque que controla si se acerca o ataca.
    /// </summary>
    internal bool moveToEnemy = true;
    /// <summary>
    /// Flag que decide si puede atacar.
    /// </summary>
    internal bool canAttack = true;
    /// <summary>
    /// Referencia de la velocidad inicial por si esta cambia.
    /// </summary>
    private float initVelocity;
    /// <summary>
    /// Referencia a la instancia de LevelState.
    /// </summary>
    private LevelState levelState;
    /// <summary>
    /// Referencia al componente Animator.
    /// </summary>
    private Animator animatorComponent;

    /// <summary>
    /// Inicializa los valores.
    /// </summary>
    void Start()
    {
        animatorComponent = GetComponent<Animator>();
        initVelocity = velocity;

        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();

        if (destinyPoint != null)
        {
            // The destiny point gets a random offset in each axis so several archers do not stand
            // on the same spot.
            destinyPosition = new Vector3(destinyPoint.position.x + randomValue(), destinyPoint.position.y + randomValue(), destinyPoint.position.z);
        }
    }

    /// <summary>
    /// Si el nivel esta pausado estara en idle, si no cumple ese requisito tiene las maquinas de estado para guiar su comportamiento.
    /// </summary>
    void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            if (animatorComponent != null)
            {
                if (!animatorComponent.enabled)
                {
                    animatorComponent.enabled = true;
                }
            }

            // A target always takes priority over walking back to the destiny point.
            if (GetcurrentState() == iddleState)
            {
                if (GetComponent<Enemy>().target != null)
                {
                    SetState(moveTargetState);
                    move = true;
                }
                else if (move && destinyPoint != null)
                {
                    SetState(moveSpawnState);
                }

            }
            else if (GetcurrentState() == moveSpawnState)
            {
                if (GetComponent<Enemy>().target != null)
                {
                    SetState(moveTargetState);
                }
                else if(destinyPoint != null)
                {
                    MoveToSpawnPoint(destinyPosition);
                }
            }
            else if (GetcurrentState() == moveTargetState)
            {
                if (GetComponent<Enemy>().target != null)
                {
                    // The archer shoots from where it is instead of walking closer, because
                    // moveToEnemy is cleared before attacking.
                    moveToEnemy = false;
                    AttackEnemy();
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
        } else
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
    /// Metodo que traslada a la unidad a su destino y centra la pocision del collider en cuestion.
    /// </summary>
    /// <param name="aDestiny"></param>
    public void MoveToSpawnPoint(Vector3 aDestiny)
    {
        // localPosition is compared with a world destination, so this only matches when the archer
        // has no moved parent.
        Vector3 diff = aDestiny - transform.localPosition;
        float movePos = velocity * Time.deltaTime;
        // Arriving within one frame's step snaps to idle without the last small move, so it never
        // overshoots.
        if (diff.magnitude <= movePos)
        {
            move = false;
            SetState(iddleState);
        }
        else
        {
            move = true;
        }
        if (move)
        {
            transform.Translate(diff.normalized * movePos, Space.World);
        }
    }

    /// <summary>
    /// Metodo de movimiento que calcula la distancia con el enemigo objetivo y camina hasta estar en rango, en ese caso cambiar de estado a atacando.
    /// </summary>
    /// <param name="aDestiny"></param>
    public void MovementTarget(Transform aDestiny)
    {
        if (aDestiny != null)
        {
            Vector3 diff = aDestiny.position - transform.localPosition;
            float movePos = velocity * Time.deltaTime;
            if (diff.magnitude > movePos && moveToEnemy)
            {
                transform.Translate(diff.normalized * movePos, Space.World);
            }
            else
            {
                moveToEnemy = false;
                SetState(attackTargetState);
            }
        }
        else
        {
            // With no target left the archer is flagged to walk back to its point.
            move = true;
        }
    }

    /// <summary>
    /// Asigna el punto de destino
    /// </summary>
    /// <param name="aDestinyPoint"></param>
    public void setDestinyPoint(Transform aDestinyPoint)
    {
        destinyPoint = aDestinyPoint;
    }

    /// <summary>
    /// Asigna un rango de destino al destino para que no este tan estatico el objetivo.
    /// </summary>
    /// <param name="aDestinyRange"></param>
    public void setDestinyRange(float aDestinyRange)
    {
        destinyRange = aDestinyRange;
    }

    /// <summary>
    /// Pone la velocidad incial a la velocidad cuando toque.
    /// </summary>
    public void SetInitVelocity()
    {
        velocity = initVelocity;
    }

    /// <summary>
    /// Coge un valor aleatorio en el rango.
    /// </summary>
    /// <returns></returns>
    float randomValue()
    {
        // Offset magnitude is in 0..destinyRange with a random sign, so the result spans
        // -destinyRange..destinyRange.
        float aux = Random.Range(0, destinyRange);

        if (Random.Range(0, 2) == 0)
        {
            aux = aux * -1;
        }

        return aux;
    }
    
    /// <summary>
    /// Metodo que cambia el estado y guarda el estado anterior.
    /// </summary>
    /// <param name="aState"></param>
    internal void SetState(int aState)
    {
        // beforeState is not overwritten when re-entering the state already recorded as previous.
        if (beforeState != aState)
        {
            beforeState = currentState;
        }
        if (currentState != aState)
        {
            currentState = aState;
        }

        if (aState == moveSpawnState)
        {
            move = true;
        }
        if (aState == moveTargetState)
        {
            // Entering the move-to-target state runs one attack step at once, which can drop
            // straight back to idle if the target is gone.
            AttackEnemy();
        }

    }
    /// <summary>
    /// Metodo que devuelve el estado actual.
    /// </summary>
    /// <returns></returns>
    public int GetcurrentState()
    {
        return currentState;
    }

    /// <summary>
    /// Ataca al enemigo si tiene cooldown disponible.
    /// </summary>
    public void AttackEnemy()
    {
        AttackCoolDownTimer();
    }

    /// <summary>
    /// Si no tiene objetivo se mueve de nuevo, lo mismo pasa si no esta atacando y si esta preparado para atacar ataca. En estado de cooldown pasa el tiempo.
    /// </summary>
    public void AttackCoolDownTimer()
    {
        // Losing the target resets moveToEnemy so the next approach starts with walking again.
        if (GetComponent<Enemy>().target == null)
        {
            moveToEnemy = true;

         
            SetState(iddleState);
        }
        else if(GetComponent<Enemy>().attacking == true && moveToEnemy == false)
        {
            // Fires on the first ready frame, then counts attackCoolDown seconds before the next
            // shot.
            if (canAttack == true)
            {
                if (GetComponent<Enemy>().target != null)
                {
                    Shoot(GetComponent<Enemy>().target.transform);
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
    /// Lanza la flecha hacia el objetivo.
    /// </summary>
    /// <param name="aTarget">Objetivo al cual moverse.</param>
    void Shoot(Transform aTarget)
    {
        Vector3 diff = aTarget.transform.position - transform.position;

        float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;

        GameObject aux = Instantiate(arrowPrefab, firePoint.position, Quaternion.AngleAxis(angle, Vector3.forward));
        HumanArrow arrowInst = aux.GetComponent<HumanArrow>();
        if (arrowInst != null)
        {
            arrowInst.setTarget(aTarget, velocityArrow, damage, armorPenetration);
        }
    }

    /// <summary>
    /// metodo para hacer un set del estado de reposo.
    /// </summary>
    public void SetIddleState()
    {
        SetState(iddleState);
    }
    /// <summary>
    /// Metodo para hacer un set del estado de moviemiento a la posicion de spawn.
    /// </summary>
    public void SetMoveSpawnState()
    {
        SetState(moveSpawnState);
    }

    /// <summary>
    /// Metodo para hacer un set del estado de movimiento a un determinado objetivo.
    /// </summary>
    public void SetMoveTargetState()
    {
        SetState(moveTargetState);
    }

    /// <summary>
    /// Metodo para hacer un set del estado de ataque a un objetiivo.
    /// </summary>
    public void SetAttackTargetState()
    {
        SetState(attackTargetState);
    }

    /// <summary>
    /// Metodo para hacer un set del estado de decicion para parar el ataque.
    /// </summary>
    public void SetStopAttackState()
    {
        SetState(stopAttackState);
    }

    /// <summary>
    /// Metodo para hacer un set del estado de muerte.
    /// </summary>
    public void SetDieState()
    {
        SetState(dieState);
    }

    /// <summary>
    /// getters y setters de los diferentes metodos.
    /// </summary>
    /// <returns>Devuelve un estado.</returns>
    public int GetIddleState()
    {
        return iddleState;
    }

    /// <summary>
    /// Getter y setter.
    /// </summary>
    /// <returns>Devuelve el estado de movimiento a la posicion de spwaneo.</returns>
    public int GetMovePointState()
    {
        return moveSpawnState;
    }

    /// <summary>
    /// Getter y setter.
    /// </summary>
    /// <returns>Devuelve el estado de movimiento hacia un objetivo.</returns>
    public int GetMoveTargetState()
    {
        return moveTargetState;
    }

    /// <summary>
    /// Getter y setter.
    /// </summary>
    /// <returns>Devuelve el estado de ataque hacia un objetivo.</returns>
    public int GetAttackTargetState()
    {
        return attackTargetState;
    }

    /// <summary>
    /// Getter y setter.
    /// </summary>
    /// <returns>Devuelve el estado de decicion de parar el ataque.</returns>
    public int GetStopAttackState()
    {
        return stopAttackState;
    }

    /// <summary>
    /// Getter y setter.
    /// </summary>
    /// <returns>Devuelve el estado de muerte.</returns>
    public int GetDieState()
    {
        return dieState;
    }
}
