using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps up to countShieldersStop shielder slots, each tied to the stopPoint of the same index, and
/// shows a buy button whose price covers all empty slots.
/// </summary>
public class StopShielders : MonoBehaviour
{
    // Animation components
    private Animator anim;

    // Button components
    public GameObject button;

    // List of instance objects
    public List<HabilityShielder> shieldersList;

    // Stop points
    public GameObject[] stopPoints;

    int shieldersStop = 0;

    // Amount of structures in the scene
    int countShieldersStop = 4;

    // Game manager
    TabernControll tabernControll;

    // Spawn shielder
    public GameObject objectToSpawn;
    public Transform positionSpawn;

    // Spawn cost
    public int shielderCost;
    Text textCost;

    // Shielder look right or left
    public bool lookAtRight;
    
    // Some taberns didn't have them
    public bool withoutShielders;

    // Alert game
    GameObject textAlert;
    GameObject textAlertShadow;

    void Start ()
    {
        textAlert = GameObject.Find("Alert");
        textAlertShadow = GameObject.Find("AlertShadow");

        textCost = button.GetComponentInChildren<Text>();

        anim = button.GetComponent<Animator>();

        tabernControll = GetComponentInParent<TabernControll>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        //Check if don't have button
        if (!withoutShielders)
        {
            // Start the hability it's fighting
            if(AreFighting())
                button.SetActive(false);

            // Check if it's stop the goblins
            else if (tabernControll.getCantWarriors() > 0 || tabernControll.GetCantDrunkWarriorsToSpawn() > 0 || tabernControll.lootersList.Count <= 0 || AreFighting())
            {
                // Each condition is paired with the active check so SetActive is only called when
                // the button is showing.
                if (button.activeInHierarchy && tabernControll.GetCantDrunkWarriorsToSpawn() > 0 || button.activeInHierarchy && tabernControll.getCantDrunkWarriors() > 0 || button.activeInHierarchy && AreFighting() || button.activeInHierarchy && tabernControll.lootersList.Count <= 0)
                {
                    button.SetActive(false);
                }
            }
            else if (tabernControll.lootersList.Count > 0)
            {
                if (!button.activeInHierarchy)
                    button.SetActive(true);

                // Update cost next spawn
                if (((countShieldersStop - CountShieldersList()) * shielderCost).ToString() != textCost.text)
                {
                    textCost.text = ((countShieldersStop - CountShieldersList()) * shielderCost).ToString();
                }

                // Change button color
                if ((countShieldersStop - CountShieldersList()) * shielderCost > LevelState.levelBeer)
                {
                    if (textCost.color != Color.red)
                        textCost.color = Color.red;
                }
                else
                {
                    // Gold colour when the player can afford the refill.
                    if (textCost.color != new Color32(219, 173, 44, 255))
                        textCost.color = new Color32(219, 173, 44, 255);
                }

            }
            
        }
        else
        {
            button.SetActive(false);
        }
          
        //Count shielders
        UpdateShieldersList();
    }

    // Instance shielder object
    public void InstanceShielders()
    {


        // Payment is all or nothing: either every empty slot is filled or none.
        if ((countShieldersStop - CountShieldersList()) * shielderCost <= LevelState.levelBeer && !AreFighting())
        {
            int cantInst = countShieldersStop - CountShieldersList();

            for (int i = 0; i < cantInst; i++)
            {
                int emptyPosition = EmptyPosition(); // position in the list to instance
                GameObject instantitive = Instantiate(objectToSpawn, positionSpawn.position, Quaternion.identity);
                // Slots are reused by index so each shielder keeps the stop point of its slot;
                // EmptyPosition returns -1 if no slot is null, so shieldersList must hold
                // countShieldersStop entries.
                shieldersList[emptyPosition] = instantitive.GetComponent<HabilityShielder>();
                shieldersList[emptyPosition].SetAbilityPosition(stopPoints[emptyPosition].transform);
                shieldersList[emptyPosition].StartHability(lookAtRight);
                // Beer is taken per shielder, summing to the checked total.
                LevelState.levelBeer -= shielderCost;
            }
        } else if ((countShieldersStop - CountShieldersList()) * shielderCost > LevelState.levelBeer)
        {
            textAlert.GetComponent<Text>().GetComponent<AlertText>().StartParpadeo();
            textAlertShadow.GetComponent<Text>().GetComponent<AlertText>().StartParpadeo();
        }
    }

    // Check if it's fiting
    bool AreFighting()
    {
        for (int i = 0; i < shieldersList.Count; i++)
        {
            // A shielder with an enemyAttacking set blocks both the button and new purchases.
            if (shieldersList[i] != null && shieldersList[i].GetComponent<Goblin>().enemyAttacking != null) // it is fighting, he is in our squeres
            {
                return true;
            }

        }
        return false;
    }

    // Count shielders activated
    public int CountShieldersList()
    {
        int cantShielders = 0;
        for (int i = 0; i < shieldersList.Count; i++)
        {
            if (shieldersList[i] != null && shieldersList[i].transform.tag != "Die")
                cantShielders++;
        }
        return cantShielders;
    }

    // Update the shielder list
    void UpdateShieldersList()
    {
        for (int i = 0; i < shieldersList.Count; i++)
        {
            // Dead shielders free their slot so a later purchase can refill it.
            if (shieldersList[i] == null || shieldersList[i].transform.tag == "Die")
                shieldersList[i] = null;
        }
    }

    // Check if the shielder is in the list
    bool IsInShilderList(GameObject aShielder)
    {
        for (int i = 0; i < shieldersList.Count; i++)
        {
            if(aShielder != null && shieldersList[i] != null && shieldersList[i].gameObject == aShielder.gameObject)
                return true;
        }
        return false;
    }

    // Get the index in the list
    int IndexInShilderList(GameObject aShielder)
    {
        for (int i = 0; i < shieldersList.Count; i++)
        {
            if (shieldersList[i] != null && shieldersList[i].gameObject == aShielder.gameObject)
                return i;
        }
        return -1;
    }

    // Get the empty position available in the list
    int EmptyPosition()
    {
        // An empty list returns 0, which the indexer in InstanceShielders cannot use.
        if (shieldersList.Count > 0)
        {
            for (int i = 0; i < shieldersList.Count; i++)
            {
                if (shieldersList[i] == null)
                    return i;
            }

            return -1;
        }
        return 0;
    }
}
