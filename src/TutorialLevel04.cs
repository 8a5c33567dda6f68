/*
 * Runs the fourth level's tutorial: it starts event 0, hides the royal whip arrow once event 1 is
 * current, and after at least one tower has been destroyed calls StartEvent(1, true). Both steps
 * test for event 1 and StepOne runs first, so both can fire in the same frame.
 */
using UnityEngine;

public class TutorialLevel04 : MonoBehaviour {

    private DialogueManager dialogueManager;
    private EventManager eventmanager;
    private LevelState levelState;
    private CastleGate gate;

    public GameObject dBoxLeft;
    public GameObject dBoxRight;

    public GameObject arrowRoyalWhip;

    int CurrentStep = 1;


    // Use this for initialization
    void Start () {
        dialogueManager = GameObject.Find("DialogueManager").GetComponent<DialogueManager>();
        eventmanager = GameObject.Find("EventManager").GetComponent<EventManager>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        // Needs an object named Gate that carries a CastleGate.
        gate = GameObject.Find("Gate").GetComponent<CastleGate>();
        if (eventmanager != null)
        {
            eventmanager.StartEvent(0, true);
        }
    }
	
	// Update is called once per frame
	void Update () {
        StepOne();
        StepTwo();

    }

    void StepOne()
    {
        if(eventmanager.GetCurrentEvent() == 1 && CurrentStep == 1)
        {
            arrowRoyalWhip.SetActive(false);
            CurrentStep++;
        }
    }

    void StepTwo()
    {
        if(eventmanager.GetCurrentEvent() == 1 && CurrentStep == 2 && eventmanager.totalTowerDestroy > 0)
        {
            eventmanager.StartEvent(1, true);
            CurrentStep++;
        }
    }
}
