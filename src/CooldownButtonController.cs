/*
 * Runs the cooldown of one ability button. ButtonInitCooldown, called by PlayerHabilities after an
 * ability is placed, clears activeButton. From then on, while the level is not paused, Update
 * counts cooldownButton down, keeps the button red with its EventTrigger off and shrinks the fill
 * of cooldownImage. At zero it restores the button, plays a pulse and reloads the countdown from
 * initCooldown. The length comes from catapultUpgrades for "Catapult", is 5 seconds for
 * "RoyalWhip", and is the inspector value otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CooldownButtonController : MonoBehaviour
{
    public string nameButton;
    public float cooldownButton;
    public GameObject buttonActive;
    public GameObject cooldownImage;
    /// <summary>
    /// Full cooldown length, captured at the end of Start after the per-button overrides; it
    /// reloads cooldownButton and is the top of the fill range.
    /// </summary>
    private float initCooldown;
    private LevelState levelState;

    private GameController gameController;

    private EventTrigger eventTriggerActiveButton;
    private Image imageActiveButton;
    private float scaleDuration = 0.15f;
    /// <summary>
    /// True while the button is usable; the countdown only runs while it is false.
    /// </summary>
    private bool activeButton = true;


    private void Awake()
    {
        if (nameButton == "catapult")
        {
            GetCatapultColldowns();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        gameController = GameObject.Find("GameController").GetComponent<GameController>();

        eventTriggerActiveButton = buttonActive.GetComponent<EventTrigger>();
        imageActiveButton = buttonActive.GetComponent<Image>();

        if (nameButton == "Catapult")
        {
            GetCatapultColldowns();
        } else if ( nameButton == "RoyalWhip")
        {
            cooldownButton = 5;
        }

        initCooldown = cooldownButton;

        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
    }

    // Update is called once per frame
    void Update()
    {
        // Without a LevelState nothing counts down, and a paused game freezes both the remaining
        // time and the fill.
        if(levelState != null && !levelState.gamePaused && !activeButton)
        {            
            if (cooldownButton > 0)
            {
                DesactiveButtons();
                cooldownButton -= Time.deltaTime;
                cooldownImage.GetComponent<Image>().fillAmount = Mapeo(cooldownButton, 0, initCooldown, 0, 1);
            } else
            {
                ActiveButtons();
                // The pulse starts once per finished cooldown, because activeButton turns true in
                // the same frame and stops further entries.
                StartCoroutine(ScaleObject());
                activeButton = true;
                cooldownButton = initCooldown;
            }            
        }
    }

    public void ButtonInitCooldown()
    {        
        activeButton = false;
    }

    public void GetCatapultColldowns()
    {
        gameController = GameObject.Find("GameController").GetComponent<GameController>();

        // Maps upgrade levels 0 to 4 to 20, 30, 40, 80 and 120 seconds; any other level leaves
        // cooldownButton unchanged.
        if (gameController.catapultUpgrades == 0)
        {
            cooldownButton = 20;
        } 

        if (gameController.catapultUpgrades == 1)
        {
            cooldownButton = 30;
        }

        if (gameController.catapultUpgrades == 2)
        {
            cooldownButton = 40;
        }

        if (gameController.catapultUpgrades == 3)
        {
            cooldownButton = 80;
        }

        if (gameController.catapultUpgrades == 4)
        {
            cooldownButton = 120;
        }
    }

    private void DesactiveButtons()
    {        
        if (imageActiveButton.color != Color.red)
        {
            imageActiveButton.color = Color.red;
        }

        if (eventTriggerActiveButton.enabled)
        {
            eventTriggerActiveButton.enabled = false;
        }
    }

    private void ActiveButtons()
    {
        if (imageActiveButton.color != Color.white)
        {
            imageActiveButton.color = Color.white;
        }

        if (!eventTriggerActiveButton.enabled)
        {
            eventTriggerActiveButton.enabled = true;
        }
    }

    /// <summary>
    /// Linear remap of value from [inMin, inMax] to [outMin, outMax]; with initCooldown 20 and 5
    /// seconds left, (5 - 0) * (1 - 0) / (20 - 0) + 0 gives a fill of 0.25.
    /// </summary>
    private float Mapeo(float value, float inMin, float inMax, float outMin, float outMax)
    {
        return (value - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
    }

    /// <summary>
    /// Grows to 1.2 over scaleDuration seconds, then shrinks back over the same time to the scale
    /// captured at the start.
    /// </summary>
    private IEnumerator ScaleObject()
    {
        // Obtener la escala actual del objeto
        Vector3 actualScale = transform.localScale;

        // Definir la escala objetivo fija de 1.2
        Vector3 targetScale = new Vector3(1.2f, 1.2f, 1.2f);

        // Hacer la transición de la escala del objeto usando Lerp()
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / scaleDuration)
        {
            transform.localScale = Vector3.Lerp(actualScale, targetScale, t);
            yield return null;
        }

        // Regresar el objeto a su escala original
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / scaleDuration)
        {
            transform.localScale = Vector3.Lerp(targetScale, actualScale, t);
            yield return null;
        }
        // Both loops stop with t just below 1, so the captured scale is set exactly at the end.
        transform.localScale = actualScale;
    }
}
