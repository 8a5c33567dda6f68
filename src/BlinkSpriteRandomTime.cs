/*
 * Flashes the sprite at random moments. While idle, each frame has a 1 in 600 chance to start a
 * flash, since Range(0, 600) on ints excludes 600. Once started, the sprite is shown for
 * durationParpadeo seconds and then hidden.
 */
using UnityEngine;

public class BlinkSpriteRandomTime : MonoBehaviour
{
    private float timer;
    private bool active;
    private int random;
    private SpriteRenderer spriteRenderer;
    public float durationParpadeo = 3f;

    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!active)
        {
            random = UnityEngine.Random.Range(0, 600);
        }

        // random is only redrawn while idle, so the 1 that started a flash stays in place until
        // the flash ends.
        if (random == 1 && active == false)
        {
            active = true;
        }

        if (active)
        {           

            if (spriteRenderer.enabled == false)
            {
                spriteRenderer.enabled = true;
            }

            timer += Time.deltaTime;

            if (timer >= durationParpadeo)
            {                
                // Resetting here makes the next flash last the full durationParpadeo again.
                timer = 0;
                active = false;

                if (spriteRenderer.enabled == true)
                {
                    spriteRenderer.enabled = false;
                }
            }
        }
    }
}
