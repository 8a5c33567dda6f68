/*
 * Projectile that homes on a goblin, aiming 45 units above its position, and calls the Goblin's
 * Hit once the target is within one frame's travel. If the target is destroyed or tagged Die, the
 * arrow flies instead to the position recorded in setTarget. There it enables SpriteOrder and is
 * destroyed three seconds later.
 */
using UnityEngine;

public class GodArrow : MonoBehaviour
{
    private Transform target;

    private float velocity;
    private int damage;
    private Vector3 targetPosition;
    /// <summary>
    /// Rotation eases toward the travel direction by this factor times deltaTime each frame instead
    /// of snapping.
    /// </summary>
    float turnSpeed = 5;
    LevelState levelState;
    Animator animatorComponent;
    

    private void Start()
    {
        animatorComponent = GetComponent<Animator>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
    }

    private void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            if (animatorComponent != null && animatorComponent.enabled == false)
            {
                animatorComponent.enabled = true;
            }
            if (target == null || target.tag == "Die")
            {
                Vector3 direction = targetPosition - transform.position;
                float distanceThisFrame = velocity * Time.deltaTime;
                // The arrow moves only while more than one frame's distance remains: at velocity
                // 300 and a 0.02 s frame, the threshold is 6 units.
                if (direction.magnitude > distanceThisFrame)
                {
                    transform.Translate(direction.normalized * distanceThisFrame, Space.World);
                    float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, 0, angle), turnSpeed * Time.deltaTime);
                }
                else
                {
                    if (GetComponent<SpriteOrder>().enabled == false)
                    {
                        GetComponent<SpriteOrder>().enabled = true;
                    }

                    Invoke("DestroyArrow", 3f);
                }
                return;
            }
            Vector3 targetDirection = new Vector3(target.position.x, target.position.y + 45, target.position.z) - transform.position;
            float movement = velocity * Time.deltaTime;
            // The hit triggers when the remaining distance fits in this frame's step, so a fast
            // arrow cannot overshoot the target.
            if (targetDirection.magnitude <= movement)
            {
                HitTarget();
                return;
            }
            transform.Translate(targetDirection.normalized * movement, Space.World);
            float rotationZ = Mathf.Atan2(targetDirection.y, targetDirection.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, 0, rotationZ), turnSpeed * Time.deltaTime);
        }
        else if (animatorComponent != null && animatorComponent.enabled == true)
        {
            animatorComponent.enabled = false;
        }
    }

    private void DestroyArrow()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Sets only the target; velocity and damage keep their default 0 unless the three-argument
    /// overload is used.
    /// </summary>
    public void setTarget(Transform aTarget)
    {
        target = aTarget;
        targetPosition = aTarget.position;
    }

    void HitTarget()
    {
        // Passes the integer damage and 0 as the second argument.
        target.GetComponent<Goblin>().Hit(damage, 0);
        Destroy(this.gameObject);
    }

    internal void setTarget(Transform aTarget, float velocityArrow, float aDamage)
    {
        target = aTarget;
        targetPosition = aTarget.position;
        velocity = velocityArrow;
        // The cast drops the fraction: 12.7 becomes 12.
        damage = (int)aDamage;
    }
}
