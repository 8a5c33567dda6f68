/*
 * Drives a fill image from a SpawnObjects timer. While spawning is unavailable, the image and two
 * icons are dimmed to half alpha. When the timer is at zero with the BoxCollider enabled, they are
 * shown at full alpha. Each switch from unavailable to available plays a short shrink-and-grow
 * pulse, and all updates stop while the level is paused.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ProgresBarSpawn : MonoBehaviour
{
    public GameObject spawnTimer;
    LevelState levelState;
    public SpriteRenderer goblinIcon;
    public SpriteRenderer arrowIcon;

    private Color color;

    Image imageComponent;

    /// <summary>
    /// init starts true, so no pulse plays if spawning is already available on the first frame. It
    /// is cleared while spawning is unavailable and set again when a pulse starts, which gives one
    /// pulse per transition.
    /// </summary>
    bool init = true;

    float scaleDuration = 0.15f;

    void Start ()
    {
        imageComponent = GetComponent<Image>();

        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();

        color = goblinIcon.color;
        
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (levelState != null  && !levelState.gamePaused)
        {
            // Maps the timer from [0, cooldown] to [0, 1]. For example, timer 3 of a 12-second
            // cooldown fills a quarter of the image.
            imageComponent.fillAmount = Mapeo(spawnTimer.GetComponent<SpawnObjects>().GetTimer(), 0f, spawnTimer.GetComponent<SpawnObjects>().GetCooldownSpawn(), 0f, 1f);

            if (spawnTimer.GetComponent<SpawnObjects>().GetTimer() == 0f && spawnTimer.GetComponent<BoxCollider>().enabled) // spawn action availible
            {

                imageComponent.fillAmount = 1f;
                color.a = 1f;
                if(!init)
                {
                    init = true;
                    StartCoroutine(ScaleObject());
                }


            } else // spawn not availible
            {
                init = false;
                color.a = 0.5f;
            }

            goblinIcon.color = color;
            arrowIcon.color = color;

            imageComponent.color = color;

        }
        else
        {
            
        }

    }

    IEnumerator ScaleObject()
    {
        Vector3 actualScale = transform.localScale;
        Vector3 targetScale = new Vector3(0.02f, 0.02f, 0.02f);

        // t rises by deltaTime/0.15 each frame, so each half of the pulse lasts about 0.15
        // seconds, roughly 9 frames at 60 fps.
        for (float t = 0f; t < 1; t += Time.deltaTime / scaleDuration)
        {
            transform.localScale = Vector3.Lerp(actualScale, targetScale, t);
            yield return null;
        }
        for (float t = 0f; t < 1; t += Time.deltaTime / scaleDuration)
        {
            transform.localScale = Vector3.Lerp(targetScale, actualScale, t);
            yield return null;
        }
        // The loops stop before t reaches 1, so the starting scale is set exactly at the end.
        transform.localScale = actualScale;
    }

    float Mapeo(float value, float inMin, float inMax, float outMin, float outMax)
    {
        return (value - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
    }
}
