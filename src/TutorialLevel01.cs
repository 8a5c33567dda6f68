/*
 * Drives the first level's tutorial with a step counter: CurrentStep starts at 1, and each Step
 * method acts only when the counter holds its number and its game condition is met, then moves the
 * counter on. Update calls the steps in order every frame, so several can fire in one frame when
 * their conditions already hold. Events are started through EventManager, and LevelState supplies
 * the pause flags and gets a HUD button count of 2 at step five.
 */
using UnityEngine;

public class TutorialLevel01 : MonoBehaviour {

    private DialogueManager dialogueManager;
    private EventManager eventmanager;
    private LevelState levelState;

    public GameObject primeraFlecha;
    public GameObject dBoxLeft;
    public GameObject dBoxRight;

    public GameObject showNewUinty;
    GameObject instanceShowUnity;

    public GameObject Spawn;
    public TabernControll tabernControl;
    bool warriorsSpawn;
    int CurrentStep = 1;



    // Use this for initialization
    void Start () {
        dialogueManager = GameObject.Find("DialogueManager").GetComponent<DialogueManager>();
        eventmanager = GameObject.Find("EventManager").GetComponent<EventManager>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        eventmanager.StartEvent(0, true);
    }
	
	// Update is called once per frame
	void Update () {
        StepOne();
        StepTwo();
        StepThree();
        StepFour();
        StepFive();
    }

    void StepOne()
    {
        // Once the opening dialogue reports its exit, an event pause (paused, no menu) is lifted,
        // while a pause with the menu open is left alone.
        if(dialogueManager.GetBeforExitDialogue() && CurrentStep == 1)
        {
            if(levelState.gamePaused == true && levelState.showMenuPause == false)
            {
                levelState.gamePaused = false;
            }
            primeraFlecha.SetActive(true);
            CurrentStep++;

        }
    }

    void StepTwo()
    {
            // Advances when exactly one looter has been summoned, closing the right dialogue box
            // first if it is still open.
            if (eventmanager.LootersInvocados == 1 && CurrentStep == 2)
            {
                if (dBoxRight.activeInHierarchy)
                {
                    ExitRightDialogue();
                }
            Debug.Log("Entre");
                primeraFlecha.SetActive(false);
                eventmanager.StartEvent(1, false);
                CurrentStep++;
            }

    }
    void StepThree()
    {
        if(instanceShowUnity== null && CurrentStep == 3 && eventmanager.GetCurrentEvent() == 2)
        {
            instanceShowUnity = Instantiate(showNewUinty, new Vector2(-1100, 0), Quaternion.identity);
            instanceShowUnity.GetComponent<ShowNewUnity>().SetInfoUnity(1);
            CurrentStep++;
        }   
    }

    void StepFour()
    {
        // Waits for at least five entries in the tavern's looter list.
        if (tabernControl.lootersList.Count>=5 && CurrentStep == 4)
        {
            eventmanager.StartEvent(2, false);
            CurrentStep++;
        }
    }


    void StepFive()
    {
        if(CurrentStep == 5 && eventmanager.GetCurrentEvent() == 3)
        {
            LevelState.cantButtonsSquareHUD = 2;
            CurrentStep++;
            if(instanceShowUnity == null)
                {
                instanceShowUnity = Instantiate(showNewUinty, new Vector2(-1100, 0), Quaternion.identity);
                instanceShowUnity.GetComponent<ShowNewUnity>().SetInfoUnity(2);
            }
        }   
    }
    public void ExitLeftDialogue()
    {
        dBoxLeft.GetComponentInChildren<TypeWriterEffect>().ExitDialogue();
    }
    public void ExitRightDialogue()
    {
        dBoxRight.GetComponentInChildren<TypeWriterEffect>().ExitDialogue();
    }

    /// <summary>
    /// Lets other objects move the counter on by one.
    /// </summary>
    public void NextCurrentStep()
    {
        CurrentStep++;
    }



}
