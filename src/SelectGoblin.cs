/*
 * Buy button for one goblin type inside a SquareHUD. Start caches the alert texts, level state and
 * parent HUD, and shows the cost; LateUpdate finds the audio manager and spawn point when they are
 * missing. Each frame, Update compares the shared static LevelState.levelBeer with goblinCost to
 * switch the button's animator and the unavailable overlay. When the game is not paused, a click
 * or a direct Select call plays a voice line or flashes the alerts, passes the goblin prefab,
 * count and cost to the spawn's SpawnObjects, and closes the HUD.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectGoblin : MonoBehaviour
{
    public GameObject goblin;
    public int cant;
    public float goblinCost;
    public Text txtCost;
    public Text txtCant;
    public GameObject spawn;
    public GameObject noAvailable;
    private LevelState levelState;
    AudioManager audioManager;
    SquareHUD squareHUD;
    GameObject textAlert;
    GameObject textAlertShadow;
    bool activeButton;

    void Start()
    {
         textAlert = GameObject.Find("Alert");
        textAlertShadow = GameObject.Find("AlertShadow");
        if(txtCost != null)
        {
            txtCost.text = goblinCost.ToString();
        }
        squareHUD = this.GetComponentInParent<SquareHUD>();
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
    }

    /// <summary>
    /// This runs after every Update and only looks up a reference while it is null, so each one is
    /// cached once found. spawn is asked from the parent SquareHUD only when none was set.
    /// </summary>
    void LateUpdate()
    {
        if(audioManager == null)
        {
            audioManager = FindObjectOfType<AudioManager>();
        }
        if(spawn == null)
        {
            spawn = GetComponentInParent<SquareHUD>().GetSpawnInFather();
        }
    }

    void Update()
    {
        // Checking the animator's enabled flag makes each branch act only when affordability
        // flips. For example, with cost 10 and beer dropping from 12 to 8, the animation is
        // disabled and noAvailable is shown once.
        if(LevelState.levelBeer < goblinCost)
        {
            if(gameObject.GetComponentInChildren<Animator>().enabled)
            {
                gameObject.GetComponentInChildren<Animator>().enabled = false;
                noAvailable.SetActive(true);
            }
        }
        else if(!gameObject.GetComponentInChildren<Animator>().enabled)
        {
            gameObject.GetComponentInChildren<Animator>().enabled = true;
            noAvailable.SetActive(false);
        }
    }
    void OnMouseDown()
    {
        Select();
    }

    public void Select()
    {
        if(!levelState.gamePaused)
        {
            if(LevelState.levelBeer >= goblinCost)
            {
                    PlaySoundGoblin();
            }
            else
            {
                textAlert.GetComponent<Text>().GetComponent<AlertText>().StartParpadeo();
                textAlertShadow.GetComponent<Text>().GetComponent<AlertText>().StartParpadeo();
            }
            // This call and DestroyHUD run whether or not the beer check passed, and the cost is
            // passed along with the prefab and count.
            spawn.GetComponent<SpawnObjects>().SpawnGoblins(goblin, cant, goblinCost);
            squareHUD.DestroyHUD();
        }
    }

    void PlaySoundGoblin()
    {
        if(goblin.name == "Looter")
        {
            // Random.Range with int bounds excludes the upper one, so i is 0, 1 or 2, one per
            // clip. A goblin whose name matches none of the four checks plays nothing.
            int i = UnityEngine.Random.Range (0, 3);

            if(i == 0)
            {
                audioManager.PlayFx("Garo");
            }
            if(i == 1)
            {
                audioManager.PlayFx("Fragan");
            }
            if(i == 2)
            {
                audioManager.PlayFx("Shikana");
            }
        }
        if(goblin.name == "Shielder")
        {
            int i = UnityEngine.Random.Range (0, 3);

            if(i == 0)
            {
                audioManager.PlayFx("Sooko");
            }
            if(i == 1)
            {
                audioManager.PlayFx("Trakin");
            }
            if(i == 2)
            {
                audioManager.PlayFx("Gorlak");
            }
        }
        if(goblin.name == "Vulture")
        {
            int i = UnityEngine.Random.Range (0, 3);

            if(i == 0)
            {
                audioManager.PlayFx("GaroVulture");
            }
            if(i == 1)
            {
                audioManager.PlayFx("Foragu");
            }
            if(i == 2)
            {
                audioManager.PlayFx("Tertan");
            }
        }
        if(goblin.name == "Harasser")
        {
            int i = UnityEngine.Random.Range (0, 3);

            if(i == 0)
            {
                audioManager.PlayFx("Gragrak");
            }
            if(i == 1)
            {
                audioManager.PlayFx("Gruguur");
            }
            if(i == 2)
            {
                audioManager.PlayFx("Klakle");
            }
        }
    }
}
