/*
 * Moves a projectile along a parabolic arc from a fixed start point to the upper edge of a target
 * over a fixed flight time, then damages the target and removes itself. setObjetives must run
 * before Start, because Start reads the target's renderer to find the aim point. Each unpaused
 * frame, Update advances the flight clock, samples SampleParabola for the new position and turns
 * the arrow to face its motion. If the target disappears or is tagged "Die" mid-flight, the arrow
 * finishes the arc to the last aim point, waits timeToDie seconds and is destroyed.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{
    private float damage;
    /// <summary>
    /// Seconds the arrow stays after its flight ends with no live target; it only counts down in
    /// that case.
    /// </summary>
    private float timeToDie = 5f;
    float objectT;
    Vector3 Ta;
    Transform Tb;
    float h;
    Vector3 a, b;
    float timeToDestiny, time;
    private Vector3 destinyNull;
    private float   highSprite;

    float timer;

    LevelState levelState;

    Animator animatorComponent;

    SpriteRenderer spriteRendererComponent;
    
    private void Awake()
    {
        
        // The sprite stays hidden until ActiveSprite runs, which only happens on frames that track
        // a live target.
        GetComponent<SpriteRenderer>().enabled = false;
    }

    // Start is called before the first frame update
    void Start()
    {
        spriteRendererComponent = GetComponent<SpriteRenderer>();
        animatorComponent = GetComponent<Animator>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        // Half the target's rendered height. The aim point is raised by this amount so the arrow
        // lands mid-sprite rather than at the target's transform position.
        highSprite = Tb.GetComponent<Renderer>().bounds.size.y / 2;
        destinyNull = new Vector3(Tb.position.x, Tb.position.y + highSprite, Tb.position.z);
    }

    // Update is called once per frame
    void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            if (animatorComponent != null && !animatorComponent.enabled)
            {
                animatorComponent.enabled = true;
            }
            // The width pulses during the first 80% of the flight.
            if (timer < timeToDestiny * 0.8)
            {
                timer += Time.deltaTime;
                // PingPong makes the x scale rise from 1 to 1 + timeToDestiny/2 and fall back
                // again; with a 2 s flight it reaches 2 at 1 s.
                transform.localScale = new Vector3(Mathf.PingPong(timer, timeToDestiny / 2) + 1, transform.localScale.y, transform.localScale.z);
            }

            time += Time.deltaTime;
            // Once the flight time is reached, SpriteOrder is switched on a single time and then
            // left on.
            if (time >= timeToDestiny && !GetComponent<SpriteOrder>().enabled)
            {
                GetComponent<SpriteOrder>().enabled = true;
            }


            if (Tb && Tb.transform.tag != "Die")
            {
                destinyNull = new Vector3(Tb.position.x, Tb.position.y + highSprite, Tb.position.z);

                a = Ta;
                b = new Vector3(Tb.position.x, Tb.position.y + highSprite, Tb.position.z);
                // Fraction of the flight completed; for example, 0.5 s into a 2 s flight gives
                // 0.25.
                objectT = time / timeToDestiny % 1;
                // The angle is measured from the new point back to the current position, so adding
                // 180 turns the arrow toward its direction of travel. This step must run before
                // the position is overwritten.
                transform.rotation = Quaternion.Euler(0, 0, AngleInDeg(SampleParabola(a, b, h, objectT), transform.position) + 180);
                transform.position = SampleParabola(a, b, h, objectT);
                ActiveSprite();
                if (time >= timeToDestiny)
                {
                    // The hit happens on the first frame the clock reaches timeToDestiny, after
                    // that frame's position update.
                    HitTarget();
                }
            }           
            else if (time < timeToDestiny)
            {
                a = Ta;
                b = destinyNull;
                objectT = time / timeToDestiny % 1;
                transform.rotation = Quaternion.Euler(0, 0, AngleInDeg(SampleParabola(a, b, h, objectT), transform.position) + 180);
                transform.position = SampleParabola(a, b, h, objectT);
            }
            else if (timeToDie >= 0)
            {
                // Only reached once the flight time is over and no live target remains.
                timeToDie -= Time.deltaTime;
            }
            else
            {
                DestroyArrow();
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

    void DestroyArrow()
    {
        Destroy(gameObject);
    }

    void ActiveSprite()
    {
        if (spriteRendererComponent.enabled == false)
        {
            spriteRendererComponent.enabled = true;
        }
    }


    public static float AngleInRad(Vector3 vec1, Vector3 vec2)
    {
        return Mathf.Atan2(vec2.y - vec1.y, vec2.x - vec1.x);
    }

    public static float AngleInDeg(Vector3 vec1, Vector3 vec2)
    {
        return AngleInRad(vec1, vec2) * 180 / Mathf.PI;
    }
    private Vector3 SampleParabola(Vector3 start, Vector3 end, float height, float t)
    {
        // Maps t from 0..1 to -1..1, so the bump 1 - p*p is 0 at both ends and 1 at mid-flight. At
        // t = 0.25 it is 0.75, which adds 0.75 * height to the straight-line point.
        float parabolicT = t * 2 - 1;
        Vector3 travelDirection = end - start;
        Vector3 result = start + t * travelDirection;
        result.y += (-parabolicT * parabolicT + 1) * height;
        return result;
    }


    internal void setObjetives(Vector3 aInitPosition, Transform aTargetPosition, float aHeightParabola, float aVelocityArrow, float aDamage)
    {
        Ta = aInitPosition;
        Tb = aTargetPosition;
        h = aHeightParabola;
        // Stored as the flight duration in seconds; both the flight fraction and the scale pulse
        // are measured against it.
        timeToDestiny = aVelocityArrow;
        damage = aDamage;
    }

    internal void HitTarget()
    {
       
        // The spawned clone's name decides which component is hit: that one prefab hits an Enemy,
        // and every other arrow hits a Goblin with a second argument of 0.
        if (gameObject.name == "ArrowGoblinWatchtower(Clone)")
        {
            Tb.gameObject.GetComponent<Enemy>().Hit(damage);
        }
        else
        {
            Tb.gameObject.GetComponent<Goblin>().Hit(damage, 0);
        }
        Destroy(gameObject);
    }
}
