using UnityEngine;
/// <summary>
/// CLasse Generica para os humanos inimigos, e qalquer torre que atire flechas.
/// </summary>
public class Enemy : MonoBehaviour
{
    //Todos os tipos de inimigos
    public int typeEnemy;
    /// <summary>
    /// Values of typeEnemy: Basic is a structure (tower, barricade); the gate and the fighters are 1.
    /// </summary>
    public static class TypeEnemy
    {
        public const int Basic = 0;
    }
    public float defence;
    public float velocity;
    public float damage;
    public float hp;
    public string nameObject;
    public float attackCoolDown;

    internal float initVelocity;
    internal bool attacking;
    internal Transform target;
    internal bool goblinAttackingMe;
    internal bool isRange;
    internal float hpMax;
    internal LevelState levelState;
    internal Animator animatorComponent;
    public bool hitCatapult;

    private void Start()
    {
        animatorComponent = GetComponent<Animator>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        // hpMax keeps the inspector value for health ratios; subclasses with their own Start must
        // set it or it stays 0.
        hpMax = hp;
    }

    private void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            if (animatorComponent != null && animatorComponent.enabled == false)
            {
                animatorComponent.enabled = true;
            }

            if (animatorComponent)
            {
                // Requires a HumanManager whenever an Animator exists.
                goblinAttackingMe = GetComponent<HumanManager>().goblinAttackingMe;
            }
        }
        else if (animatorComponent != null && animatorComponent.enabled == true)
        {
            animatorComponent.enabled = false;
        }
    }
    /// <summary>
    /// Metodo generico para receber dano.
    /// </summary>
    public virtual void Hit(float aDamage)
    {
        if (defence == 0)
        {
            // Abs means negative damage still lowers hp and never heals.
            hp -= Mathf.Abs(aDamage);

        }
        else
        {
            // Defence is the percentage blocked, as 40 damage with defence 25 removes 30.
            hp-= Mathf.Abs(aDamage - (aDamage * defence / 100));
        }
        
        // Objects with an Animator are left alive so their death can be handled elsewhere.
        if (hp <= 0 && !animatorComponent)
        {
            Destroy(this.gameObject);
        }
    }

    public virtual void HitCatapult(float aDamage)
    {
        // A Basic enemy is never flagged as hit by the catapult.
        if (typeEnemy != TypeEnemy.Basic)
        {
            hitCatapult = true;
        }

        if (defence == 0)
        {
            hp -= Mathf.Abs(aDamage);

        }
        else
        {
            hp -= Mathf.Abs(aDamage- (aDamage * defence / 100));
        }

        if (hp <= 0 && !animatorComponent)
        {
            Destroy(this.gameObject);
        }
    }

    public void AttackTarget(Transform aTarget)
    {
        target = aTarget;
        attacking = true; 
    }

    public float GetHpMax()
    {
        return hpMax;
    }
}
