using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects as the editor's scenes hold them: the game's components with their
/// inspector values, blank sprites and sounds, and the prefabs as templates outside the scenes.
/// Install once after Host.Reset; then SceneManager.LoadScene builds the named scene.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The slot screen, the scene the game starts with.
    /// </summary>
    public const string First = "SelectData";

    public static readonly Vector2 spawnPoint = new Vector2(-800f, 0f);
    public static readonly Vector2[] pathPoints = { new Vector2(-700f, 0f), new Vector2(-400f, 0f), new Vector2(-100f, 0f), new Vector2(200f, 0f), new Vector2(500f, 0f) };
    public static readonly Vector2 tabernPoint = new Vector2(-400f, 100f);
    public static readonly Vector2 secondTabernPoint = new Vector2(-100f, -100f);
    public static readonly Vector2 towerPoint = new Vector2(150f, 200f);
    public static readonly Vector2 secondTowerPoint = new Vector2(-250f, -200f);
    public static readonly Vector2 gatePoint = new Vector2(650f, 0f);
    /// <summary>
    /// Where the tutorials put the new-unit panel.
    /// </summary>
    public static readonly Vector2 showNewUnityPoint = new Vector2(-1100f, 0f);

    public static GameObject squareHUDPrefab;
    public static GameObject looterPrefab;
    public static GameObject shielderPrefab;
    public static GameObject shielderTabernPrefab;
    public static GameObject vulturePrefab;
    public static GameObject harasserPrefab;
    public static GameObject arrowPrefab;
    public static GameObject goblinArrowPrefab;
    public static GameObject showNewUnityPrefab;
    public static GameObject beerAdwarePrefab;

    /// <summary>
    /// Goblin cost per SquareHUD button, in button order.
    /// </summary>
    public static readonly float[] goblinCosts = { 2f, 3f, 4f, 4f };

    static readonly Dictionary<string, TextAsset> data = new Dictionary<string, TextAsset>();

    /// <summary>
    /// Sets the save folder, reads src/Data's files (copied next to the program) into TextAssets,
    /// makes the prefabs and builds each scene as it loads.
    /// </summary>
    public static void Install(string aDataPath)
    {
        Application.persistentDataPath = aDataPath;
        data.Clear();
        foreach (string file in Directory.GetFiles(Path.Combine(System.AppContext.BaseDirectory, "Data"), "*.xml"))
        {
            TextAsset asset = new TextAsset(File.ReadAllText(file));
            asset.name = Path.GetFileNameWithoutExtension(file);
            data[asset.name] = asset;
        }
        MakePrefabs();
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    /// <summary>
    /// World point of the SquareHUD button aIndex once the menu opens on the spawn point.
    /// </summary>
    public static Vector2 ButtonPoint(int aIndex)
    {
        return new Vector2(spawnPoint.x - 90f + aIndex * 60f, spawnPoint.y + 120f);
    }

    static void OnSceneLoaded(Scene aScene, LoadSceneMode aMode)
    {
        if (aScene.name == First)
        {
            BuildSlots();
        }
        else if (aScene.name == "MainMenu")
        {
            BuildMainMenu();
        }
        else if (aScene.name == "Campaign")
        {
            BuildCampaign();
        }
        else if (aScene.name.StartsWith("Level"))
        {
            BuildLevel(int.Parse(aScene.name.Substring(5)));
        }
    }

    // ---- plain makers ----------------------------------------------------------------------

    static GameObject Make(string aName, GameObject aParent, float aX, float aY)
    {
        GameObject go = new GameObject(aName);
        if (aParent != null)
        {
            go.transform.SetParent(aParent.transform, false);
        }
        go.transform.localPosition = new Vector3(aX, aY, 0f);
        return go;
    }

    static GameObject Make(string aName, GameObject aParent)
    {
        return Make(aName, aParent, 0f, 0f);
    }

    static GameObject Make(string aName, Vector2 aPosition)
    {
        return Make(aName, null, aPosition.x, aPosition.y);
    }

    static Text Label(string aName, GameObject aParent)
    {
        return Make(aName, aParent).AddComponent<Text>();
    }

    static Image Picture(string aName, GameObject aParent)
    {
        return Make(aName, aParent).AddComponent<Image>();
    }

    static SpriteRenderer Sprite2D(GameObject aObject)
    {
        SpriteRenderer renderer = aObject.AddComponent<SpriteRenderer>();
        renderer.sprite = Blank(aObject.name);
        return renderer;
    }

    static Sprite Blank(string aName)
    {
        Sprite sprite = new Sprite();
        sprite.name = aName;
        return sprite;
    }

    static Sprite[] Blanks(string aName, int aCount)
    {
        Sprite[] sprites = new Sprite[aCount];
        for (int i = 0; i < aCount; i++)
        {
            sprites[i] = Blank(aName + i);
        }
        return sprites;
    }

    static GameObject Inactive(GameObject aObject)
    {
        aObject.SetActive(false);
        return aObject;
    }

    static BoxCollider2D Box(GameObject aObject, float aWidth, float aHeight, bool aTrigger)
    {
        BoxCollider2D box = aObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(aWidth, aHeight);
        box.isTrigger = aTrigger;
        return box;
    }

    static CircleCollider2D Circle(GameObject aObject, float aRadius)
    {
        CircleCollider2D circle = aObject.AddComponent<CircleCollider2D>();
        circle.radius = aRadius;
        circle.isTrigger = true;
        return circle;
    }

    /// <summary>
    /// The fade overlay every scene has, named as ButtonsController finds it.
    /// </summary>
    static FadeScene Fade()
    {
        GameObject go = Make("FadeScene", null);
        FadeScene fade = go.AddComponent<FadeScene>();
        fade.image = go.AddComponent<Image>();
        fade.image.color = Color.black;
        return fade;
    }

    // ---- prefabs -----------------------------------------------------------------------------

    static void MakePrefabs()
    {
        arrowPrefab = Host.Prefab(() => Projectile("Arrow").gameObject);
        goblinArrowPrefab = Host.Prefab(() =>
        {
            GameObject go = Make("GoblinArrow", null);
            Sprite2D(go);
            go.AddComponent<Animator>();
            go.AddComponent<SpriteOrder>().enabled = false;
            go.AddComponent<GoblinArrow>();
            return go;
        });
        beerAdwarePrefab = Host.Prefab(() =>
        {
            GameObject go = Make("BeerAdware", null);
            go.AddComponent<Text>();
            TextBeerAdware text = go.AddComponent<TextBeerAdware>();
            text.destroyTime = 1f;
            text.shadow = Label("Shadow", go).gameObject;
            return go;
        });
        showNewUnityPrefab = Host.Prefab(() =>
        {
            GameObject go = Make("ShowNewUnity", null);
            go.tag = "ShowNewUnity";
            Sprite2D(go);
            Box(go, 300f, 200f, false);
            go.AddComponent<ShowNewUnity>().spritesUnitys = Blanks("NewUnity", 5);
            return go;
        });
        looterPrefab = Host.Prefab(() =>
        {
            GameObject go = GoblinBody("Looter", 40f, 5f, 80f, 0f, 2);
            HabilityLooter looter = go.AddComponent<HabilityLooter>();
            looter.damagePasive = 2f;
            looter.beerSteal = 1;
            return go;
        });
        shielderPrefab = Host.Prefab(() => ShielderBody("Shielder"));
        shielderTabernPrefab = Host.Prefab(() => ShielderBody("ShielderTabern"));
        vulturePrefab = Host.Prefab(() =>
        {
            GameObject go = GoblinBody("Vulture", 50f, 10f, 100f, 20f, 1);
            go.AddComponent<Vulture>().abilityIcon = Sprite2D(Make("AbilityIcon", go));
            return go;
        });
        harasserPrefab = Host.Prefab(() =>
        {
            GameObject go = Make("Harasser", null);
            go.tag = "Player";
            Sprite2D(Make("Shadow", go));
            Sprite2D(go);
            go.AddComponent<Animator>();
            Box(go, 40f, 40f, true);
            Harasser harasser = go.AddComponent<Harasser>();
            GoblinStats(harasser, "Harasser", 35f, 6f, 70f, 10f, 1);
            harasser.tipoGobinsRango = 1;
            harasser.arrowPrefab = goblinArrowPrefab;
            harasser.firePoint = Make("FirePoint", go, 28.4f, 20f).transform;
            harasser.velocityArrow = 0.5f;
            go.AddComponent<EnemyManager>().nearEnemies = new List<GameObject>();
            go.AddComponent<DistanceManager>().nearObjects = new List<GameObject>();
            GameObject range = Make("Range", go);
            Circle(range, 200f);
            range.AddComponent<RangeGoblins>();
            return go;
        });
        squareHUDPrefab = Host.Prefab(() =>
        {
            GameObject go = Make("SquareHUD", null);
            go.tag = "SquareHUD";
            go.AddComponent<SquareHUD>();
            GameObject[] goblins = { looterPrefab, shielderPrefab, vulturePrefab, harasserPrefab };
            for (int i = 0; i < goblins.Length; i++)
            {
                Vector2 point = ButtonPoint(i) - spawnPoint;
                GameObject button = Inactive(Make("Button" + goblins[i].name, go, point.x, point.y));
                button.tag = "SquareHUD";
                Sprite2D(button);
                button.AddComponent<Animator>();
                Box(button, 50f, 50f, false);
                SelectGoblin select = button.AddComponent<SelectGoblin>();
                select.goblin = goblins[i];
                select.cant = 1;
                select.goblinCost = goblinCosts[i];
                select.txtCost = Label("Cost", button);
                select.txtCant = Label("Cant", button);
                select.txtCant.text = "1";
                select.noAvailable = Inactive(Make("NoAvailable", button));
            }
            return go;
        });
    }

    static Arrow Projectile(string aName)
    {
        GameObject go = Make(aName, null);
        Sprite2D(go);
        go.AddComponent<Animator>();
        go.AddComponent<SpriteOrder>().enabled = false;
        return go.AddComponent<Arrow>();
    }

    static void GoblinStats(Goblin aGoblin, string aName, float aHp, float aDamage, float aVelocity, float aDefenceVsArrows, int aTypeAttack)
    {
        aGoblin.nameGoblin = aName;
        aGoblin.hp = aHp;
        aGoblin.damage = aDamage;
        aGoblin.velocity = aVelocity;
        aGoblin.attackCoolDown = 1f;
        aGoblin.defenceVsArrows = aDefenceVsArrows;
        aGoblin.typeAttack = aTypeAttack;
    }

    /// <summary>
    /// A melee goblin: the "Player" tag, the shadow as first child, a trigger box, Goblin,
    /// EnemyManager and DistanceManager.
    /// </summary>
    static GameObject GoblinBody(string aName, float aHp, float aDamage, float aVelocity, float aDefenceVsArrows, int aTypeAttack)
    {
        GameObject go = Make(aName, null);
        go.tag = "Player";
        Sprite2D(Make("Shadow", go));
        Sprite2D(go);
        go.AddComponent<Animator>();
        Box(go, 40f, 40f, true);
        GoblinStats(go.AddComponent<Goblin>(), aName, aHp, aDamage, aVelocity, aDefenceVsArrows, aTypeAttack);
        go.AddComponent<EnemyManager>().nearEnemies = new List<GameObject>();
        go.AddComponent<DistanceManager>().nearObjects = new List<GameObject>();
        return go;
    }

    static GameObject ShielderBody(string aName)
    {
        GameObject go = GoblinBody(aName, 90f, 6f, 60f, 50f, 1);
        HabilityShielder shielder = go.AddComponent<HabilityShielder>();
        shielder.defenceVsWarriors = 20;
        shielder.debuffVelocity = 20;
        return go;
    }

    // ---- the slot screen, the main menu and the campaign --------------------------------------

    static void BuildSlots()
    {
        GameObject controller = Make("GameController", null);
        GameController gameController = controller.AddComponent<GameController>();
        gameController.cursorTexture = new Texture2D();
        gameController.cursorTexture.name = "Cursor";
        gameController.cursorTextureClick = new Texture2D();
        gameController.cursorTextureClick.name = "CursorClick";
        controller.AddComponent<MetricsXML>();

        GameObject audio = Make("AudioManager", null);
        AudioManager audioManager = audio.AddComponent<AudioManager>();
        audioManager.sounds = new List<Sound> { MakeSound("Menu", 60f, true), MakeSound("Theme", 90f, true) };
        audioManager.fxs = new List<Sound>();
        string[] fxs = { "Arrow_01", "Arrow_02", "CatapultRock", "CatapultSound", "Chane", "Foragu", "Fragan", "Garo", "GaroVulture", "Garto", "Gorlak", "Gragrak", "Gruguur", "Jokoo", "Klakle", "LarTan", "LekenTarun", "Rak", "Shangor", "Shikana", "Shunko", "Sooko", "Tertan", "Trakin" };
        foreach (string fx in fxs)
        {
            audioManager.fxs.Add(MakeSound(fx, 1f, false));
        }
        Make("AudioMenu", null).AddComponent<AudioMenu>();

        FadeScene fade = Fade();
        Make("MainMenu", null).AddComponent<MainMenu>().fadeScene = fade;
        GameObject canvas = Make("Canvas", null);
        canvas.AddComponent<Canvas>();
        for (int i = 1; i <= 3; i++)
        {
            GameObject slot = Make("Slot" + i, canvas);
            ShowDataStart show = slot.AddComponent<ShowDataStart>();
            show.numberData = i.ToString();
            show.numberSaveTxt = Label("NumberSave", slot);
            show.candiesTxt = Label("Candies", slot);
            show.lvlsUnlockedTxt = Label("LvlsUnlocked", slot);
            show.delete = Make("Delete", slot);
        }
    }

    static Sound MakeSound(string aName, float aLength, bool aLoop)
    {
        Sound sound = new Sound();
        sound.name = aName;
        sound.clip = new AudioClip();
        sound.clip.name = aName;
        sound.clip.length = aLength;
        sound.volume = 1f;
        sound.pitch = 1f;
        sound.loop = aLoop;
        return sound;
    }

    static void BuildMainMenu()
    {
        Make("AudioMenu", null).AddComponent<AudioMenu>();
        FadeScene fade = Fade();
        Make("MainMenu", null).AddComponent<MainMenu>().fadeScene = fade;
        GameObject options = Make("Options", null);
        GameObject music = Make("MusicSlider", options);
        music.AddComponent<Slider>();
        music.AddComponent<SliderController>().mainSound = true;
        GameObject effects = Make("FxSlider", options);
        effects.AddComponent<Slider>();
        effects.AddComponent<SliderController>().mainSound = false;
    }

    static void BuildCampaign()
    {
        Make("AudioMenu", null).AddComponent<AudioMenu>();
        FadeScene fade = Fade();
        GameObject map = Make("Map", null);
        LevelSelector selector = Make("LevelSelector", map).AddComponent<LevelSelector>();
        selector.fadeScene = fade;
        selector.levels = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            GameObject entry = Inactive(Make("Level" + (i + 1), map));
            ShowCandiesLvl candies = entry.AddComponent<ShowCandiesLvl>();
            candies.candiesSprites = new GameObject[3];
            for (int j = 0; j < 3; j++)
            {
                candies.candiesSprites[j] = Inactive(Make("Candies" + (j + 1), entry));
            }
            selector.levels[i] = entry;
        }
        selector.Upgrades = Make("Upgrades", map);

        // The upgrades panel stands open on the map; LevelSelector only shows or hides its entry.
        Make("UpgradesXML", null).AddComponent<UpgradesXML>().xmlRawFile = data["Upgrades"];
        GameObject panel = Make("UpgradesPanel", null);
        UpgradesController upgrades = panel.AddComponent<UpgradesController>();
        upgrades.fadeScene = fade;
        upgrades.availableCandiesText = Label("AvailableCandies", panel);
        upgrades.totalCandiesText = Label("TotalCandies", panel);
        upgrades.nameText = Label("Name", panel);
        upgrades.upgradesButtons = new GameObject[8];
        upgrades.lockedUpgrades = new GameObject[8];
        for (int i = 0; i < 8; i++)
        {
            upgrades.upgradesButtons[i] = Inactive(Make("UpgradeButton" + i, panel));
            upgrades.lockedUpgrades[i] = Make("Locked" + i, panel);
        }
        upgrades.backGroundsButtons = new GameObject[12];
        for (int i = 0; i < 12; i++)
        {
            upgrades.backGroundsButtons[i] = Inactive(Make("BackGround" + i, panel));
        }
        upgrades.candiesUpgrades = new GameObject[4];
        upgrades.descriptionTexts = new Text[4];
        upgrades.effectTexts = new Text[4];
        for (int i = 0; i < 4; i++)
        {
            upgrades.candiesUpgrades[i] = Inactive(Make("CandyUpgrade" + i, panel));
            upgrades.descriptionTexts[i] = Label("Description" + i, panel);
            upgrades.effectTexts[i] = Label("Effect" + i, panel);
        }
    }

    // ---- the levels --------------------------------------------------------------------------

    /// <summary>
    /// Every level has the same ground: spawn point, one path, the tavern, one arrow tower and the
    /// gate; each adds its own tutorial with what that script points at.
    /// </summary>
    static void BuildLevel(int aNumber)
    {
        string name = "Level" + aNumber.ToString("00");
        FadeScene fade = Fade();

        // HUD canvas, switched off by LevelState on the win or the loss.
        GameObject hud = Make("HUD", null);
        hud.AddComponent<Canvas>();
        Text timer = Label("LevelTimer", hud);
        Label("BeerText", hud);
        Label("BeerTextShadow", hud);
        Label("LifeText", hud);
        Label("LifeTextShadow", hud);
        Label("TextHP", hud);
        Make("Heart", hud).AddComponent<ScaleHeartEffect>();
        foreach (string alertName in new string[] { "Alert", "AlertShadow" })
        {
            Text alert = Label(alertName, hud);
            alert.text = "No hay cerveza suficiente";
            alert.enabled = false;
            alert.gameObject.AddComponent<AlertText>();
        }
        Make("TextManager", null).AddComponent<TextManager>();

        GameObject beerBar = Make("BeerBar", hud, -800f, -500f);
        beerBar.AddComponent<Image>();
        beerBar.AddComponent<Animator>();
        BeerController beer = beerBar.AddComponent<BeerController>();
        beer.beerAdware = beerAdwarePrefab;
        beer.canvas = hud;
        beer.porcentStopAnim = 10f;
        beer.pointToSpawnBeerAdware = Make("BeerAdwarePoint", hud, -800f, -400f);

        // The victory screen and its candies, outside the HUD canvas. No clip fades the victory
        // image in here, so it is opaque as soon as it shows and the candies follow at once.
        GameObject end = Make("EndCanvas", null);
        end.AddComponent<Canvas>();
        GameObject victory = Inactive(Make("Victory", end));
        victory.AddComponent<Image>();
        GameObject lose = Inactive(Make("Lose", end));
        lose.AddComponent<Image>();

        GameObject stateObject = Make("LevelState", null);
        LevelState levelState = stateObject.AddComponent<LevelState>();
        levelState.life = 5;
        levelState.beer = 10f;
        levelState.canvas = hud;
        levelState.victoryObject = victory;
        levelState.candy1Object = Inactive(Make("Candy1", end));
        levelState.candy2Object = Inactive(Make("Candy2", end));
        levelState.candy3Object = Inactive(Make("Candy3", end));
        levelState.LooseObject = lose;
        levelState.levelTimerTxt = timer;
        levelState.StartLevel = true;
        levelState.timeForCandie = 3f;
        levelState.cantButtonHUD = aNumber == 1 ? 1 : aNumber == 2 ? 2 : aNumber < 5 ? 3 : 4;
        levelState.SquareHUD = squareHUDPrefab;
        levelState.goblins = new List<GameObject>();
        levelState.enemies = new List<GameObject>();

        Make("EventManager", null).AddComponent<EventManager>();
        KeepDistance distance = Make("DistanceManager", null).AddComponent<KeepDistance>();
        distance.distance = 12f;
        distance.transitionSpeed = 8f;
        distance.listPlayers = new List<GameObject>();
        distance.listEnemies = new List<GameObject>();

        // Dialogues: two boxes, each with its typing text and its speaker picture.
        GameObject dialogues = Make("DialogueCanvas", null);
        dialogues.AddComponent<Canvas>();
        GameObject boxLeft = DialogueBoxObject("DialogueBoxLeft", dialogues);
        GameObject boxRight = DialogueBoxObject("DialogueBoxRight", dialogues);
        DialogueManager dialogueManager = Make("DialogueManager", null).AddComponent<DialogueManager>();
        dialogueManager.whoSprites = Blanks("Who", 9);
        dialogueManager.dBoxLeft = boxLeft;
        dialogueManager.dBoxRight = boxRight;
        dialogueManager.xmlRawFile = data[name];

        // The ground: the path, the spawn point, the tavern, the tower and the gate.
        GameObject road = Make("Road", Make("Paths", null));
        GameObject path = Make("Path", road);
        for (int i = 0; i < pathPoints.Length; i++)
        {
            Make("Point" + i, path, pathPoints[i].x, pathPoints[i].y);
        }

        GameObject spawn = Make("Spawn", spawnPoint);
        spawn.tag = "Respawn";
        Sprite2D(spawn);
        spawn.AddComponent<BoxCollider>().size = new Vector3(80f, 80f, 1f);
        SpawnObjects spawnObjects = spawn.AddComponent<SpawnObjects>();
        spawnObjects.pathes = new GameObject[] { path };
        spawnObjects.positionSpawn = 0;
        spawnObjects.cooldownSpawn = 3f;

        GameObject progress = Make("ProgressBarSpawn", hud, -800f, 60f);
        progress.AddComponent<Image>();
        ProgresBarSpawn bar = progress.AddComponent<ProgresBarSpawn>();
        bar.spawnTimer = spawn;
        bar.goblinIcon = Sprite2D(Make("GoblinIcon", progress));
        bar.arrowIcon = Sprite2D(Make("ArrowIcon", progress));

        TabernControll tabern = Tabern("Tabern", tabernPoint, true);
        FirstEnemy tower = Tower("Tower", towerPoint, road);
        Gate(aNumber);

        // Pause menu, its options panel and the buttons of the pause and victory screens.
        GameObject menu = Make("Menu", null);
        menu.AddComponent<Animator>();
        menu.AddComponent<Menu>().blackImage = Inactive(Make("BlackImage", null));
        GameObject options = Inactive(Make("Options", menu));
        options.AddComponent<OptionMenu>();
        Make("ButtonsController", null).AddComponent<ButtonsController>().options = options;

        GameObject arrow = Inactive(Make("FirstArrow", null, spawnPoint.x, spawnPoint.y + 100f));
        Sprite2D(arrow);
        GameObject tutorial = Make("Tutorial", null);
        if (aNumber == 1)
        {
            TutorialLevel01 level = tutorial.AddComponent<TutorialLevel01>();
            level.primeraFlecha = arrow;
            level.dBoxLeft = boxLeft;
            level.dBoxRight = boxRight;
            level.showNewUinty = showNewUnityPrefab;
            level.Spawn = spawn;
            level.tabernControl = tabern;
        }
        else if (aNumber == 2)
        {
            TutorialLevel02 level = tutorial.AddComponent<TutorialLevel02>();
            level.dBoxLeft = boxLeft;
            level.dBoxRight = boxRight;
            level.firstTower = tower;
            level.firstTower2 = Tower("Tower2", secondTowerPoint, road);
            level.showNewUinty = showNewUnityPrefab;
        }
        else if (aNumber == 3)
        {
            TutorialLevel03 level = tutorial.AddComponent<TutorialLevel03>();
            level.dBoxLeft = boxLeft;
            level.dBoxRight = boxRight;
            level.tabernControl = tabern;
            level.tabern1 = tabern.GetComponentInChildren<StopShielders>(true);
            level.tabern2 = Tabern("Tabern2", secondTabernPoint, true).GetComponentInChildren<StopShielders>(true);
            level.arrowShielderTabern = Inactive(Make("ArrowShielderTabern", null, tabernPoint.x, tabernPoint.y + 120f));
        }
        else if (aNumber == 4)
        {
            TutorialLevel04 level = tutorial.AddComponent<TutorialLevel04>();
            level.dBoxLeft = boxLeft;
            level.dBoxRight = boxRight;
            level.arrowRoyalWhip = Make("ArrowRoyalWhip", null);
        }
        else if (aNumber == 5)
        {
            TutorialLevel05 level = tutorial.AddComponent<TutorialLevel05>();
            level.dBoxLeft = boxLeft;
            level.dBoxRight = boxRight;
            level.showNewUinty = showNewUnityPrefab;
        }
        else if (aNumber == 6)
        {
            TutorialLevel06 level = tutorial.AddComponent<TutorialLevel06>();
            level.dBoxLeft = boxLeft;
            level.dBoxRight = boxRight;
            level.showNewUinty = showNewUnityPrefab;
        }
    }

    /// <summary>
    /// A box named as TypeWriterEffect reads its side from: the typing text and the speaker picture
    /// are its children. Hidden until an event shows it.
    /// </summary>
    static GameObject DialogueBoxObject(string aName, GameObject aParent)
    {
        GameObject box = Inactive(Make(aName, aParent));
        box.AddComponent<Image>();
        DialogueBox dialogueBox = box.AddComponent<DialogueBox>();
        GameObject text = Make("Text", box);
        text.AddComponent<Text>();
        dialogueBox.textDialogue = text.AddComponent<TypeWriterEffect>();
        dialogueBox.textDialogue.delay = 0.05f;
        dialogueBox.characterSpeak = Make("Character", box);
        dialogueBox.characterSpeak.AddComponent<Image>();
        return box;
    }

    /// <summary>
    /// A tavern on the path with no warriors: the "Tabern" trigger, its StopGoblinMove door, the
    /// looter counter, the barrels and the shielder posts.
    /// </summary>
    static TabernControll Tabern(string aName, Vector2 aPosition, bool aWithoutShielders)
    {
        GameObject go = Make(aName, aPosition);
        go.tag = "Tabern";
        Sprite2D(go);
        Circle(go, 100f);
        Box(Make("StopGoblinMove", go, 0f, -40f), 60f, 20f, true);
        TabernControll tabern = go.AddComponent<TabernControll>();
        tabern.nameTower = "Taberna";
        tabern.timeToSpawn = 10f;
        tabern.positionSpawn = Make("Door", go, 0f, -50f).transform;
        tabern.humanWarriorList = new List<GameObject>();
        tabern.goblinsList = new List<GameObject>();
        tabern.drunkWarriorsList = new List<GameObject>();
        tabern.lootersList = new List<GameObject>();
        tabern.destinos = new GameObject[0];
        tabern.progressBar = Make("ProgressBar", go, 0f, 80f);
        tabern.progressBar.AddComponent<Image>();
        tabern.warriorIcon = Inactive(Make("WarriorIcon", go, 0f, 80f));
        tabern.texCantGoblins = Label("CantGoblins", go);
        tabern.texCantGoblinsShadow = Label("CantGoblinsShadow", go);
        tabern.texCantGoblins.gameObject.SetActive(false);
        tabern.texCantGoblinsShadow.gameObject.SetActive(false);

        TabernHit hit = go.AddComponent<TabernHit>();
        hit.nameTower = "Taberna";
        hit.beerAdware = 5;
        hit.maxBeerAdware = 5;
        hit.regBeerTime = 10;
        hit.regBeerCant = 1;
        hit.objectToSpawn = beerAdwarePrefab;
        hit.cantBeerText = Make("CantBeer", go, 0f, 60f);
        hit.positionLoopTextSpawn = Make("BeerTextPoint", go, 0f, 60f).transform;
        hit.listBarrels = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            hit.listBarrels[i] = Make("Barrel" + i, go, -40f + i * 20f, -30f);
            Sprite2D(hit.listBarrels[i]);
        }

        GameObject posts = Make("Shielders", go);
        StopShielders stop = posts.AddComponent<StopShielders>();
        stop.withoutShielders = aWithoutShielders;
        stop.button = Make("ShielderButton", posts, 0f, 120f);
        stop.button.AddComponent<Animator>();
        Label("Cost", stop.button);
        stop.shieldersList = new List<HabilityShielder> { null, null, null, null };
        stop.stopPoints = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            stop.stopPoints[i] = Make("StopPoint" + i, posts, -60f + i * 40f, -120f);
        }
        stop.objectToSpawn = shielderTabernPrefab;
        stop.positionSpawn = tabern.positionSpawn;
        stop.shielderCost = 2;
        return tabern;
    }

    /// <summary>
    /// An arrow tower of level 1 watching the road. Its four children are the fire point, the two
    /// fall particles and the hp bar, in the order FirstEnemy reads them.
    /// </summary>
    static FirstEnemy Tower(string aName, Vector2 aPosition, GameObject aRoad)
    {
        GameObject go = Make(aName, aPosition);
        go.tag = "Enemy";
        Sprite2D(go);
        go.AddComponent<Animator>();
        ShakeOject shake = go.AddComponent<ShakeOject>();
        shake.delay = 0.2f;
        shake.move = 2f;
        Circle(go, 220f);
        GameObject firePoint = Make("FirePoint", go, 0f, 60f);
        GameObject fall = Inactive(Make("FallParticle", go));
        GameObject fall2 = Inactive(Make("FallParticle2", go));
        GameObject barHp = Make("BarHp", go, 0f, 100f);
        HpBar hpBar = barHp.AddComponent<HpBar>();
        hpBar.progressBarRed = Make("Red", barHp);
        hpBar.progressBarRed.AddComponent<Image>();
        hpBar.progressBarGreen = Make("Green", barHp);
        hpBar.progressBarGreen.AddComponent<Image>();

        FirstEnemy tower = go.AddComponent<FirstEnemy>();
        tower.nameObject = "Torre";
        tower.typeEnemy = 0;
        tower.hp = 200f;
        tower.damage = 10f;
        tower.attackCoolDown = 2f;
        tower.spritesTower = Blanks("Tower", 1);
        tower.spritesDestroy = Blanks("TowerDestroy", 3);
        tower.spriteTowerForBuildEstructure = Blanks("TowerSite", 1);
        tower.arrowPrefab = arrowPrefab;
        tower.firePoint = firePoint.transform;
        tower.positionSpawn = go.transform;
        tower.beerAdware = 5;
        tower.towerLevel = 1;
        tower.heightParabola = 60f;
        tower.velocityArrow = 0.6f;
        tower.fallParticle = fall;
        tower.fallParticle2 = fall2;
        tower.pathAttack = new GameObject[] { aRoad };
        return tower;
    }

    /// <summary>
    /// The gate the goblins knock down, with its StopGoblinMove child; its hp grows with the level.
    /// </summary>
    static CastleGate Gate(int aNumber)
    {
        GameObject go = Make("Gate", gatePoint);
        go.tag = "Enemy";
        Sprite2D(go);
        go.AddComponent<Animator>();
        ShakeOject shake = go.AddComponent<ShakeOject>();
        shake.delay = 0.2f;
        shake.move = 2f;
        Circle(go, 150f);
        Box(Make("StopGoblinMove", go, -60f, 0f), 20f, 120f, true);
        CastleGate gate = go.AddComponent<CastleGate>();
        gate.nameObject = "Puerta";
        gate.typeEnemy = 1;
        gate.hp = 100f + 50f * aNumber;
        gate.spritesDestroy = Blanks("GateDestroy", 8);
        return gate;
    }
}
