/*
 * Slides the pause menu in and out by setting the Animator float Direction to 1 while LevelState
 * reports a pause with the menu shown and the level not over, and to -1 otherwise, showing or
 * hiding a black backdrop along with it. Direction is written only when it changes, and each write
 * re-enables the Animator, so a change is still played after StopAnim has turned it off.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu : MonoBehaviour {

    private RectTransform faceButton;
    Vector3 newPos = new Vector3(0, 301, 0);
    Vector3 newPosUp = new Vector3(0, 834, 0);

    private LevelState levelState;
    public GameObject blackImage;

    Animator animatorComponent;

    Vector3 buttonVelocity = Vector3.zero;
    float smoothTime = 0.5f;


    // Use this for initialization
    void Start () {
        animatorComponent = GetComponent<Animator>();
        // Needs an object named LevelState in the scene.
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        faceButton = GetComponent<RectTransform>();

        // Starting at 0 means the first Update always writes 1 or -1 and enables the Animator.
        GetComponent<Animator>().SetFloat("Direction", 0);
    }
	
	// Update is called once per frame
	void Update () {
        MenuConAnimacion();
    }

    public void  MenuConAnimacion()
    {
        if(levelState.gamePaused == true && levelState.showMenuPause == true
           && levelState.GetLooseConditionState() == false && levelState.GetWinConditionState() == false)
        {
            if(blackImage.activeInHierarchy == false)
            {
                blackImage.SetActive(true);
            }
            if (animatorComponent.GetFloat("Direction") != 1)
            {
                GetComponent<Animator>().enabled = true;
                GetComponent<Animator>().SetFloat("Direction", 1);
            }
        }
       
        else
        {
            if (blackImage.activeInHierarchy == true)
            {
                blackImage.SetActive(false);
            }
            if (animatorComponent.GetFloat("Direction") != -1)
            {
                GetComponent<Animator>().enabled = true;
                GetComponent<Animator>().SetFloat("Direction", -1);
            }
        }

    }

    public void StopAnim()
    {
        GetComponent<Animator>().enabled = false;
    }
}
