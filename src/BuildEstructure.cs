/*
 * Handles a build spot. Clicking it toggles its tower-choice buttons, and clicking anything
 * untagged hides them. Only one spot shows buttons at a time: PrenderBotones claims
 * LevelState.hudConstructoractivo and ApagarBotones clears it. Clicks are ignored while the game
 * is paused, won or lost, or while a player ability button is active, and an active ability also
 * closes the buttons. Instansing receives the chosen button's name, locks the spot into building
 * mode and starts the hammer animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildEstructure : MonoBehaviour
{
    public GameObject btnTower;
    public GameObject btnChamanTower;
    public GameObject hammer;
    public bool botonesPrendidos;

    private LevelState levelState;
    /// <summary>
    /// Set only by Instansing and never cleared here. Once true, clicks stop toggling the buttons
    /// and Update hides them every frame.
    /// </summary>
    private bool instansing;
    private string button;
    private PlayerHabilities playerHabilities;

    private void Awake()
    {
        playerHabilities = GameObject.Find("PlayerHabilities").GetComponent<PlayerHabilities>();
    }
    // Start is called before the first frame update
    void Start()
    {
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
    }

    // Update is called once per frame
    void Update()
    {
        // Repeated every frame while building. It keeps the button sprites, colliders and labels
        // disabled and keeps the unchosen button inactive.
        if(instansing)
        {
            offChildrenSprites();
            OffOtherButton();
        }
        if(Input.GetMouseButtonDown(0) && !levelState.gamePaused && !levelState.GetWinConditionState() && !levelState.GetLooseConditionState() && playerHabilities.activeButton == null)
        {
            Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D[] hit;

            // A zero-length cast returns every 2D collider under the clicked world point, so
            // overlapping objects are all checked.
            hit = Physics2D.RaycastAll(pos, Vector2.zero);

            if (!instansing)
            {
                // The tag check asks whether any build spot was clicked, and the object check
                // separates this spot from the others. A click on another spot changes nothing
                // here; that spot's PrenderBotones closes these buttons instead, unless this spot
                // is mid-build.
                if (IsHItTag(hit, "BuildEstructure") && hit.Length != 0)
                {
                    if (IsObjectHit(hit, this.gameObject))
                    {
                        // The buttons open if either one is inactive. A spot without a shaman
                        // button toggles on the tower button alone.
                        if (!btnTower.activeInHierarchy || (btnChamanTower != null && !btnChamanTower.activeInHierarchy))
                        {
                            PrenderBotones();
                        }
                        else if (btnTower.activeInHierarchy || (btnChamanTower != null && btnChamanTower.activeInHierarchy))
                        {
                            ApagarBotones();
                        }
                    }
                }
                else
                {
                    // A click that hits nothing tagged BuildEstructure closes the buttons.
                    ApagarBotones();
                }
            }

        }
        else if(playerHabilities.activeButton != null && !instansing)
        {
            ApagarBotones();
        }
        
    }

    /// <summary>
    /// Clears the shared active-spot reference, whichever spot it points at, and then hides the
    /// buttons. btnChamanTower is optional throughout this class.
    /// </summary>
    public void ApagarBotones()
    {
        if (levelState.hudConstructoractivo != null)
        {
            levelState.hudConstructoractivo = null;
        }
        botonesPrendidos = false;
        btnTower.SetActive(false);
        if(btnChamanTower != null)
        {
            btnChamanTower.SetActive(false);
        }
    }

    public void PrenderBotones()
    {
        // The previously open spot is closed only if it is not building. This spot then becomes
        // the one LevelState tracks.
        if (levelState.hudConstructoractivo != null)
        {
            if (!levelState.hudConstructoractivo.instansing)
            {
                levelState.hudConstructoractivo.ApagarBotones();
            }
        }
        levelState.hudConstructoractivo = this.GetComponent<BuildEstructure>();
        botonesPrendidos = true;
        btnTower.SetActive(true);
        if (btnChamanTower != null)
        {
            btnChamanTower.SetActive(true);
        }
    }

    private void offChildrenSprites()
    {
        SpriteRenderer[] spriteRenderers = btnTower.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            spriteRenderers[i].enabled = false;
        }
        if (btnChamanTower != null)
        {
            SpriteRenderer[] spriteChamanRenderers = btnChamanTower.GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < spriteChamanRenderers.Length; i++)
            {
                spriteChamanRenderers[i].enabled = false;
            }
            // Besides hiding the sprites, the colliders and the Text labels are disabled so the
            // hidden buttons cannot be clicked. Passing true finds labels even when they are
            // inactive.
            btnChamanTower.GetComponent<BoxCollider2D>().enabled = false;
            btnChamanTower.GetComponentInChildren<Text>(true).enabled = false;
        }
        btnTower.GetComponent<BoxCollider2D>().enabled = false;
        btnTower.GetComponentInChildren<Text>(true).enabled = false;
    }
    private void OffOtherButton()
    {
        // The chosen button's name decides which other button is deactivated. Both the prefab name
        // and its "(Clone)" instance name match. The shaman "(Clone)" name only counts when a
        // shaman button exists.
        if (button == "GoblinChamanButton" || (btnChamanTower != null && button == "GoblinChamanButton(Clone)"))
        {
            btnTower.SetActive(false);
        }
        if (button == "GoblinTowerButton" || button == "GoblinTowerButton(Clone)")
        {
            if(btnChamanTower != null)
            {
                btnChamanTower.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Linear scan of the hits. An empty array returns false.
    /// </summary>
    private bool IsHItTag(RaycastHit2D[] hit, string aTag)
    {

        for (int i = 0; i < hit.Length; i++)
        {
            if (hit[i].collider.tag == aTag)
                return true;
        }
        return false;
    }
    private bool IsObjectHit(RaycastHit2D[] hit, GameObject aObject)
    {

        for (int i = 0; i < hit.Length; i++)
        {
            if (hit[i].collider.gameObject == aObject.gameObject)
                return true;
        }
        return false;
    }
    public void DestroyBuildEstructure()
    {
        Destroy(this.gameObject);
    }
    public void Instansing(string aButton)
    {
        instansing = true;
        button = aButton;
        hammer.GetComponent<Animator>().SetBool("Instansing", instansing);
    }

    public void SetSprite(Sprite aSprite)
    {
        this.GetComponent<SpriteRenderer>().sprite = aSprite;
    }
}
