using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Any pointer press on the box ends the dialogue through textDialogue.
/// </summary>
public class DialogueBox : MonoBehaviour, IPointerDownHandler
{
    public TypeWriterEffect textDialogue;
    public GameObject characterSpeak;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetWhoDialogue(Sprite aWho)
    {
        // characterSpeak must carry an Image, whose sprite shows the speaker.
        characterSpeak.GetComponent<Image>().sprite = aWho;
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        textDialogue.ExitDialogue();
    }
}
