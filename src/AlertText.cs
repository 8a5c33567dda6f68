/*
 * Blinks a UI Text on demand: StartParpadeo shows it and starts the blink. Update then flips its
 * visibility every 0.35 seconds and, after veces flips, hides it and stops.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlertText : MonoBehaviour
{
    private Text text;

    private bool parpadeo;
    private float timer;
    private int count;
    private int veces = 5;

    // Start is called before the first frame update
    void Start()
    {
        text = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        if (parpadeo)
        {
            timer += Time.deltaTime;

            if(timer >= 0.35f)
            {
                count++;
                text.enabled = !text.enabled;
                timer = 0;
            }

            // With veces at 5 and the text shown, the flips go off, on, off, on, off over about
            // 1.75 seconds, so the alert always ends hidden.
            if(count >= veces)
            {
                count = 0;
                parpadeo = false;
                text.enabled = false;
            }
        }
    }

    public void StartParpadeo()
    {
        parpadeo = true;
        text.enabled = true;
    }

}
