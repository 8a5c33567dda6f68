/*
 * Handles clicks on the map to show an info panel for the clicked unit or building. On a left
 * click while the level is unpaused and neither won nor lost, it hides every panel and raycasts at
 * the cursor. By the tag of what was hit, it records the selected object (the hit collider's
 * parent) and a string naming which panel to show. Each later frame, while that object exists and
 * is not tagged Die, it refreshes the panel from the object's components and, for towers and
 * buildings, shows a tinted circle sized to the object's collider; otherwise it clears the
 * selection and hides everything.
 */
using UnityEngine;

public class HudStats : MonoBehaviour
{
    private LevelState levelState;
    public GameObject InfoGoblins;
    public GameObject InfoTower;
    public GameObject InfoEstructure;
    public GameObject InfoEstructureLevel;
    private ShowInfo showInfo;
    public GameObject infoObject;
    /// <summary>
    /// Names the panel kind for the current selection; Update compares it with the same literal
    /// strings set in the click branch, so the two places must use identical text.
    /// </summary>
    private string infoactive;
    /// <summary>
    /// The single live range circle; InstanceRange creates it only while it is null, and OffInfoHUD
    /// destroys it.
    /// </summary>
    private GameObject rangeInstance;
    public GameObject rangePrefab;
    private PlayerHabilities playerHabilities;
    
    void Start()
    {
        showInfo = InfoGoblins.GetComponentInChildren<ShowInfo>();
        playerHabilities = GameObject.Find("PlayerHabilities").GetComponent<PlayerHabilities>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
    }

    void Update()
    {
      
        if (Input.GetMouseButtonDown(0)  && !levelState.gamePaused && !levelState.GetWinConditionState() && !levelState.GetLooseConditionState())
        {
            // Hiding every panel first makes each click start from an empty HUD; the refresh block
            // below shows the right panel again if a selection remains.
            OffInfoHUD();
            Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            // A zero direction returns every collider under the point, so one click can hit
            // several tagged objects; the tag checks below choose by their order, not by depth.
            RaycastHit2D[] hit = Physics2D.RaycastAll(pos, Vector2.zero);

            // A Respawn hit clears the selection; an active ability button with no Respawn hit
            // leaves the previous selection, which the refresh below shows again.
            if(!IsHItTag(hit, "Respawn") && playerHabilities.activeButton == null)
            { 
            if (IsHItTag(hit, "InfoObject"))
            {
               
                    // The selected object is the parent of the first hit carrying the tag, so
                    // these tagged colliders must sit on a child of the unit.
                    infoObject = hit[IsHItTagIndex(hit, "InfoObject")].transform.parent.gameObject;
                    IsUnity();
                    infoactive = "IsUnity";
                }
            else if (IsHItTag(hit, "InfoTower"))
            {
                infoObject = hit[IsHItTagIndex(hit, "InfoTower")].transform.parent.gameObject;
                IsTowerEstructure();
                infoactive = "IsTowerEstructure";

            }
            else if (IsHItTag(hit, "InfoEstructure"))
            {
                // Unbuilt build spots clear infoactive but keep infoObject, so the refresh below
                // matches no branch and shows nothing.
                if (ReturnNameEquals(hit, "InfoEstructure", "BuildEstructure")|| ReturnNameEquals(hit, "InfoEstructure", "BuildEstructure(Clone)"))
                {
                    infoactive = string.Empty;
                    OffInfoHUD();
                }
                else
                {
                    infoObject = hit[IsHItTagIndex(hit, "InfoEstructure")].transform.parent.gameObject;
                    IsBuildEstructure();
                    infoactive = "IsBuildEstructure";
                }

            }
                else if (IsHItTag(hit, "InfoEstructureLevels"))
                {
                     infoObject = hit[IsHItTagIndex(hit, "InfoEstructureLevels")].transform.parent.gameObject;
                        IsBuildEstructureLevel();
                        infoactive = "InfoEstructureLevel";
                }
            else if (IsHItTag(hit, "BuildEstructure"))
                {
                    infoactive = string.Empty;
                    OffInfoHUD();
                }
            else
            {
                infoObject = null;
                OffInfoHUD();
            }
        }else if(IsHItTag(hit, "Respawn"))
            {
                infoObject = null;
                OffInfoHUD();
            }
}
        // Runs every frame, not only on clicks, so hp and other values track live changes;
        // retagging the object Die drops the selection.
        if (infoObject != null && infoObject.tag != "Die")
        {
            if(infoactive == "IsUnity")
            {
                IsUnity();
            }
            else if(infoactive == "IsTowerEstructure")
            {
                IsTowerEstructure();
                // Called every frame, but InstanceRange creates the circle only once per
                // selection.
                InstanceRange();
            }
            else if(infoactive == "IsBuildEstructure")
            {
                IsBuildEstructure();
                InstanceRange();
            }
            else if (infoactive == "InfoEstructureLevel")
            {
                IsBuildEstructureLevel();
            }
        }
        else 
        {
            infoactive = string.Empty;
            infoObject = null;
            OffInfoHUD();
        }
    }

    /// <summary>
    /// Hides the panels only when the selection is gone or tagged Die.
    /// </summary>
    public void OffActiveObject()
    {
        if(infoObject == null || infoObject.tag == "Die")
        {
            OffInfoHUD();
        }
        
    }

    /// <summary>
    /// Fades the goblin panel in if it is hidden, then fills it from Goblin or Enemy; Enemy has one
    /// defence value, so it fills both defence slots.
    /// </summary>
    public void IsUnity()
    {
        if(!InfoGoblins.activeInHierarchy)
        {
            InfoGoblins.GetComponent<FadeObject>().StartFadeIn();
        }
        if(infoObject.GetComponent<Goblin>())
        {
            showInfo = InfoGoblins.GetComponentInChildren<ShowInfo>();
            
            Goblin mono = infoObject.GetComponent<Goblin>();
            
            showInfo.SetTextInfoGoblin(mono.nameGoblin, Mathf.RoundToInt(mono.hp).ToString(), mono.damageNow.ToString(),
                mono.defenceVsMele.ToString() ,mono.defenceVsArrows.ToString(), mono.hpMax.ToString());
        }
        else if( infoObject.GetComponent<Enemy>())
        {
            showInfo = InfoGoblins.GetComponentInChildren<ShowInfo>();

            Enemy mono = infoObject.GetComponent<Enemy>();

            showInfo.SetTextInfoGoblin(mono.nameObject, Mathf.RoundToInt(mono.hp).ToString(), mono.damage.ToString(),
                mono.defence.ToString(), mono.defence.ToString(), mono.hpMax.ToString());

        }

    }

    public void IsTowerEstructure()
    {
        if (!InfoTower.activeInHierarchy)
        {
            InfoTower.GetComponent<FadeObject>().StartFadeIn();
        }
        if(infoObject.GetComponent<GoblinStructure>())
        {
            showInfo = InfoTower.GetComponentInChildren<ShowInfo>();

            GoblinStructure mono = infoObject.GetComponent<GoblinStructure>();

            // Attacks per second with one decimal, e.g. a cooldown of 0.5 gives "2.0/s".
            string attackV = (1/mono.attackCoolDown).ToString("F1") + "/s";

            showInfo.SetTextInfoEnemy(mono.nameTower, mono.damage.ToString(), attackV, Mathf.RoundToInt(mono.hp).ToString(),mono.hpMax.ToString());
            
        }
        else if(infoObject.GetComponent<Enemy>())
        {
            showInfo = InfoTower.GetComponentInChildren<ShowInfo>();

                Enemy mono = infoObject.GetComponent<Enemy>();

            string attackV = (1/mono.attackCoolDown).ToString ("F1")+ "/s";

                showInfo.SetTextInfoEnemy(mono.nameObject, mono.damage.ToString(), attackV, Mathf.RoundToInt(mono.hp).ToString(), mono.hpMax.ToString());
        }

    }
    public void IsBuildEstructure()
    {
        if (!InfoEstructure.activeInHierarchy)
        {
            InfoEstructure.GetComponent<FadeObject>().StartFadeIn();
        }
        if (infoObject.GetComponent<GoblinStructure>())
        {
            showInfo = InfoEstructure.GetComponentInChildren<ShowInfo>();

            GoblinStructure mono = infoObject.GetComponent<GoblinStructure>();

            showInfo.SetTextInfoEstructure(mono.nameTower, Mathf.RoundToInt(mono.hp).ToString(),mono.effect, mono.hpMax.ToString());
        }

        // Not an else branch, so an object holding both GoblinStructure and TabernControll is
        // written twice and ends with the TabernControll values.
        if (infoObject.GetComponent<TabernControll>())
        {
            showInfo = InfoEstructure.GetComponentInChildren<ShowInfo>();

            TabernControll mono = infoObject.GetComponent<TabernControll>();

            showInfo.SetTextInfoEstructure(mono.nameTower, Mathf.RoundToInt(mono.hp).ToString(), mono.effect, mono.hpMax.ToString());
        }
    }
    public void InstanceRange()
    {
        if (infoObject != null && rangeInstance == null)
        {
            CircleCollider2D prefabCollider = infoObject.GetComponent<CircleCollider2D>();
            if (prefabCollider != null)
            {
                // The circle is centred on the collider's world position plus its offset.
                Vector2 spawnPosition = (Vector2)prefabCollider.transform.position + prefabCollider.offset;
                rangeInstance = Instantiate(rangePrefab, spawnPosition, Quaternion.identity);

                // Scale is the collider width over the sprite width, e.g. a collider 6 units wide
                // and a sprite 2 units wide give 3, so the circle covers the range.
                float scaleFactor = (prefabCollider.bounds.size.x / rangePrefab.GetComponent<SpriteRenderer>().bounds.size.x);
                rangeInstance.transform.localScale = new Vector3(scaleFactor, scaleFactor, 1f);
                // Enemies get a translucent blue circle and goblin units or structures a red one,
                // both at alpha 0.35.
                if (infoObject.GetComponent<Enemy>())
                {
                    rangeInstance.GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 1f, 0.35f); 
                    
                }
                else if(infoObject.GetComponent<GoblinStructure>() || infoObject.GetComponent<Goblin>())
                {
                    rangeInstance.GetComponent<SpriteRenderer>().color = new Color(1f, 0f, 0f, 0.35f);
                }
            }
        }
    }

    public void IsBuildEstructureLevel()
    {
        if (!InfoEstructureLevel.activeInHierarchy)
        {
            InfoEstructureLevel.GetComponent<FadeObject>().StartFadeIn();
        }
        if (infoObject.GetComponent<GoblinStructure>())
        {
            showInfo = InfoEstructureLevel.GetComponentInChildren<ShowInfo>();

            GoblinStructure mono = infoObject.GetComponent<GoblinStructure>();


           
            showInfo.SetTextInfoEstructureLevel(mono.nameTower, mono.effect);
        }

        if (infoObject.GetComponent<TabernControll>())
        {
            showInfo = InfoEstructureLevel.GetComponentInChildren<ShowInfo>();

            TabernControll mono = infoObject.GetComponent<TabernControll>();



            showInfo.SetTextInfoEstructureLevel(mono.nameTower, mono.effect);
        }
    }


    /// <summary>
    /// Returns on the first match; an empty hit array gives false.
    /// </summary>
    private bool IsHItTag(RaycastHit2D[] hit, string aTag)
    {
        for (int i = 0; i < hit.Length; i++)
        {
            if (hit[i].collider.tag == aTag)
            {
                return true;
            }
        }



        return false;
    }

    /// <summary>
    /// Also requires the parent's exact name; instantiated copies carry the "(Clone)" suffix, so
    /// the caller checks both names.
    /// </summary>
    private bool ReturnNameEquals(RaycastHit2D[] hit, string aTag,string aName)
    {
        for (int i = 0; i < hit.Length; i++)
        {
            if (hit[i].collider.tag == aTag && hit[i].transform.parent.gameObject.name == aName)
            {
                return true;
            }
        }



        return false;
    }

    /// <summary>
    /// Gives -1 when no hit has the tag; the callers check IsHItTag first, so the index they use is
    /// valid.
    /// </summary>
    private int IsHItTagIndex(RaycastHit2D[] hit, string aTag)
    {
        for (int i = 0; i < hit.Length; i++)
        {
            if (hit[i].collider.tag == aTag)
            {
                return i;
            }
        } 

        return -1;
    }

    /// <summary>
    /// Destroys the range circle and starts a fade-out only on panels that are currently active, so
    /// repeated calls do not restart fades on hidden panels.
    /// </summary>
    public void OffInfoHUD()
    {
        if (rangeInstance != null)
        {
            Destroy(rangeInstance);
        }
        if (InfoGoblins.activeInHierarchy)
        {
            InfoGoblins.GetComponent<FadeObject>().StarFadeOut();
        }

        if (InfoTower.activeInHierarchy)
        {
            InfoTower.GetComponent<FadeObject>().StarFadeOut();

        }

        if (InfoEstructure.activeInHierarchy)
        {
            InfoEstructure.GetComponent<FadeObject>().StarFadeOut();
        }

        if (InfoEstructureLevel.activeInHierarchy)
        {
            InfoEstructureLevel.GetComponent<FadeObject>().StarFadeOut();
        }

    }

    /// <summary>
    /// Single-hit variant that returns false when the hit has no collider.
    /// </summary>
    private bool IsHItTag(RaycastHit2D hit, string aTag)
    {
        if (hit.collider != null && hit.collider.tag == aTag)
        {
            return true;
        }
        return false;
    }

}
