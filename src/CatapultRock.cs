/*
 * Moves a thrown rock along a parabola from a start point to a target point, then deals one round
 * of damage to the enemies inside its trigger and fades out. The launcher must call setObjetives
 * before the rock's first unpaused Update, because that call sets the start, target, arc height
 * and flight duration that Update reads every frame. The trigger callbacks keep nearEnemies
 * current during the flight, and HitTarget reads that list at landing. Update drives the flight,
 * the landing and the start of the fade, and it stops advancing them while the level is paused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Provide functionality to Goblin Structure Catapult to attack and damage to enemies
/// </summary>
public class CatapultRock : MonoBehaviour
{
    private float damage = 40;
    private float timeToDie = 5;
    /// <summary>
    /// Parents of StopGoblinMove colliders inside this rock's trigger, added and removed by the
    /// trigger callbacks and pruned by UpdateList.
    /// </summary>
    public List<GameObject> nearEnemies;

    private float objectT;
    private Vector3 Ta;
    private Vector3 Tb;
    private float h;
    private Vector3 a;
    private Vector3 b;
    /// <summary>
    /// Flight duration in seconds, set from the last argument of setObjetives; the rock lands when
    /// time reaches it.
    /// </summary>
    private float timeToDestiny;
    /// <summary>
    /// Seconds of unpaused flight so far, advanced only in Update while the game is not paused.
    /// </summary>
    private float time;
    private Vector3 destinyNull;
    private float highSprite;
    private float timer;
    private LevelState levelState;
    private GameController gameController;
    public GameObject destroySprite;
    private bool colitionStructure;
    private bool posHItSet;
    private Vector3 posHit;
    private float rotation;
    private GameObject inst;
    /// <summary>
    /// Guards HitTarget so the damage is applied once, even though the landing branch runs on every
    /// later frame.
    /// </summary>
    private bool hited;
    private float timerDestroy;
    private AudioManager audioManager;
    /// <summary>
    /// Limits the landing sound to one play per rock.
    /// </summary>
    private bool soundRockInst;

    private void Awake()
    {
        // Looked up in Awake so that Start, which runs later, can already query and play sounds.
        audioManager = FindObjectOfType<AudioManager>();
    }
    // Use this for initialization
    private void Start()
    {
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        gameController = GameObject.Find("GameController").GetComponent<GameController>();
        // Skips the launch sound if one is still playing, so several rocks launched together do
        // not stack it.
        if (!audioManager.IsPlayingFx("CatapultSound"))
        {
            audioManager.PlayFx("CatapultSound");
        }
    }

    private void Update()
    {
        // A paused frame only switches off the Animator, so the flight resumes from the same point
        // when play continues.
        if (levelState != null && !levelState.gamePaused)
        {

            UpdateList();

            if (GetComponent<Animator>() != null && !GetComponent<Animator>().enabled)
            {
                GetComponent<Animator>().enabled = true;
            }
            if (timer < timeToDestiny * 0.8)
            {
                timer += Time.deltaTime;
            }

            time += Time.deltaTime;

            if (time >= timeToDestiny)
            {
                if (!GetComponent<SpriteOrder>().enabled)
                {
                    GetComponent<SpriteOrder>().enabled = true;
                }
            }
            if (time < timeToDestiny)
            {
                destinyNull = Tb;
                a = Ta;
                b = Tb;
                // Normalised flight progress in [0, 1); the modulo has no effect because time is
                // below timeToDestiny here. For example, a 2 s flight at 0.5 s gives 0.25.
                this.objectT = time / timeToDestiny % 1;

                // Spins the rock by 800 degrees per second around z while airborne; rotation keeps
                // the running angle between frames.
                transform.rotation = Quaternion.Euler(0, 0, rotation -= Time.deltaTime * 800);
                // The position is computed from the fixed start and target each frame rather than
                // stepped, so a different frame rate gives the same path.
                transform.position = SampleParabola(a, b, h, this.objectT);

                ActiveSprite();
            }
            // Starts the impact sound a quarter second before the flight ends.
            if (time >= timeToDestiny - 0.25f && !soundRockInst)
            {
                if (!audioManager.IsPlayingFx("CatapultRock"))
                {
                    audioManager.PlayFx("CatapultRock");
                }
                soundRockInst = true;
            }
            // This branch runs on every frame from 0.01 s before the end onward. Each step inside
            // it is guarded to happen once: storing the hit position, dealing the damage and
            // spawning the effect.
            if (time >= timeToDestiny - 0.01f)
            {
                transform.rotation = Quaternion.Euler(0, 0, 0);
                if (!posHItSet)
                {
                    // Stored once, so the effect appears where the rock came to rest.
                    posHit = transform.position;
                    posHItSet = true;
                }

                HitTarget();
                if (inst == null)
                {
                    inst = Instantiate(destroySprite, posHit, Quaternion.identity);
                    // As a child of the rock, the effect is removed together with it when FadeIn
                    // destroys the rock.
                    inst.transform.parent = this.gameObject.transform;
                }
                if (inst != null)
                {
                    timerDestroy += Time.deltaTime;
                    // The effect stays fully visible for 3 seconds before the fade begins.
                    if (timerDestroy >= 3)
                    {
                        StartCoroutine(FadeIn());
                    }
                }

            }
        }
        else
        {
            if (GetComponent<Animator>() != null && GetComponent<Animator>().enabled)
            {
                GetComponent<Animator>().enabled = false;
            }
        }

    }

    /// <summary>
    /// Lowers the alpha of the rock and its effect from 1 to 0 over about one second of frame time,
    /// then destroys the rock and, with it, the child effect.
    /// </summary>
    IEnumerator FadeIn()
    {
        float t = 1f;
        while (t > 0)
        {
            t -= Time.deltaTime;
            GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, t);
            if (inst != null)
            {
                inst.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, t);
            }
            yield return 0;
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Destroy the rock that launches the catapult
    /// </summary>
    private void DestroyArrow()
    {
        Destroy(gameObject);
    }
    /// <summary>
    /// Actives the rock launched by the catapult
    /// </summary>
    private void ActiveSprite()
    {
        if (!GetComponent<SpriteRenderer>().enabled)
        {
            GetComponent<SpriteRenderer>().enabled = true;
        }
    }
    /// <summary>
    /// Calculates the angle of the rock launched by the catapult in radians
    /// </summary>
    /// <param name="vec1">Start Position</param>
    /// <param name="vec2">Final Position</param>
    public static float AngleInRad(Vector3 vec1, Vector3 vec2)
    {
        // Atan2 gives the direction from vec1 to vec2 in the range from minus pi to pi; for
        // example, (0,0) to (1,1) gives pi/4.
        return Mathf.Atan2(vec2.y - vec1.y, vec2.x - vec1.x);
    }
    /// <summary>
    /// Calculates the angle of the rock launched by the catapult in degrees
    /// </summary>
    /// <param name="vec1">StartPosition</param>
    /// <param name="vec2">Final Position</param>
    public static float AngleInDeg(Vector3 vec1, Vector3 vec2)
    {
        // The same angle in degrees, so pi/4 becomes 45.
        return AngleInRad(vec1, vec2) * 180 / Mathf.PI;
    }
    /// <summary>
    /// Calculates the motion data of the rock launched by the catapult
    /// </summary>
    /// <param name="start">Start Position</param>
    /// <param name="end">Final Position</param>
    /// <param name="height">Height of the parabola</param>
    /// <param name="t">Time</param>
    private Vector3 SampleParabola(Vector3 start, Vector3 end, float height, float t)
    {
        // Maps t from 0..1 onto -1..1, so the term 1 - p² below is 0 at both ends and 1 at the
        // midpoint.
        float parabolicT = t * 2 - 1;
        Vector3 travelDirection = end - start;
        // The straight-line point between start and end; the arc is added on y only.
        Vector3 result = start + t * travelDirection;
        // For example, t 0.25 gives p = -0.5 and adds 0.75 times the height; t 0.5 adds the full
        // height.
        result.y += (-parabolicT * parabolicT + 1) * height;
        return result;
    }

    /// <summary>
    /// The last argument is used as the flight duration in seconds.
    /// </summary>
    internal void setObjetives(Vector3 aInitPosition, Vector3 aTargetPosition, float aHeightParabola, float aVelocityArrow)
    {
        Ta = aInitPosition;
        Tb = aTargetPosition;
        h = aHeightParabola;
        timeToDestiny = aVelocityArrow;
    }
    /// <summary>
    /// Deals damage the nearest enemies when the rock is thrown
    /// </summary>
    internal void HitTarget()
    {
        // Only the enemies listed at the landing frame are hit, and null entries are skipped.
        if (!hited)
        {
            for (int i = 0; i < nearEnemies.Count; i++)
            {
                if (nearEnemies[i] != null)
                {
                    GameObject enemy = nearEnemies[i];
                    // Damage depends on the catapult upgrade level and the enemy type. For levels
                    // 0 to 4, Basic enemies take Hit with 50, 100, 150, 200 or 300, and every
                    // other type takes HitCatapult with 50, 50, 70, 100 or 100. Any other level
                    // deals no damage.
                    if (gameController.catapultUpgrades == 0)
                    {
                        if (enemy.GetComponent<Enemy>().typeEnemy == Enemy.TypeEnemy.Basic)
                        {
                            enemy.GetComponent<Enemy>().Hit(50);
                        }
                        else
                        {
                            enemy.GetComponent<Enemy>().HitCatapult(50);
                        }
                    }
                    else if (gameController.catapultUpgrades == 1)
                    {
                        if (enemy.GetComponent<Enemy>().typeEnemy == Enemy.TypeEnemy.Basic)
                        {
                            enemy.GetComponent<Enemy>().Hit(100);
                        }
                        else
                        {
                            enemy.GetComponent<Enemy>().HitCatapult(50);
                        }
                    }
                    else if (gameController.catapultUpgrades == 2)
                    {
                        if (enemy.GetComponent<Enemy>().typeEnemy == Enemy.TypeEnemy.Basic)
                        {
                            enemy.GetComponent<Enemy>().Hit(150);
                        }
                        else
                        {
                            enemy.GetComponent<Enemy>().HitCatapult(70);
                        }
                    }
                    else if (gameController.catapultUpgrades == 3)
                    {
                        if (enemy.GetComponent<Enemy>().typeEnemy == Enemy.TypeEnemy.Basic)
                        {
                            enemy.GetComponent<Enemy>().Hit(200);
                        }
                        else
                        {
                            enemy.GetComponent<Enemy>().HitCatapult(100);
                        }
                    }
                    else if (gameController.catapultUpgrades == 4)
                    {
                        if (enemy.GetComponent<Enemy>().typeEnemy == Enemy.TypeEnemy.Basic)
                        {
                            enemy.GetComponent<Enemy>().Hit(300);
                        }
                        else
                        {
                            enemy.GetComponent<Enemy>().HitCatapult(100);
                        }
                    }
                    // Records that a Basic enemy still tagged Enemy was among those struck.
                    if (nearEnemies[i].GetComponent<Enemy>().typeEnemy == Enemy.TypeEnemy.Basic && nearEnemies[i].tag == "Enemy")
                    {
                        colitionStructure = true;
                    }
                }
            }
            hited = true;
        }
    }
    /// <summary>
    /// Remove the object from the game
    /// </summary>
    private void Destroy()
    {
        Destroy(this.gameObject);
    }
    /// <summary>
    /// Prunes destroyed or Die-tagged entries from the list before the landing step reads it.
    /// </summary>
    private void UpdateList()
    {
        for (int i = 0; i < nearEnemies.Count; i++)
        {
            if (nearEnemies[i] == null || nearEnemies[i].tag == "Die")
            {
                nearEnemies.Remove(nearEnemies[i]);
            }
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.name == "StopGoblinMove")
        {
            // Only a collider named StopGoblinMove counts, and the tracked enemy is its parent;
            // parents carrying a Barrel component are not tracked.
            if (collision.transform.parent.tag == "Enemy" && !collision.transform.parent.GetComponent<Barrel>())
            {
                nearEnemies.Add(collision.transform.parent.gameObject);
            }

        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.name == "StopGoblinMove")
        {
            if (collision.transform.parent.tag == "Enemy" && !collision.transform.parent.GetComponent<Barrel>())
            {
                // Removes the same parent object that the enter callback added, so an enemy that
                // walks out before landing is not damaged.
                nearEnemies.Remove(collision.transform.parent.gameObject);
            }

        }
    }
}
