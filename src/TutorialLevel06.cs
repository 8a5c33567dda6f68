/*
 * Runs the sixth level's tutorial: after starting event 0 it waits for event 1, then creates the
 * new-unit panel at (-1100, 0) with info 5 a single time.
 */
using UnityEngine;

public class TutorialLevel06 : MonoBehaviour {

    private DialogueManager dialogueManager;
    private EventManager eventmanager;
    private LevelState levelState;
    private CastleGate gate;

    public GameObject dBoxLeft;
    public GameObject dBoxRight;

    public GameObject showNewUinty;
    GameObject instanceShowUnity;

    int CurrentStep = 1;


    // Use this for initialization
    void Start () {
        dialogueManager = GameObject.Find("DialogueManager").GetComponent<DialogueManager>();
        eventmanager = GameObject.Find("EventManager").GetComponent<EventManager>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        gate = GameObject.Find("Gate").GetComponent<CastleGate>();

        if(eventmanager != null)
        {
            eventmanager.StartEvent(0, true);
        }
    }
	
	// Update is called once per frame
	void Update () {
        StepOne();

    }

    void StepOne()
    {
        if (instanceShowUnity == null && CurrentStep == 1 && eventmanager.GetCurrentEvent() == 1)
        {
            instanceShowUnity = Instantiate(showNewUinty, new Vector2(-1100, 0), Quaternion.identity);
            instanceShowUnity.GetComponent<ShowNewUnity>().SetInfoUnity(5);
            // Moving past step 1 keeps the panel from being created again after it is destroyed
            // and the field reads null.
            CurrentStep++;
        }
    }
}
