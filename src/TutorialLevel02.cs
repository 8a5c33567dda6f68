/*
 * Runs the second level's tutorial on one of two paths, depending on whether a looter dies before
 * a tower targets a shielder. looterDie records which came first: when it is set, event 2 has
 * already started, and every later check expects the event index one higher than on the other
 * path. shielderDie and lastEventStart make sure the shielder event and the final event each start
 * once, and those two steps take CurrentStep from 1 to 3 before StepFour can show the new unit
 * panel.
 */
using UnityEngine;

public class TutorialLevel02 : MonoBehaviour {

    private DialogueManager dialogueManager;
    private EventManager eventmanager;
    private LevelState levelState;

    public GameObject dBoxLeft;
    public GameObject dBoxRight;

    bool looterDie;
    bool shielderDie;
    bool lastEventStart;

    public FirstEnemy firstTower;
    public FirstEnemy firstTower2;

    public GameObject showNewUinty;
    GameObject instanceShowUnity;

    int CurrentStep = 1;

    // Use this for initialization
    void Start () {
        dialogueManager = GameObject.Find("DialogueManager").GetComponent<DialogueManager>();
        eventmanager = GameObject.Find("EventManager").GetComponent<EventManager>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();

        if(eventmanager != null)
        {
            eventmanager.StartEvent(0, true);
        }
        
    }
	
	// Update is called once per frame
	void Update () {
        StepOne();
        Steptwo();
        StepThree();
        StepFour();
    }
    void StepOne()
    {
        // Acts only while no shielder step has happened, so a looter dying later does not change
        // the path.
        if(eventmanager.LootersDie == 1 && looterDie == false && shielderDie == false)
        {
            eventmanager.StartEvent(2, false);
            looterDie = true;
        }
    }
    void Steptwo()
    {
        // Reads each tower's current target, firstTower2 on the looter path and firstTower on the
        // other, and matches it by the spawned clone's name.
        if (firstTower2.target != null && firstTower2.target.name == "Shielder(Clone)" && shielderDie == false && looterDie == true && eventmanager.GetCurrentEvent() == 2 )
        {
            eventmanager.StartEvent(1, false);
            shielderDie = true;
            CurrentStep++;
        }
        else if (firstTower.target != null &&  firstTower.target.name == "Shielder(Clone)" && shielderDie == false && looterDie == false && eventmanager.GetCurrentEvent() == 1)
        {
            eventmanager.StartEvent(1, false);
            shielderDie = true;
            CurrentStep++;
        }
    }

    void StepThree()
    {
        if(eventmanager.ShieldersDie >= 2 && lastEventStart == false && looterDie == true && eventmanager.GetCurrentEvent() == 3)
        {
            // Sets the HUD to three buttons as the final event starts.
            LevelState.cantButtonsSquareHUD = 3;
            eventmanager.StartEvent(3, false);
            lastEventStart = true;
            CurrentStep++;
        }
        else if (eventmanager.ShieldersDie >= 2 && lastEventStart == false && looterDie == false && eventmanager.GetCurrentEvent() == 2)
        {
            LevelState.cantButtonsSquareHUD = 3;
            eventmanager.StartEvent(3, false);
            lastEventStart = true;
            CurrentStep++;
        }

    }

    void StepFour()
    {
        Debug.Log(eventmanager.GetCurrentEvent());
        // Shows unit info 3 once: at event 4 on the looter path and at event 3 on the other.
        if(looterDie == true && instanceShowUnity == null && CurrentStep == 3 && eventmanager.GetCurrentEvent() == 4)
        {
            instanceShowUnity = Instantiate(showNewUinty, new Vector2(-1100, 0), Quaternion.identity);
            instanceShowUnity.GetComponent<ShowNewUnity>().SetInfoUnity(3);
            CurrentStep++;
        }
        else if(looterDie == false && instanceShowUnity == null && CurrentStep == 3 && eventmanager.GetCurrentEvent() == 3)
        {
            instanceShowUnity = Instantiate(showNewUinty, new Vector2(-1100, 0), Quaternion.identity);
            instanceShowUnity.GetComponent<ShowNewUnity>().SetInfoUnity(3);
            CurrentStep++;
        }
    }
}
