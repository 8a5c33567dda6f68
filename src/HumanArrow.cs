using UnityEngine;

/// <summary>
/// Arrow that homes on a goblin; if the goblin disappears it finishes flying to where it was first
/// aimed and lingers before being destroyed.
/// </summary>
public class HumanArrow : MonoBehaviour
{
    /// <summary>
    /// Target al cual se mover la flecha
    /// </summary>
    Transform target;
    /// <summary>
    /// Velocidad de la flecha
    /// </summary>
    float velocity;
    /// <summary>
    /// Daño de la flecha.
    /// </summary>
    int damage;

    /// <summary>
    /// Metemos la posicion a la que ha ido.
    /// </summary>
    Vector3 targetPosition;

    /// <summary>
    /// Hace que gire la flechal
    /// </summary>
    private float turnSpeed = 5f;

    /// <summary>
    /// Penetracion de armadura.
    /// </summary>
    private float armorPenetration;
    /// <summary>
    /// Referencia al LevelState.
    /// </summary>
    LevelState levelState;
    /// <summary>
    /// Componente del animator.
    /// </summary>
    Animator animatorComponent;

    /// <summary>
    /// Inicializa parametros.
    /// </summary>
    void Start()
    {
        animatorComponent = GetComponent<Animator>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
    }

    /// <summary>
    /// Si el nivel esta pausado no se movera y sn no cumple ese requisito se movera y se destruira al llegar a su destino.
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

            // Target destroyed in flight: fly to the position saved at launch instead of losing
            // the arrow.
            if(target == null)
            {
                Vector3 diff = targetPosition - transform.position;
                float moveMagnitud = velocity * Time.deltaTime;
                if (diff.magnitude > moveMagnitud)
                {
                    transform.Translate(diff.normalized * moveMagnitud, Space.World);
                    var AngleRad = Mathf.Atan2(diff.y, diff.x);
                    var angle = AngleRad * Mathf.Rad2Deg;
                    // Rotation eases towards the travel direction at turnSpeed per second rather
                    // than snapping.
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, 0, angle), turnSpeed * Time.deltaTime);
                }
                else
                {
                    if (!GetComponent<SpriteOrder>().enabled)
                    {
                        GetComponent<SpriteOrder>().enabled = true;
                    }
                    // Reached every frame while resting at the spot, so Invoke is queued again
                    // each frame; the first call destroys the arrow after 3 seconds.
                    Invoke("DestroyArrow", 3.0f);
                }

                return;
            }

            // Aims 45 units above the goblin's pivot.
            Vector3 targetPos = new Vector3(target.position.x, target.position.y + 45, target.position.z);

            Vector3 targetDirection = targetPos - transform.position;
            float movement = velocity * Time.deltaTime;
            if (targetDirection.magnitude <= movement)
            {
                HitTarget();
                return;
            }

            transform.Translate(targetDirection.normalized * movement, Space.World);
          
            var rotationZ = Mathf.Atan2(targetDirection.y, targetDirection.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, 0, rotationZ), turnSpeed * Time.deltaTime);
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
    /// Destruye la flecha.
    /// </summary>
    void DestroyArrow()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Aplca el daño, destryulo el GameObject.
    /// </summary>
    void HitTarget()
    {
        target.GetComponent<Goblin>().HitPenetration(damage, armorPenetration);
        Destroy(gameObject);
    }


    internal void setTarget(Transform aTarget, float velocityArrow, float aDamage, float aArmorPenetration)
    {
        target = aTarget;
        targetPosition = aTarget.position;
        velocity = velocityArrow;
        // Damage is truncated to an int, so 7.9 becomes 7.
        damage = (int)aDamage;
        armorPenetration = aArmorPenetration;
    }
 
}
