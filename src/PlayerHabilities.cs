/*
 * Lets the player pick an ability button and place that ability with a click in the world.
 * SetButtonSelect toggles the chosen button and swaps its icon. A left click that passes the
 * checks in Update calls InstantHabilitie, which spawns the matching prefab at the click point,
 * returns the icon to idle, starts that button's CooldownButtonController cooldown and clears the
 * selection. Buttons are told apart only by GameObject name, "RoyalWhip" or "Catapult".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerHabilities : MonoBehaviour
{
    /// <summary>
    /// Prefabs to spawn: index 0 for RoyalWhip, index 1 for Catapult.
    /// </summary>
    public GameObject[] habilities;
    /// <summary>
    /// Icons for the button's first child Image: 0 and 1 are RoyalWhip idle and selected, 2 and 3
    /// are Catapult idle and selected.
    /// </summary>
    public Sprite[] images;
    /// <summary>
    /// Currently selected button, or null when none is selected; a click in the world does nothing
    /// while it is null.
    /// </summary>
    public GameObject activeButton;
    internal LevelState levelState;
    private bool puedoTirar = false;

    private GameObject catapult;

    public int counts;



    // Start is called before the first frame update
    void Start()
    {
       
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        catapult = GameObject.Find("CatapultObject");



    }

    // Update is called once per frame
    void Update()
    {
        if (levelState != null)
        {
            if (!levelState.gamePaused)
            {
                // A raycast with a zero direction returns every 2D collider overlapping the
                // clicked point.
                if (Input.GetMouseButtonDown(0))
                {                    

                    // obtenemos el punto de click en la pantalla y lo convertimos a coordenadas del mundo.
                    Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    // hacemos un recast con las ocordenadas recividas.
                    RaycastHit2D[] hit = Physics2D.RaycastAll(mousePosition, Vector2.zero);

                    EventSystem e = EventSystem.current;

                    if (!levelState.gamePaused)
                    {
                        if (!levelState.GetWinConditionState() && !levelState.GetLooseConditionState())
                        {
                            // The click is ignored when it lands on UI, on a collider tagged
                            // ButtonTabern or Respawn, or once the level is won or lost.
                            if (!IsPointerOverUIObject() && activeButton != null)
                            {
                                if (!IsHItTag(hit, "ButtonTabern"))
                                {
                                    if (!IsHItTag(hit, "Respawn"))
                                    {
                                        InstantHabilitie(mousePosition);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    private bool IsPointerOverUIObject()
    {
        // Raycasts through every UI raycaster of the current EventSystem at the mouse position;
        // any result means the pointer is over UI.
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    public void SetButtonSelect(GameObject aButton)
    {
        // The selection changes only while the level timer is above zero.
        if (levelState.GetLevelTimer() > 0)
        {
            // Clicking the selected button again deselects it and restores its idle icon.
            if (activeButton != null && IsSameObject(aButton, activeButton))
            {
                if (activeButton.name == "RoyalWhip")
                {
                    activeButton.transform.GetChild(0).GetComponent<Image>().sprite = images[0];

                }if (activeButton.name == "Catapult")
                {
                    activeButton.transform.GetChild(0).GetComponent<Image>().sprite = images[2];
                }
                activeButton = null;

            }
            else
            {
                // Resets the previously selected button's icon before the new one takes its place;
                // DisableAll does not clear activeButton itself.
                DisableAll();

                activeButton = aButton;
                
                if (activeButton.name == "RoyalWhip")
                {
                    activeButton.transform.GetChild(0).GetComponent<Image>().sprite = images[1];
                } if (activeButton.name == "Catapult")
                {
                    activeButton.transform.GetChild(0).GetComponent<Image>().sprite = images[3];
                }

            }
        }        
    }

    public void DisableAll()
    {
        if(activeButton != null)
        {
            if (activeButton.name == "RoyalWhip")
            {
                activeButton.transform.GetChild(0).GetComponent<Image>().sprite = images[0];

            }
            if (activeButton.name == "Catapult")
            {
                activeButton.transform.GetChild(0).GetComponent<Image>().sprite = images[2];
            }
        }
    }

    public void InstantHabilitie(Vector2 aPontToSpawn)
    {
        if (activeButton.name == "RoyalWhip")
        {
            GameObject hability = Instantiate(habilities[0], aPontToSpawn, Quaternion.identity);
        }

        if (activeButton.name == "Catapult")
        {

            GameObject hability = Instantiate(habilities[1], aPontToSpawn, Quaternion.identity);
            // The spawned catapult ability gets the scene's CatapultObject found in Start.
            hability.GetComponent<CatapultHabilitie>().SetCatapult(catapult);
            
            
        }

        DisableAll();

        // Needs activeButton to be non-null and to carry a CooldownButtonController; the cooldown
        // starts even for a button name that spawned nothing.
        activeButton.GetComponent<CooldownButtonController>().ButtonInitCooldown();
        activeButton = null;
    }

    private void DebuHit(RaycastHit2D[] hit)
    {
        for(int i  = 0; i < hit.Length; i++)
        {
            Debug.Log(hit[i].transform.gameObject.name);
        }
    }

    /// <summary>
    /// True as soon as any hit collider has the tag; false for an empty hit array.
    /// </summary>
    private bool IsHItTag(RaycastHit2D[] hit, string aTag)
    {
        for (int i = 0; i < hit.Length; i++)
        {
            if(hit[i].collider.tag == aTag)
            {
                return true;
            } 
        }

        return false;
    }

    /// <summary>
    /// Index of aButton in habilities, or -1 if it is not there.
    /// </summary>
    public int GetIndexButton(GameObject aButton)
    {
        for (int i = 0; i < habilities.Length; i++)
        {
            if (aButton.gameObject == habilities[i].gameObject)
            {
                return i;
            }
        }

        return -1;
    }

    public bool IsSameObject(GameObject aGameObjectOne, GameObject aGameObjectTwo)
    {
        if (aGameObjectOne == aGameObjectTwo)
        {
            return true;
        }

        return false;
    }

}
