/*
 * Moves a projectile toward a target given through setTarget on each unpaused frame, turning it to
 * face its direction of travel, and applies damage when it arrives. If the target is gone or
 * tagged "Die", the arrow flies to the position recorded when the target was set, enables its
 * SpriteOrder there and schedules its own destruction three seconds later. While LevelState
 * reports a pause, the Animator is disabled and nothing moves. The Animator is switched back on at
 * the next unpaused frame.
 */
using UnityEngine;

public class GoblinArrow : MonoBehaviour {
    
    private Transform target; 
    private float velocity;
    /// <summary>
    /// Multiplies Time.deltaTime to give the Slerp fraction for each frame. At 60 fps, 5 × 0.0167 ≈
    /// 0.083 of the remaining rotation is closed per frame.
    /// </summary>
    private float turnSpeed = 5.0f;
    
    private int damage;
    public GameObject explotionBulletEffect;
    /// <summary>
    /// Snapshot of the target's position at setTarget time. It does not follow the target, and it
    /// is the fallback destination once the target is null or dying.
    /// </summary>
    private Vector3 targetPosition;
    private LevelState levelState;
    private Vector3 direction;


    private Animator animatorComponent;

    // Start is called before the first frame update
    void Start() {
        this.animatorComponent = this.GetComponent<Animator>();

        // GameObject.Find runs only once. If it fails, levelState stays null and Update skips all
        // movement.
        this.levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
    }

    // Update is called once per frame
    void Update() {
        
        if(this.levelState != null && !this.levelState.gamePaused) {
            
            if(this.GetComponent<Animator>() != null && !this.GetComponent<Animator>().enabled) {
                this.GetComponent<Animator>().enabled = true;
            }



            // Unity's overloaded null check also treats a destroyed target as null, so this branch
            // covers both destroyed and dying targets.
            if(this.target == null || this.target.tag == "Die") {
                this.direction = this.targetPosition - transform.position;

                float distanceThisFrame = velocity * Time.deltaTime;
                // The step length is velocity × deltaTime, for example 300 × 0.02 = 6 units. While
                // more than one step remains the arrow advances; otherwise it counts as landed.
                if (this.direction.magnitude > distanceThisFrame) {
                    transform.Translate(this.direction.normalized * distanceThisFrame, Space.World);
                    // Atan2 gives the world angle about Z in degrees, so the sprite faces its
                    // travel direction when its zero-rotation heading is +X.
                    float angle = Mathf.Atan2(this.direction.y, this.direction.x) * Mathf.Rad2Deg;
                    transform.rotation = Quaternion.Slerp(
                        transform.rotation, 
                        Quaternion.Euler(new Vector3(0, 0, angle)),
                        this.turnSpeed * Time.deltaTime);

                } else {
                    // Once it has landed, this branch keeps running on every later frame until the
                    // scheduled destruction happens.
                    if(!this.GetComponent<SpriteOrder>().enabled) {
                        this.GetComponent<SpriteOrder>().enabled = true;
                    }

                    Invoke("DestroyArrow",3);
                }
            } else {

                // For ordinary targets, the aim point is half the renderer height above the pivot.
                // Gate and Barricade use fixed offsets instead: +32 in y, or +40 in x and +70 in
                // y.
                float targetHeight = target.GetComponent<Renderer>().bounds.size.y / 2;

                if(target.name == "Gate") {
                    this.direction = 
                        new Vector3(target.position.x, target.position.y + 32, target.position.z) 
                        - transform.position;
                } else if(target.GetComponent<Barricade>()) {
                    this.direction = 
                        new Vector3(target.position.x + 40, target.position.y + 70, target.position.z) 
                        - transform.position;
                } else {
                    this.direction = 
                        new Vector3(target.position.x, target.position.y + targetHeight, target.position.z) 
                        - transform.position;
                }


                float distanceThisFrame = velocity * Time.deltaTime;
                // The arrow hits when the remaining distance fits within one step, so it never
                // overshoots. It is not moved on the frame of the hit.
                if (this.direction.magnitude <= distanceThisFrame) {
                    HitTarget();
                } else {
                    transform.Translate(this.direction.normalized * distanceThisFrame, Space.World);
                    float angle = Mathf.Atan2(this.direction.y, this.direction.x) * Mathf.Rad2Deg;
                    transform.rotation = Quaternion.Slerp(
                        transform.rotation, 
                        Quaternion.Euler(new Vector3(0, 0, angle)),
                        this.turnSpeed * Time.deltaTime);
                }
            }


        } else {
            if(this.animatorComponent != null && this.animatorComponent.enabled) {
                this.animatorComponent.enabled = false;
            }
        }
    }


    void DestroyArrow() {
        Destroy(gameObject);
    }

    public void setTarget (Transform aTarget) {
        this.target = aTarget;
        targetPosition = aTarget.position;
    }

    private void HitTarget() {

        // The target must carry an Enemy component. The damage was truncated to int in setTarget,
        // so 12.9 becomes 12.
        this.target.GetComponent<Enemy>().Hit(this.damage);

        //Efecto de flecha exploto
        GameObject auxEffect = 
            Instantiate(explotionBulletEffect, new Vector2(transform.position.x, transform.position.y), Quaternion.identity);
        // Integer Random.Range excludes its max, so the effect gets a Z rotation from -180 to 179
        // degrees.
        auxEffect.transform.Rotate(new Vector3(0f, 0f, Random.Range(-180, 180)));

        Destroy(gameObject);
    }





    /// <summary>
    /// Only this overload sets velocity and damage. The one-argument setTarget leaves both at their
    /// current values.
    /// </summary>
    internal void setTarget(Transform aTarget, float velocityArrow, float aDamage) {
        this.target = aTarget;
        targetPosition = aTarget.position;
        this.velocity = velocityArrow;
        this.damage = (int)aDamage;
    }
}
