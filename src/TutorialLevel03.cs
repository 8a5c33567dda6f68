/*
 * Runs the third level's tutorial: each step waits until the event manager is on its event and
 * CurrentStep matches, then starts the next event. In turn the steps wait for more than one enemy
 * in LevelState's list, a positive count of drunk warriors to spawn at the tavern, and an object
 * named HumanShip(Clone); the third step also lets both taverns take shielders again and shows a
 * guide arrow.
 */
using UnityEngine;

public class TutorialLevel03 : MonoBehaviour {

    private DialogueManager dialogueManager;
    private EventManager eventmanager;
    private LevelState levelState;

    public GameObject dBoxLeft;
    public GameObject dBoxRight;

    public TabernControll tabernControl;

    public StopShielders tabern1;
    public StopShielders tabern2;

    public GameObject arrowShielderTabern;

    int CurrentStep = 1;


    // Use this for initialization
    void Start () {
        dialogueManager = GameObject.Find("DialogueManager").GetComponent<DialogueManager>();
        eventmanager = GameObject.Find("EventManager").GetComponent<EventManager>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        if (eventmanager != null)
        {
            eventmanager.StartEvent(0, true);
        }
    }
	
	// Update is called once per frame
	void Update () {
        StepOne();
        Steptwo();
        Stepthree();
        Stepfour();
       
    }
    void StepOne()
    {
        if(eventmanager.GetCurrentEvent() == 1 && CurrentStep == 1 && levelState.enemies.Count > 1)
        {
            eventmanager.StartEvent(1, false);
            CurrentStep++;
        }
    }
    void Steptwo()
    {
        if(eventmanager.GetCurrentEvent() == 2 && CurrentStep == 2 && tabernControl.cantDrunkWarriorsToSpawn > 0)
        {
            eventmanager.StartEvent(2, false);
            CurrentStep++;
        }
    }
    void Stepthree()
    {
        if(eventmanager.GetCurrentEvent() == 3 && CurrentStep == 3 && GameObject.Find("HumanShip(Clone)"))
        {
            eventmanager.StartEvent(3, false);
            arrowShielderTabern.SetActive(true);
            tabern1.withoutShielders = false;
            tabern2.withoutShielders = false;
            CurrentStep++;
        }
    }

    void Stepfour()
    {
        // Not tied to CurrentStep: the arrow is hidden as soon as event 4 is reached or the first
        // tavern holds a shielder, and Stepthree cannot show it again because it fires only once.
        if(eventmanager.GetCurrentEvent() == 4 || tabern1.CountShieldersList() > 0)
        {
            if(arrowShielderTabern.activeInHierarchy)
            {
                arrowShielderTabern.SetActive(false);
            }
        }
    }

}
