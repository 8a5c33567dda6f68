using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tower that picks goblins entering its trigger, keeps them in a list and fires an arrow at the
/// current target at most once per attackCoolDown.
/// </summary>
public class GodTower : Enemy
{
    /// <summary>
    /// Asigna el prefab de la flecha.
    /// </summary>
    public GameObject arrowPrefab;
    /// <summary>
    /// Asigna el punto de disparo.
    /// </summary>
    public Transform firePoint;
    /// <summary>
    /// Llenar con la velocidad de la flecha.
    /// </summary>
    public float velocityArrow;

    /// <summary>
    /// temporizador del ataque.
    /// </summary>
    private float attackTimer;
    /// <summary>
    /// Pilla la componente animator.
    /// </summary>
    Animator anim;
    /// <summary>
    /// Tiempo para poder disparar.
    /// </summary>
    float timerShoot;
    /// <summary>
    /// lista de los objetivos detectados.
    /// </summary>
    List<Transform> goblins = new List<Transform>();
    /// <summary>
    /// Variable que comprueba si puede atacar (true = puede atacar)
    /// </summary>
    bool canAttack = true;
    
    /// <summary>
    /// Inicia las referencias y componentes.
    /// </summary>
    void Start()
    {
        anim = GetComponentInChildren<Animator>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        hpMax = hp;
    }

    /// <summary>
    /// Detiene o arranca la torre dependiendo si el nivel esta pausado o no.
    /// </summary>
    void Update()
    {
        // While the level is paused the tower neither counts its cooldown nor shoots, and its
        // animator is frozen.
        if (levelState != null && !levelState.gamePaused)
        {
            // The cooldown advances before Attack so a shot allowed this frame can fire in the
            // same Update.
            CdAttack();

            if (GetComponent<Animator>() != null)
            {
                if (!GetComponent<Animator>().enabled)
                {
                    GetComponent<Animator>().enabled = true;
                }
            }

            // Dead or tagged "Die" entries are pruned first so Attack never picks one as the new
            // target.
            UpdateList();

            //Mientras no se hayan cumplido las condiciones de fin de partida la torre podra atacar.
            if (goblins != null && !levelState.GetWinConditionState())
            {
                Attack();
            }
       
        }
        else
        {
            if (GetComponent<Animator>() != null)
            {
                if (GetComponent<Animator>().enabled)
                {
                    GetComponent<Animator>().enabled = false;
                }
            }
        }

    }

    /// <summary>
    /// Comprueba los objetivos de la lista y quita los que no existen o estan muriendo.
    /// </summary>
    void UpdateList()
    {
        // Walking back from the end, a removal shifts no entry still to be checked, so the list
        // is clean in one pass.
        for (int i = goblins.Count - 1; i >= 0; i--)
        {
            if (goblins[i] == null || goblins[i].tag == "Die")
            {
                goblins.Remove(goblins[i]);
            }
        }
    }

    /// <summary>
    /// Selecciona un target y comienza el ataque
    /// </summary>
    void Attack()
    {
        // A new target is taken only when there is none or it is dying; the oldest entry in the
        // list wins.
        if (target == null || target.tag == "Die") 
        {
            if (goblins.Count > 0)
            {
                AttackTarget(goblins[0]);
            }
        }

        if (target != null && target.tag != "Die")
        {
            if (canAttack)
            {
                if (anim != null)
                {
                    anim.SetBool("Shoot", true);
                }
                // timerShoot is a wind-up: the shot leaves half a second after the shoot animation
                // starts, then the cooldown begins.
                timerShoot += Time.deltaTime;

                if (timerShoot >= 0.5f)
                {
                    Shoot();
                    canAttack = false;
                    timerShoot = 0;
                }
            }
        }
        else
        {
            // The animation stops only once the list is empty, not merely when the current target
            // is lost.
            if (goblins.Count <= 0)
            {
                timerShoot = 0;
                anim.SetBool("Shoot", false);
            }
        }
    }

    /// <summary>
    /// Comprueba el cooldown
    /// </summary>
    void CdAttack()
    {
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

    /// <summary>
    /// Lanza la flecha hacia el objetivo y reproduce el sonido del disparo.
    /// </summary>
    void Shoot()
    {
        Vector3 diff = target.transform.position - transform.position;

        float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;

        // The arrow is spawned already rotated to face the target, angle measured from the +x axis
        // in degrees.
        GameObject aux = Instantiate(arrowPrefab, firePoint.position, Quaternion.AngleAxis(angle, Vector3.forward));
        GodArrow arrowInst = aux.GetComponent<GodArrow>();
        if (arrowInst != null)
        {
            arrowInst.setTarget(target, velocityArrow, damage);
            if (Random.Range(0, 2) == 1)
            {
                FindObjectOfType<AudioManager>().PlayFx("Arrow_01");
            }
            else
            {
                FindObjectOfType<AudioManager>().PlayFx("Arrow_02");
            }
        }
    }

    /// <summary>
    /// Restando nuestro daño a la vida
    /// </summary>
    /// <param name="aDamage"></param>
    public override void Hit(float aDamage)
    {
        // defence is a percentage; with defence 25 a 40 damage hit removes 40 - 10 = 30 hp.
        if (defence == 0)
        {
            hp -= aDamage;
        }
        else
        {
            hp -= aDamage - (aDamage * (defence/100));
        }
    }
    /// <summary>
    /// Mete la posicion de destino a una lista a la que apuntar.
    /// </summary>
    /// <param name="collision">Recibe el objeto que entra en el trigger.</param>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            goblins.Add(collision.transform);
        }

    }
    /// <summary>
    /// Quita la posicion de la lista.
    /// </summary>
    /// <param name="collision">El objeto que sale del trigger.</param>
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            goblins.Remove(collision.transform);
            // Clearing target on any goblin leaving the range makes Attack pick goblins[0] again
            // on the next frame.
            target = null;
        }
    }

}
