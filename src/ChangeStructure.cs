/*
 * Shows this object's structure options only while three things hold: it is the object selected in
 * the info HUD, withChange is set, and no player ability is active. In every other case, all
 * entries in structures are deactivated. The check reads HudStats.infoObject every frame, so
 * selecting something else or activating an ability hides the options on the next frame.
 * DestroyStructure removes the whole object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeStructure : MonoBehaviour
{
    private HudStats hudStats;
    public GameObject[] structures;
    public bool withChange;
    private PlayerHabilities playerHabilities;
    private void Awake()
    {
        playerHabilities = GameObject.Find("PlayerHabilities").GetComponent<PlayerHabilities>();
    }
    void Start()
    {
        hudStats = GameObject.Find("InfoHUD").GetComponent<HudStats>();
    }

    // Update is called once per frame
    void Update()
    {
        if (hudStats.infoObject != null)
        {
            if (hudStats.infoObject.gameObject == this.gameObject && withChange && playerHabilities.activeButton == null)
            {
                for (int i = 0; i < structures.Length; i++)
                {
                    // SetActive is called only when the state actually differs, so objects are not
                    // re-toggled every frame.
                    if (!structures[i].activeInHierarchy)
                    {
                        structures[i].SetActive(true);
                    }
                }
            }
            else
            {
                for (int i = 0; i < structures.Length; i++)
                {
                    if (structures[i].activeInHierarchy)
                    {
                        structures[i].SetActive(false);
                    }
                }
            }
        }
        else
        {
            for(int i=0; i<structures.Length; i++)
            {
                if (structures[i].activeInHierarchy)
                {
                    structures[i].SetActive(false);
                }
            }
        }
        
    }
    public void DestroyStructure()
    {
        Destroy(this.gameObject);
    }
}
