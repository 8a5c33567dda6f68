/*
 * Runs one level's state from frame to frame: it advances the level clock, drops dead goblins and
 * enemies from its lists, checks for a loss, and once the static win flag is true it awards up to
 * three sweets, records the best time and sweets in GameController and saves once. Life, beer, the
 * win and lose flags and the HUD button count are static, so other classes read and change them
 * through the class itself, and their values outlive a scene load until Start calls
 * ResetVariables. Update drives everything, ending each frame with WinCondition and LoseCondition,
 * while PauseGame switches the pause flags that Menu and the tutorials read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelState : MonoBehaviour {

    #region Variables locales 

    /// <summary>
    /// Static so the static AddBeer can reach the EventManager; this reference is only set in
    /// Start.
    /// </summary>
    private static GameObject eventManager;

    public static int cantGoblin;
    public static int beerCost;

    /// <summary>
    /// Cap applied in AddBeer; ResetVariables puts it back to 50, since a static value keeps
    /// whatever an earlier level left in it.
    /// </summary>
    public static float maxBeer = 50;
    public static float tempLvBeer;
    /// <summary>
    /// Shared beer pool; Update copies it into the instance field beer every frame.
    /// </summary>
    public static float levelBeer;
    


    /// <summary>
    /// Tested for a loss by Update and needs to be at least 3 for the life sweet; seeded from the
    /// inspector field life in Awake.
    /// </summary>
    public static int levelLife;
    public int life;
    public float beer;
    /// <summary>
    /// One for the win plus one each for the time and life sweets, so 1 to 3, compared against the
    /// stored best for the level.
    /// </summary>
    private int candiesWin;

    /// <summary>
    /// Nothing in this class sets winCondition to true; loseCondition is also set by Update. Either
    /// one stops the clock, the Escape key and PauseGame.
    /// </summary>
    public static bool winCondition;
    public static bool loseCondition;

    public GameObject canvas;
    private GameObject menu;
    public GameObject victoryObject;
    public GameObject candy1Object;
    public GameObject candy2Object;
    public GameObject candy3Object;
    public GameObject LooseObject;

    [HideInInspector]
    public GameObject castleDoor;

    public Text levelTimerTxt;
    private float levelTimer;

    /// <summary>
    /// gamePaused stops the clock and the whip cooldown; showMenuPause marks the pause menu as
    /// shown; beforeEventPause records that the game was already paused without the menu when the
    /// menu opened, so closing it returns to that pause instead of resuming.
    /// </summary>
    public bool gamePaused;
    public bool beforeEventPause;
    public bool showMenuPause;
    private bool changingScene;
    public bool StartLevel;

    /// <summary>
    /// Limit in minutes for the time sweet; the floored minutes must be strictly below it.
    /// </summary>
    public float timeForCandie;
    /// <summary>
    /// Once-only latches, because WinCondition runs every frame after a win: they make sure the win
    /// sweet, the time sweet, the life sweet and the save are each counted once.
    /// </summary>
    private bool candieForWin;
    private bool candyForTimeActive;
    private bool candyForLifeActive;
    private bool saveXML;

    private AudioManager audioManager;
    public int cantButtonHUD;
    /// <summary>
    /// Start copies the inspector cantButtonHUD into it, and the tutorials later set it to 2 or 3.
    /// </summary>
    public static int cantButtonsSquareHUD;
    public GameObject SquareHUD;

    public List<GameObject> goblins;
    public List<GameObject> enemies;


    [HideInInspector]
    public BuildEstructure hudConstructoractivo;
    [HideInInspector]
    public Scene scene;

    [HideInInspector]
    public float cdRoyalWhip;

    #endregion

    #region Métodos Unity
    /// <summary>
    /// Awake runs before any Start in the scene, so the statics already hold this level's inspector
    /// life and beer when other objects start.
    /// </summary>
    void Awake()
    {
        castleDoor = GameObject.Find("Gate");
        levelLife = life;
        levelBeer = beer;
    }
    /// <summary>
    /// ResetVariables clears the win and lose flags a previous level left set and refills levelBeer
    /// from the inspector beer.
    /// </summary>
    void Start()
    {
        cantButtonsSquareHUD = cantButtonHUD;
        menu = GameObject.Find("Menu");
        scene = SceneManager.GetActiveScene();
        ResetVariables();
        eventManager = GameObject.Find("EventManager");
        canvas.GetComponent<Canvas>().gameObject.SetActive(true);
        
    }

    void LateUpdate()
    {
        
        // The lookup happens on the first LateUpdate; once the reference is set the block is
        // skipped for good, so sounds are stopped and the theme started only once.
        if (audioManager == null)
        {
            //Encuentra el audio mangager
            audioManager = FindObjectOfType<AudioManager>();

            //Apaga todos los sonidos
            audioManager.StopAllSounds();

            //Buscar si se esta reproduciendo un sonido
            if (!audioManager.IsPlayingSound("Theme"))
            {
                //Reproduce el sonido que se le mande
                audioManager.PlaySound("Theme");
            }
        }
    }

    void Update()
    {

        // Pruned first so the loss check below counts only live goblins.
        UpadteListGoblins();

        UpadteListEnemies();

        if (!gamePaused && cdRoyalWhip > 0)
        {
            cdRoyalWhip -= Time.deltaTime;
            if (cdRoyalWhip <= 0)
            {
                cdRoyalWhip = 0;
            }
        }


        if (Input.GetKeyDown(KeyCode.Escape) && changingScene == false && winCondition == false && loseCondition == false)
        {
            PauseGame();
        }

        if (winCondition == false && loseCondition == false && gamePaused == false && StartLevel == true)
        {
            levelTimer += Time.deltaTime;
            // Minutes and whole seconds: for example 125.4 s shows as "02 : 05", and 59.7 s as
            // "00 : 59".
            levelTimerTxt.text = Mathf.Floor(levelTimer / 60).ToString("00") + " : " + Mathf.Floor(levelTimer % 60).ToString("00");
            // The event manager gets whole minutes and the unfloored remainder, so 125.4 s gives 2
            // and 5.4.
            eventManager.GetComponent<EventManager>().PlayTimeMin = Mathf.Floor(levelTimer / 60);
            eventManager.GetComponent<EventManager>().PlayTimeSeg = (levelTimer % 60);
        }

        beer = levelBeer;

        if (beer <= 0 && goblins.Count <= 0 && scene.name != "Level01")
        {

            LevelState.loseCondition = true;
        }

        if(levelLife <= 0)
        {
            LevelState.loseCondition = true;
        }
        

        // Both run every frame, and once a flag is set they reapply the end screen on every later
        // frame.
        WinCondition();
        LoseCondition();
    }

    #endregion

    #region Métodos Normales

    /// <summary>
    /// Walking back from the end, a removal shifts no item still to be checked, so the list is
    /// clean in one pass.
    /// </summary>
    void UpadteListGoblins()
    {
        for (int i = goblins.Count - 1; i >= 0; i--)
        {
            if (goblins[i] == null || goblins[i].tag == "Die")
            {
                goblins.Remove(goblins[i]);
            }
        }
    }
    void UpadteListEnemies()
    {
        for (int i = enemies.Count - 1; i >= 0; i--)
        {
            if (enemies[i] == null || enemies[i].tag == "Die")
            {
                enemies.Remove(enemies[i]);
            }
        }
    }



    public float GetLevelTimer()
    {
        return levelTimer;
    }
    /// <summary>
    /// The flag is never cleared here, so Escape stays ignored for the rest of this LevelState.
    /// </summary>
    public void ChangingScene()
    {
        changingScene = true;
    }
    #region BEER
    public float GetMaxBeer()
    {
        return LevelState.maxBeer;
    }

    public float GetBeer()
    {
        return beer;
    }

    public float GetLife()
    {
        return levelLife;
    }

    #endregion

    #region TERMINAR EL JUEGO
    /// <summary>
    /// The victory object is shown on the first win frame, but the sweets wait until its Image
    /// alpha is exactly 1. The per-level record block does not wait, so the stored sweet count
    /// starts at 1 and climbs to the final candiesWin on later frames.
    /// </summary>
    public void WinCondition()
    {
        if (winCondition)
        {
            if (!candieForWin)
            {
                candiesWin++;
                candieForWin = true;
            }

            if (candy1Object.activeInHierarchy == false)
            {
                if (victoryObject.GetComponent<Image>().color.a == 1)
                {
                    candy1Object.SetActive(true);
                    
                }
            }
            // Minutes are floored, so with timeForCandie 3 a win at 179 s (2 minutes) earns the
            // sweet and one at 180 s (3 minutes) does not. The sweet fills the second slot if it
            // is free, otherwise the third.
            if (Mathf.Floor(levelTimer / 60) < timeForCandie && !candyForTimeActive)
            {
                if (victoryObject.GetComponent<Image>().color.a == 1)
                {
                    candiesWin++;
                    if (candy2Object.activeInHierarchy == false)
                    {
                        candy2Object.SetActive(true);
                    }
                    else if (candy3Object.activeInHierarchy == false)
                    {
                        candy3Object.SetActive(true);
                    }
                    candyForTimeActive = true;
                }

            }
            // The life sweet takes whichever of the second and third slots the time sweet left
            // free.
            if(levelLife >= 3 && !candyForLifeActive)
            {
                if (victoryObject.GetComponent<Image>().color.a == 1)
                {
                    candiesWin++;
                    if (candy2Object.activeInHierarchy == false)
                    {
                        candy2Object.SetActive(true);
                    }
                    else if (candy3Object.activeInHierarchy == false)
                    {
                        candy3Object.SetActive(true);
                    }
                    candyForLifeActive = true;
                }
            }
            if (scene.name == "Level01")
            {
                // A stored time of 0 means no record yet, so the first win always writes it; later
                // wins write only if faster. The value is rounded, so 125.6 s is stored as 126.
                if (levelTimer < GameController.gameController.timeLvl1 || GameController.gameController.timeLvl1 == 0)
                {
                    GameController.gameController.timeLvl1 = (int)Mathf.Round(levelTimer);
                   
                }

                // Must stay above the sweet update: a stored count of 0 marks the first clear and
                // unlocks the next level, and once the update runs the count is at least 1.
                if (GameController.gameController.candiesLvl1 == 0)
                {
                    GameController.gameController.lvlsUnlocked = 2;
                }

                if (candiesWin > GameController.gameController.candiesLvl1)
                {
                    GameController.gameController.candiesLvl1 = candiesWin;
                }

            }

            // Level02 to Level12 repeat the same three records on their own fields, and each first
            // clear unlocks the level numbered one higher.
            if (scene.name == "Level02")
            {
                if (levelTimer < GameController.gameController.timeLvl2 || GameController.gameController.timeLvl2 == 0)
                {
                    GameController.gameController.timeLvl2 = (int)Mathf.Round(levelTimer);
                   
                }

                if (GameController.gameController.candiesLvl2 == 0)
                {
                    GameController.gameController.lvlsUnlocked = 3;
                }

                if (candiesWin > GameController.gameController.candiesLvl2)
                {
                    GameController.gameController.candiesLvl2 = candiesWin;
                }

            }

            if (scene.name == "Level03")
            {
                if (levelTimer < GameController.gameController.timeLvl3 || GameController.gameController.timeLvl3 == 0)
                {
                    GameController.gameController.timeLvl3 = (int)Mathf.Round(levelTimer);
                   
                }

                if (GameController.gameController.candiesLvl3 == 0)
                {
                    GameController.gameController.lvlsUnlocked = 4;
                }

                if (candiesWin > GameController.gameController.candiesLvl3)
                {
                    GameController.gameController.candiesLvl3 = candiesWin;
                }

            }

            if (scene.name == "Level04")
            {
                if (levelTimer < GameController.gameController.timeLvl4 || GameController.gameController.timeLvl4 == 0)
                {
                    GameController.gameController.timeLvl4 = (int)Mathf.Round(levelTimer);
                   
                }

                if (GameController.gameController.candiesLvl4 == 0)
                {
                    GameController.gameController.lvlsUnlocked = 5;
                }

                if (candiesWin > GameController.gameController.candiesLvl4)
                {
                    GameController.gameController.candiesLvl4 = candiesWin;
                }

            }

            if (scene.name == "Level05")
            {
                if (levelTimer < GameController.gameController.timeLvl5 || GameController.gameController.timeLvl5 == 0)
                {
                    GameController.gameController.timeLvl5 = (int)Mathf.Round(levelTimer);
                    
                }

                if (GameController.gameController.candiesLvl5 == 0)
                {
                    GameController.gameController.lvlsUnlocked = 6;
                }

                if (candiesWin > GameController.gameController.candiesLvl5)
                {
                    GameController.gameController.candiesLvl5 = candiesWin;
                }

            }

            if (scene.name == "Level06")
            {
                if (levelTimer < GameController.gameController.timeLvl6 || GameController.gameController.timeLvl6 == 0)
                {
                    GameController.gameController.timeLvl6 = (int)Mathf.Round(levelTimer);
                  
                }

                if (GameController.gameController.candiesLvl6 == 0)
                {
                    GameController.gameController.lvlsUnlocked = 7;
                }

                if (candiesWin > GameController.gameController.candiesLvl6)
                {
                    GameController.gameController.candiesLvl6 = candiesWin;
                }

            }

            if (scene.name == "Level07")
            {
                if (levelTimer < GameController.gameController.timeLvl7 || GameController.gameController.timeLvl7 == 0)
                {
                    GameController.gameController.timeLvl7 = (int)Mathf.Round(levelTimer);
                   
                }

                if (GameController.gameController.candiesLvl7 == 0)
                {
                    GameController.gameController.lvlsUnlocked = 8;
                }

                if (candiesWin > GameController.gameController.candiesLvl7)
                {
                    GameController.gameController.candiesLvl7 = candiesWin;
                }

            }

            if (scene.name == "Level08")
            {
                if (levelTimer < GameController.gameController.timeLvl8 || GameController.gameController.timeLvl8 == 0)
                {
                    GameController.gameController.timeLvl8 = (int)Mathf.Round(levelTimer);
                }

                if (GameController.gameController.candiesLvl8 == 0)
                {
                    GameController.gameController.lvlsUnlocked = 9;
                }

                if (candiesWin > GameController.gameController.candiesLvl8)
                {
                    GameController.gameController.candiesLvl8 = candiesWin;
                }

            }

            if (scene.name == "Level09")
            {
                if (levelTimer < GameController.gameController.timeLvl9 || GameController.gameController.timeLvl9 == 0)
                {
                    GameController.gameController.timeLvl9 = (int)Mathf.Round(levelTimer);
                }

                if (GameController.gameController.candiesLvl9 == 0)
                {
                    GameController.gameController.lvlsUnlocked = 10;
                }

                if (candiesWin > GameController.gameController.candiesLvl9)
                {
                    GameController.gameController.candiesLvl9 = candiesWin;
                }
            }

            if (scene.name == "Level10")
            {
                if (levelTimer < GameController.gameController.timeLvl10 || GameController.gameController.timeLvl10 == 0)
                {
                    GameController.gameController.timeLvl10 = (int)Mathf.Round(levelTimer);
                }

                if (GameController.gameController.candiesLvl10 == 0)
                {
                    GameController.gameController.lvlsUnlocked = 11;
                }

                if (candiesWin > GameController.gameController.candiesLvl10)
                {
                    GameController.gameController.candiesLvl10 = candiesWin;
                }
            }

            if (scene.name == "Level11")
            {
                if (levelTimer < GameController.gameController.timeLvl11 || GameController.gameController.timeLvl11 == 0)
                {
                    GameController.gameController.timeLvl11 = (int)Mathf.Round(levelTimer);
                }

                if (GameController.gameController.candiesLvl11 == 0)
                {
                    GameController.gameController.lvlsUnlocked = 12;
                }

                if (candiesWin > GameController.gameController.candiesLvl11)
                {
                    GameController.gameController.candiesLvl11 = candiesWin;
                }
            }

            if (scene.name == "Level12")
            {
                if (levelTimer < GameController.gameController.timeLvl12 || GameController.gameController.timeLvl12 == 0)
                {
                    GameController.gameController.timeLvl12 = (int)Mathf.Round(levelTimer);
                }

                if (GameController.gameController.candiesLvl12 == 0)
                {
                    GameController.gameController.lvlsUnlocked = 13;

                }

                if (candiesWin > GameController.gameController.candiesLvl12)
                {
                    GameController.gameController.candiesLvl12 = candiesWin;

                }
            }


            // The save runs once per level even though WinCondition keeps running every frame
            // after a win, and waits for the victory image to fade in, when the sweets are counted.
            if (!saveXML && victoryObject.GetComponent<Image>().color.a == 1)
            {
                GameController.gameController.SaveFile();
                saveXML = true;
            }

            // Hides the HUD and sets showMenuPause; Menu keeps its pause panel closed anyway,
            // since it checks the win flag.
            canvas.GetComponent<Canvas>().gameObject.SetActive(false);
            showMenuPause = true;

            if (victoryObject.activeInHierarchy == false)
            {
                victoryObject.SetActive(true);
            }

        }
    }

    public void LoseCondition()
    {
        if (loseCondition)
        {
            if (LooseObject.activeInHierarchy == false)
            {
                LooseObject.SetActive(true);
            }
            canvas.GetComponent<Canvas>().gameObject.SetActive(false);
            showMenuPause = true;
        }
    }

    public bool GetWinConditionState()
    {
        return winCondition;
    }

    public bool GetLooseConditionState()
    {
        return loseCondition;
    }
    #endregion

    #region PAUSA DEL JUEGO
    /// <summary>
    /// The branches form a state machine, and their order matters: the first and third both match a
    /// paused game with the menu shown. Example: during an event pause (paused, no menu) one call
    /// shows the menu and sets beforeEventPause; the next call hides the menu but keeps the pause.
    /// From normal play, one call pauses with the menu and the next resumes.
    /// </summary>
    public void PauseGame()
    {

        if(winCondition == false && loseCondition == false) { 
            if (beforeEventPause == true && gamePaused == true && showMenuPause == true)
            {
                
                showMenuPause = false;
                gamePaused = true;
                beforeEventPause = false;
            }

            else if (gamePaused == false && showMenuPause == false)
            {
               
                gamePaused = true;
                showMenuPause = true;
            }
            else if (gamePaused == true && showMenuPause == true)
            {
                
                gamePaused = false;
                showMenuPause = false;
            }
            else if (gamePaused == true && showMenuPause == false)
            {
                
                beforeEventPause = true;
                showMenuPause = true;
            }

            else if (gamePaused == false && showMenuPause == true)
            {
               
                // Menu shown without a pause: this pauses, so the next call reaches the resume
                // branch.
                gamePaused = true;
                beforeEventPause = false;
            }
        }
    }
    #endregion

    #endregion

    /// <summary>
    /// Public, so a call partway through a level also clears both end flags and refills levelBeer
    /// from the current beer field.
    /// </summary>
    public void ResetVariables()
    {
        cantGoblin = 0;
        beerCost = 0;
        levelBeer = beer;
        maxBeer = 50;
        winCondition = false;
        loseCondition = false;
    }

    /// <summary>
    /// Adds to the shared pool and caps it at maxBeer, but EventManager is credited with the full
    /// amount: adding 10 to 45 leaves levelBeer at 50 while cervezaAgregada grows by 10.
    /// </summary>
    internal static void AddBeer(float aBeerAdware)
    {
        levelBeer += aBeerAdware;
        if(levelBeer > maxBeer)
        {
            levelBeer = maxBeer;
        }
        eventManager.GetComponent<EventManager>().cervezaAgregada += aBeerAdware;
    }
}
