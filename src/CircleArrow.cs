/*
 * Arrow that follows a parabola from a start transform to a target transform over timeToDestiny
 * seconds, then damages the target's Goblin. setObjetives must run before Start, because Start
 * reads the target's renderer height to aim one sprite-height above its pivot. While both
 * transforms exist, the arc is resampled each frame from their current positions. If one is gone,
 * the arrow completes its arc toward the last stored aim point and then waits timeToDie seconds
 * before destroying itself.
 */
using UnityEngine;
/// <summary>
/// Control da flecha lançada pelos human archer.
/// </summary>
public class CircleArrow : MonoBehaviour
{
    float timeToDie = 5;
    float damage;
    float armorPenetration;
    float objectT;
    Transform Ta;
    Transform Tb;
    float h;
    Vector3 a;
    Vector3 b;
    float timeToDestiny;
    float time;
    Vector3 destinyNull;
    float highSprite;
    float timer = 0;
    LevelState levelState;
    Animator animatorComponent;

    private void Awake()
    {
        // The sprite stays hidden until the first frame in which both transforms exist and
        // ActiveSprite runs.
        GetComponent<SpriteRenderer>().enabled = false;
    }

    private void Start()
    {
        animatorComponent = GetComponent<Animator>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        highSprite = Tb.GetComponent<Renderer>().bounds.size.y;
        destinyNull = new Vector3(Tb.position.x, Tb.position.y + highSprite, Tb.position.z);
    }

    // Update is called once per frame
    private void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            if (animatorComponent != null && animatorComponent.enabled == false)
            {
                animatorComponent.enabled = true;
            }
            // For the first 80% of the flight the x scale ping-pongs upward from 1. With
            // timeToDestiny 2, it grows toward 2 over the first second and shrinks back until
            // timer reaches 1.6.
            if(timer< timeToDestiny * 0.8)
            {
                timer += Time.deltaTime;
                transform.localScale = new Vector3(Mathf.PingPong(timer, timeToDestiny / 2) + 1, transform.localScale.y, transform.localScale.z);
            }
            

            time += Time.deltaTime;
            if(time>= timeToDestiny)
            {
                if(!GetComponent<SpriteOrder>().enabled)
                {
                    GetComponent<SpriteOrder>().enabled = true;
                }
            }
            if (Ta && Tb)
            {
                // destinyNull is refreshed while the target lives, so losing the target later
                // keeps the arrow heading for its last seen aim point.
                destinyNull = new Vector3(Tb.position.x, Tb.position.y + highSprite, Tb.position.z);
                a = Ta.position;
                b = new Vector3(Tb.position.x, Tb.position.y + highSprite, Tb.position.z);
                // Normalised progress: time 0.5 of 2 gives 0.25. On the frame time reaches
                // timeToDestiny the modulo wraps it back near 0, but HitTarget then ends the
                // arrow.
                objectT = time / timeToDestiny % 1f;
                // The angle is taken from the next sample back toward the current position and
                // then turned 180 degrees, so the arrow points along its travel.
                transform.rotation = Quaternion.Euler(0f, 0f, AngleInDeg(SampleParabola(a, b, h, objectT), transform.position) + 180);
                transform.position = SampleParabola(a, b, h, objectT);
                ActiveSprite();

                if (time >= timeToDestiny)
                {
                    HitTarget();
                }
            }
            else if (time < timeToDestiny)
            {
                // Without a start transform, a keeps the position stored on an earlier frame.
                if (Ta != null)
                {
                    a = Ta.position;
                }
                b = destinyNull;
                objectT = time / timeToDestiny % 1f;
                transform.rotation = Quaternion.Euler(0f, 0f, AngleInDeg(SampleParabola(a, b, h, objectT), transform.position) + 180);
                transform.position = SampleParabola(a, b, h, objectT);

            }
            else
            {
                // After an arc with no target, the arrow lingers timeToDie seconds, 5 by default.
                if (timeToDie >= 0)
                {
                    timeToDie -= Time.deltaTime;
                }
                else
                {
                    DestroyArrow();
                }
            }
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

    private void ActiveSprite()
    {
        if (GetComponent<SpriteRenderer>().enabled == false)
        {
            GetComponent<SpriteRenderer>().enabled = true;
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

    Vector3 SampleParabola(Vector3 start, Vector3 end, float height, float t)
    {
        // Maps t from 0..1 onto -1..1 so that -p²+1 is 0 at both ends and 1 at t 0.5. With height
        // 30, the midpoint rises 30 units above the straight line.
        float parabolicT = t * 2 - 1;

        Vector3 travelDirection = end - start;
        Vector3 result = start + t * travelDirection;
        result.y += (-parabolicT * parabolicT + 1) * height;

        return result;
    }

    internal void setObjetives(Transform aInitPosition, Transform aTargetPosition, float aHeightParabola, float aVelocityArrow, float aDamage, float aArmorpenetration)
    {
        Ta = aInitPosition;
        Tb = aTargetPosition;
        h = aHeightParabola;
        // The value passed as velocity is used as the flight duration in seconds.
        timeToDestiny = aVelocityArrow;
        damage = aDamage;
        armorPenetration = aArmorpenetration;
    }

    internal void HitTarget()
    {
        Tb.gameObject.GetComponent<Goblin>().HitPenetration(damage, armorPenetration);
        Destroy(this.gameObject);
    }
}
