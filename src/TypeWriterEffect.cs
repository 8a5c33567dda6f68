using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static DialogueManager;

/// <summary>
/// Manage the individual texts of the dialog box, adding the effect of writing each letter and showing the dialog box
/// </summary>
public class TypeWriterEffect : MonoBehaviour
{
	//Serialized fields
	public float delay = 0.1f;

	//Private
	private string fullText;
    private DialogueManager dialogueManager;
    private bool texting = false;
    private bool quitDialogue = false;
    private Coroutine co;
    private string currentText = string.Empty;
    /// <summary>
    /// Set once the whole text has been typed; the Update timer counts only while this is true.
    /// </summary>
    public bool waitForClick = false;
	private LevelState levelState;
	private int side;
    private float timer = 0;
	public float delayExitDialogueWithoutPause = 3f; // in seconds
    public float timeTotalDelay = 0;


    private void Start()
	{
		levelState = GameObject.Find("LevelState").GetComponent<LevelState>();

		// The side is taken from the parent's name: only "DialogueBoxRight" gives side 2, and any
		// other parent counts as the left box.
		if (transform.parent.name == "DialogueBoxRight")
		{
			side = 2;
		}
		else
		{
			side = 1;
		}

		dialogueManager = GameObject.Find("DialogueManager").GetComponent<DialogueManager>();
	}
	private void Update()
	{
		//When the game is not paused and the text has been fully written, a timer runs so that
		//the dialog box moves on automatically in case the player does not click.
		//The waiting time depends on the length of the text, so short texts go faster than long ones.
		//Otherwise the timer is restarted.
		if (!levelState.gamePaused && waitForClick)
        {

            timer += Time.deltaTime;
			// The wait grows with text length. Example: 40 letters with the 3 second default gives
			// 120 seconds before the dialogue moves on by itself.
			timeTotalDelay = delayExitDialogueWithoutPause * fullText.Length;
			if (timer >= (delayExitDialogueWithoutPause * fullText.Length))
            {
                ExitDialogue();
            }
        } 
		else
        {
            // A pause or a new line restarts the wait from zero rather than carrying over the time
            // already counted.
            timer = 0;
        }
	}

	/// <summary>
	/// Writes the text in the dialog box letter by letter,
	/// setting the texting flag while writing and waiting for a click afterwards.
	/// </summary>
	private IEnumerator ShowText()
    {
		//String is discovered and displayed in the dialog box without pressing click.
		texting = true;
        for (int i = 0; i < fullText.Length; i++)
        {
            currentText = fullText.Substring(0, i + 1);
			GetComponent<Text>().text = currentText;
            yield return new WaitForSeconds(delay);
		}
        texting = false;
        waitForClick = true;
	}

    /// <summary>
    /// IsTexting allows to check whether the dialogue is typing out
    /// </summary>
    public bool IsTexting()
    {
        return texting;
    }

    /// <summary>
    /// IsWaitForClick allows you to check if the text is fully written and waiting for the user
    /// </summary>
    public bool IsWaitForClick()
    {
        return waitForClick;
    }


    /// <summary>
    /// ExitDialogue allows you, when the pause menu is not shown, to exit the dialog.
    /// It is called when the player clicks or automatically after a time.
    /// It stops the coroutine ShowText, shows the full text,
    /// moves on to the next dialogue or ends the event, and stops waiting for a click.
    /// </summary>
    public void ExitDialogue()
	{
		// While the pause menu is open, clicks and the timer are both ignored, and waitForClick
		// stays true.
		if (!levelState.showMenuPause)
		{
			//it is checked that it is not paused
			StopCoroutine(co);
			//the coroutine is stopped
			GetComponent<Text>().text = fullText;
			//the full text is shown at once
			texting = false;

			//the dialogue Manager controls that if there are more dialogue boxes continuously to move to the next one
			if (dialogueManager.GetFinallyDialogue()) {
				dialogueManager.SetNextIndexDialog(side);	
			}
			else {
				dialogueManager.ForcedExitDialogue();
			}
			waitForClick = false;//with this you can wait for the next click.
			
		}
	}

	/// <summary>
	/// to Set the text in the dialog box, it tells what you are going to say or what the character thinks of the situation in the level.
	/// </summary>
	public void SetText(string aFullText)
	{
		// An empty string only clears the label; it starts no coroutine and leaves fullText and
		// the flags as they were.
		if (aFullText == string.Empty)
		{
			GetComponent<Text>().text = aFullText;
		}
		else
		{
			fullText = aFullText;
			quitDialogue = false;
			// Any coroutine from a previous line is not stopped here; callers avoid overlaps by
			// checking IsTexting and IsWaitForClick first.
			co = StartCoroutine(ShowText());
		}
		
	}
}
