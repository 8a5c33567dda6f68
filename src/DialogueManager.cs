using Assets.Scripts.Utilities.EventManager;
using System.Collections.Generic;
using UnityEngine;
using static System.Convert;

/// <summary>
/// Contains all the methods that make the dialogues work, sort the dialogs, show the image,
/// choose it, because if the character is furious it will show a predetermined Image, among others things.
/// </summary>
public class DialogueManager : MonoBehaviour
{
	//References
	private EventManager eventManager;
	/// <summary>
	/// Indexed by GetWhoSprite from 0 to 8, so the array needs at least nine entries or a known
	/// speaker throws an out of range error.
	/// </summary>
	public Sprite[] whoSprites;
	public GameObject dBoxLeft;
	public GameObject dBoxRight;
	public TextAsset xmlRawFile;

	//Private
	private GameObject levelState;
	private EventClass currentEvent;
	private List<DialogueClass> dListInCurrentEvent;
	private DialogueClass currentDialogue;
	private int indexDialogue; // to scroll through the dialog
    private string data;
	/// <summary>
	/// Filled once in Awake, one entry per Event node in document order; StartEvent indexes this
	/// list directly by event id.
	/// </summary>
	private List<EventClass> eventList = new List<EventClass>(); //list of events and dialogues

	private bool dBoxLeftActive = true;
	private bool dBoxRightActive = true;


	private void Awake()
    {
		eventManager = GameObject.Find("EventManager").GetComponent<EventManager>();
		// With no XML asset the event list stays empty, and GetEventInList then returns null, so
		// StartEvent starts nothing.
		if (xmlRawFile != null)
		{
			data = xmlRawFile.text;
			parseXmlToEvents(data); // the events and dialogues are read according to the data provided in the xml file
		}
		levelState = GameObject.Find("LevelState");
	}

    void Update()
    {
        if (currentEvent != null)
        {
			// Re-read every frame while an event runs; it is the same list object as the event's,
			// so no copy is made.
			dListInCurrentEvent = currentEvent.getListDialogues(); // the whole list of dialogues of the event is read
			ShowDialogues(); // depending on the reading of the xml, the dialogues...
		}
    }

    public int GetCurrentDialogue()
    {
        return indexDialogue;
    }

	/// <summary>
	/// This method is responsible for displaying the dialogs of the current event.
	/// The dialog box of the side of the current dialogue is shown, the character image is set
	/// according to the emotional state, and the text is only set when the box is not still
	/// texting or waiting for a click.
	/// </summary>
	void ShowDialogues()
    {
		/* the dialogue list checks the difference between Left or Right to see which dialogue
		* box should show. The other box is hidden. The text is only set when IsTexting () and
		* IsWaitForClick () are both false so that when you are still texting or the box is
		* waiting for you to click the dialogue does not jump or change
		*/

		if (dListInCurrentEvent[indexDialogue].side == "1")
        {
            dBoxLeft.SetActive(true);
            dBoxRight.SetActive(false);
            // The side string is converted to an int here; the branch above already ensures it is
            // "1" or "2", so the conversion cannot fail.
            SetImageBoxWho(dListInCurrentEvent[indexDialogue].who, dListInCurrentEvent[indexDialogue].state, ToInt32(dListInCurrentEvent[indexDialogue].side), dBoxLeft);
            // Setting the text while the writer is still typing or waiting would start a second
            // coroutine and restart the line, so it is set only once per dialogue.
            if (!dBoxLeft.GetComponentInChildren <TypeWriterEffect> ().IsTexting() && !dBoxLeft.GetComponentInChildren<TypeWriterEffect>().IsWaitForClick())
            {
                dBoxLeft.GetComponentInChildren<TypeWriterEffect>().SetText(dListInCurrentEvent[indexDialogue].text);
            }
        }
        else if (dListInCurrentEvent[indexDialogue].side == "2")
        {
            dBoxRight.SetActive(true);
            dBoxLeft.SetActive(false);
            SetImageBoxWho(dListInCurrentEvent[indexDialogue].who, dListInCurrentEvent[indexDialogue].state, ToInt32(dListInCurrentEvent[indexDialogue].side), dBoxRight);
            if (!dBoxRight.GetComponentInChildren<TypeWriterEffect>().IsTexting() && !dBoxRight.GetComponentInChildren<TypeWriterEffect>().IsWaitForClick())
            {
                dBoxRight.GetComponentInChildren<TypeWriterEffect>().SetText(dListInCurrentEvent[indexDialogue].text);
            }
        }
    }

	/// <summary>
	/// Create the character image and apply the image in the dialog box
	/// </summary>
	/// <param name="aWho">whom will tell the dialog (character name)</param>
	/// <param name="aState">state of character, angry, happy, neutral</param>
	/// <param name="aSide">The side of the dialog, if it is left that it appears on the left or vice versa</param>
	/// <param name="aDialogueBox">The dialog box where they are displayed</param>
	public void SetImageBoxWho(string aWho, string aState, int aSide, GameObject aDialogueBox)
    {
        //The created images are placed in each of the sides
        if (aSide == 1)
        {
            aDialogueBox.GetComponent<DialogueBox>().SetWhoDialogue(GetWhoSprite(aWho, aState));
        }
        if (aSide == 2)
        {
            aDialogueBox.GetComponent<DialogueBox>().SetWhoDialogue(GetWhoSprite(aWho, aState));
        }

    }

	/// <summary>
	/// The Matrix sprite that stores all the images and is read according to the character and the state
	/// </summary>
	/// <param name="aWho">The name of the character</param>
	/// <param name="aState">The state that is yours to move to the image</param>
	/// <returns></returns>
	public Sprite GetWhoSprite(string aWho, string aState)
	{
		// Speaker and state names must match the XML text exactly, including case and spaces; any
		// other speaker returns null and leaves the portrait empty.
		if (aWho == "Rey Goblin")
		{
			if (aState == "Neutro")
			{
				return whoSprites[0];
			}
			if (aState == "Contento")
			{
				return whoSprites[1];
			}
			if (aState == "Furioso")
			{
				return whoSprites[2];
			}
			if (aState == "Confiado")
			{
				return whoSprites[3];
			}
			if (aState == "Preocupado")
			{
				return whoSprites[4];
			}

			// An unknown state for this speaker gives no sprite, unlike Looter and Minion, which
			// fall back to their neutral image.
			return null;
		}
		if (aWho == "Looter" || aWho == "Minion")
		{
			if (aState == "Neutro")
			{
				return whoSprites[5];
			}
			if (aState == "Preocupado")
			{
				return whoSprites[6];
			}
			return whoSprites[5];
		}
		if (aWho == "Shielder")
		{
			return whoSprites[7];
		}
		if (aWho == "Vulture")
		{
			return whoSprites[8];
		}
		return null;
	}

	/// <summary>
	/// Set the next dialog box in the current event.
	/// </summary>
	/// <param name="aSide">Which side of the dialog box to look at.</param>
	public void SetNextIndexDialog(int aSide)
    {

        // Only the box on the current dialogue's side may advance the index, so a stale click from
        // the hidden box is ignored.
        if (aSide.ToString() == dListInCurrentEvent[indexDialogue].side)
        {
			// we check that the side of the continuous dialog box is the same as 
			// side that corresponds to the dialog in the dialog list.

			if (indexDialogue + 1 < dListInCurrentEvent.Count)
            {
				indexDialogue++;// we scroll through the dialog
			}
            else
            { // when you finish scrolling through the whole dialog box the event is cleared and
				// the indexDialogue goes back to 0 so that when changing the event it does not keep
				// the last index and be skipping dialogues


				currentEvent = null;
                indexDialogue = 0;

				Invoke(nameof(DisableDialoguesBox), 3f);

                // The event id in EventManager advances right away, not after the 3 second delay.
                EndEvent();
				// after the 3 seconds wait the box will be disabled and the game would unpaused
            }
        }
    }

    public string GetSideBox()
    {
        return dListInCurrentEvent[indexDialogue].side;
	}
	/// <summary>
	/// GetFinallyDialogue tells whether there is another dialogue after the current one in the current event.
	/// </summary>
    public bool GetFinallyDialogue()
    {
        // True while a later dialogue exists; TypeWriterEffect uses this to choose between
        // advancing and ending the event.
        return indexDialogue + 1 < dListInCurrentEvent.Count;
    }


	/// <summary>
	/// LastDialogue tells whether the index has reached the number of dialogues of the current event.
	/// </summary>
    public bool LastDialogue()
    {
        // The index never reaches Count, because SetNextIndexDialog stops at Count - 1 and resets
        // to 0, so this returns true only for an event with no dialogues while the index is 0.
        return indexDialogue == dListInCurrentEvent.Count;

    }

	/// <summary>
	/// Before Exit Dialogue is used to do a condition and do an action that we decide by script outside of the manager, it is a good practice to leave the managers as independent as possible of the rest of the project to avoid possible problems, this manager does not need to know about when what event is happening but simply, how it works and the data it needs to serve in any other scene of the game without always depending on something related to the game.
	/// </summary>
	public bool GetBeforExitDialogue()
    {
        // Null until the first event has been shown in Update, so this guard keeps callers from
        // throwing before then.
        if (dListInCurrentEvent != null)
        return indexDialogue == dListInCurrentEvent.Count - 1;
        else
        {
            return false;
        }

    }

	/// <summary>
	/// DisableDialoguesBox is used to disable the dialog boxes and the levelState change to false for continue with the game
	/// </summary>
	private void DisableDialoguesBox()
    {
        // Unpausing here also ends a pause that StartEvent set for the dialogue.
        if (levelState.GetComponent<LevelState>().gamePaused)
        {
			//the method checks if the game is paused to be set to false and continue with the game
			levelState.GetComponent<LevelState>().gamePaused = false;
        }
        dBoxLeft.SetActive(false);
        dBoxRight.SetActive(false);

        RestarDialogueBox();
    }

	/// <summary>
	/// Resets the dialog box when an event ends.
	/// </summary>
	private void RestarDialogueBox()
	{
		dBoxLeft.GetComponentInChildren<TypeWriterEffect>(true).SetText(string.Empty);
		dBoxRight.GetComponentInChildren<TypeWriterEffect>(true).SetText(string.Empty);
	}

	/// <summary>
	/// DialoguesInEvent is used to count the Dialogues in the current Event
	/// </summary>
	public int DialoguesInEvent(EventClass aEvent)
    {
       return aEvent.Count();
    }


	/// <summary>
	/// A request made while another event is running is dropped, not queued.
	/// </summary>
	internal void StartEvent(int aEventIndex)
	{
		if (currentEvent == null)
		{
			currentEvent = GetEventInList(aEventIndex);
		}
	}

	/// <summary>
	/// GetEventInList is used to get the lists in a specific event, whether by the state of the goblin or by any other way.
	/// </summary>
    public EventClass GetEventInList(int aIdEvent)
    {
        if (eventList != null && eventList.Count > 0)
        {
            // There is no range check, so an id at or past the number of parsed events throws.
            return eventList[aIdEvent];
        }
        return null;
    }

	/// <summary>
	/// ForcedExitDialogue is useful for getting out of dialog box dialogs in case the events are not going well or they are stuck.
	/// </summary>
    public void ForcedExitDialogue()
    {
        currentEvent = null;
        indexDialogue = 0;
        DisableDialoguesBox();
        EndEvent();
    }


	/// <summary>
	/// ShowDialogueBox shows the left dialog box when the game is not paused.
	/// </summary>
	public void ShowDialogueBox()
	{
		if (!levelState.GetComponent<LevelState>().gamePaused)
		{
			dBoxLeft.SetActive(true);
			dBoxLeftActive = true;
		}
	}


	/// <summary>
	/// This method is key to dividing the xml, we split it into what is needed and start creating the event structure and applying the dialog box in each of the child elements that the xml has created. That this class is in the Runtime that is independent of the manager is a small structure of its own, which has the information of the event and this passes to the main manager, which would be the brains of this dialog box but it is divided so it is easy to read, understand and keep the code understandable.
	/// </summary>
	private void parseXmlToEvents(string xmlData)
	{
		// The data from the xml document is incorporated into the DialogueList
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		// Setting the resolver to null stops external entities and DTDs from being fetched while
		// the script is loaded.
		doc.XmlResolver = null;
		doc.Load(new System.IO.StringReader(xmlData));
		string path = "//DialogueList/Event";
		System.Xml.XmlNodeList nList = doc.SelectNodes(path);

		for (int i = 0; i < nList.Count; i++)
        {
			// This local variable hides the field of the same name; the field is left untouched
			// while parsing.
			EventClass currentEvent = new EventClass(); // an instance of an event class is created

			// Every child node of an Event is treated as a dialogue, so whitespace or comment
			// nodes in the XML would break the fixed child indexes below.
			for (int j = 0; j < nList.Item(i).ChildNodes.Count; j++) {

				// Child order is fixed: who, side, state, text. A dialogue with fewer than four
				// children throws here.
				string who = nList.Item(i).ChildNodes.Item(j).ChildNodes[0].InnerText; // take all the information
				string side = nList.Item(i).ChildNodes.Item(j).ChildNodes[1].InnerText; // about the Dialog Box
				string state = nList.Item(i).ChildNodes.Item(j).ChildNodes[2].InnerText; // accessing child nodes
				string text = nList.Item(i).ChildNodes.Item(j).ChildNodes[3].InnerText; // and setting each of the
				DialogueClass dCurrent = new DialogueClass(who, side, state, text); // values from the event

				currentEvent.AddDialogue(dCurrent);
			} 
			//the dialogues saved in variable are added to the Event class
			eventList.Add(currentEvent); //finally with all the dialogues saved it is
										 //added to the list of events
		}
	}

	/// <summary>
	/// EventAbailable tells whether there is an event in progress.
	/// </summary>
	public bool EventAbailable()
	{
		if (currentEvent != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// when the event ends the event manager is told to move on to the next event.
	/// </summary>
	internal void EndEvent()
	{
		// Called from both the normal end and the forced exit, so each finished event advances the
		// id exactly once.
		eventManager.ChangeEvent();
	}
}
