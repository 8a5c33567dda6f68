/*
 * Cycles the SpriteRenderer. It keeps its current state for blinkActiveDuration seconds, is hidden
 * for blinkDisableDuration seconds, then is shown again, and this repeats. Start saves both
 * inspector values as the lengths each phase resets to.
 */
using UnityEngine;

public class BlinkSpriteInTime : MonoBehaviour
{
    public float blinkActiveDuration;
    private float blinkActiveDurationInit;

    public float blinkDisableDuration;
    private float blinkDisableDurationInit;

    // Start is called before the first frame update
    void Start()
    {
        blinkActiveDurationInit = blinkActiveDuration;
        blinkDisableDurationInit = blinkDisableDuration;
    }

    // Update is called once per frame
    void Update()
    {
        if(blinkActiveDuration > 0)
        {
            // Refilled on every active frame so each hidden phase runs its full length; for
            // example, 1 s active and 0.5 s disable gives 1 s shown and 0.5 s hidden.
            blinkDisableDuration = blinkDisableDurationInit;
            blinkActiveDuration -= Time.deltaTime;
        }
        else
        {
            GetComponent<SpriteRenderer>().enabled = false;

            if (blinkDisableDuration > 0)
            {
                blinkDisableDuration -= Time.deltaTime;
            }
            else
            {
                blinkActiveDuration = blinkActiveDurationInit;
                GetComponent<SpriteRenderer>().enabled = true;
            }

        }
    }
}
