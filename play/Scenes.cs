using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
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

    public static GameObject squareHUDPrefab;
    public static GameObject looterPrefab;
    public static GameObject shielderPrefab;
    public static GameObject shielderTabernPrefab;
    public static GameObject vulturePrefab;
    public static GameObject harasserPrefab;
    public static GameObject arrowPrefab;
    public static GameObject goblinArrowPrefab;
    public static GameObject arrowExplotionPrefab;
    public static GameObject chiefPrefab;
    public static GameObject riderPrefab;
    public static GameObject cheaterPrefab;
    public static GameObject cooperPrefab;
    public static GameObject grumnikPrefab;
    public static GameObject showNewUnityPrefab;
    public static GameObject beerAdwarePrefab;
    public static GameObject warriorPrefab;
    public static GameObject drunkWarriorPrefab;
    public static GameObject archerPrefab;
    public static GameObject humanArrowPrefab;
    public static GameObject shipPrefab;
    public static GameObject heroPrefab;
    public static GameObject garrenPrefab;
    public static GameObject variusPrefab;
    public static GameObject barricadePrefab;
    public static GameObject barrelPrefab;
    public static GameObject godArrowPrefab;
    public static GameObject circleArrowPrefab;
    public static GameObject magicArrowPrefab;
    public static GameObject godTowerPrefab;
    public static GameObject squareTowerPrefab;
    public static GameObject circleTowerPrefab;
    public static GameObject magicTowerPrefab;
    public static GameObject arrowTowerPrefab;
    public static GameObject rangePrefab;
    public static GameObject whipPrefab;
    public static GameObject catapultMarkPrefab;
    public static GameObject catapultRockPrefab;
    public static GameObject watchtowerPrefab;
    public static GameObject chamanTowerPrefab;
    public static GameObject catchTowerPrefab;
    public static GameObject buildSpotPrefab;

    /// <summary>
    /// From Level04 on: the build spot by the road and the catapult the ability fires.
    /// </summary>
    public static readonly Vector2 buildPoint = new Vector2(200f, -150f);
    public static readonly Vector2 catapultPoint = new Vector2(-750f, -200f);

    /// <summary>
    /// Goblin cost per SquareHUD button, in button order.
    /// </summary>
    public static readonly float[] goblinCosts = { 2f, 3f, 4f, 4f, 5f, 4f, 6f, 5f };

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
        MakeStructurePrefabs();
        MakeHumanPrefabs();
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    /// <summary>
    /// World point of the build spot's button aIndex: 0 the watchtower, 1 the chaman tower.
    /// </summary>
    public static Vector2 StructureButtonPoint(int aIndex)
    {
        return new Vector2(buildPoint.x - 50f + aIndex * 100f, buildPoint.y + 80f);
    }

    /// <summary>
    /// World point of the SquareHUD button aIndex once the menu opens on the spawn point: two rows
    /// of four.
    /// </summary>
    public static Vector2 ButtonPoint(int aIndex)
    {
        return new Vector2(spawnPoint.x - 90f + aIndex % 4 * 60f, spawnPoint.y + 120f + aIndex / 4 * 60f);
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

    /// <summary>
    /// A prefab's body: its sprite and animator.
    /// </summary>
    static GameObject Animated(string aName)
    {
        GameObject go = Make(aName, null);
        Sprite2D(go);
        go.AddComponent<Animator>();
        return go;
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
        rangePrefab = Host.Prefab(() =>
        {
            GameObject go = Make("Range", null);
            Sprite2D(go).bounds = new Bounds(Vector3.zero, new Vector3(100f, 100f, 0f));
            return go;
        });
        arrowPrefab = Host.Prefab(() => Flying("Arrow").AddComponent<Arrow>().gameObject);
        arrowExplotionPrefab = Host.Prefab(() =>
        {
            GameObject go = Animated("ArrowExplotion");
            go.AddComponent<DestroyInTime>().CD = 0.5f;
            return go;
        });
        goblinArrowPrefab = Host.Prefab(() =>
        {
            GameObject go = Flying("GoblinArrow");
            go.AddComponent<GoblinArrow>().explotionBulletEffect = arrowExplotionPrefab;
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
            GameObject go = GoblinFrame<Harasser>("Harasser", null, 35f, 6f, 70f, 10f, 1);
            Harasser harasser = go.GetComponent<Harasser>();
            harasser.tipoGobinsRango = 1;
            harasser.arrowPrefab = goblinArrowPrefab;
            harasser.firePoint = Make("FirePoint", go, 28.4f, 20f).transform;
            harasser.velocityArrow = 400f;
            go.AddComponent<EnemyManager>().nearEnemies = new List<GameObject>();
            go.AddComponent<DistanceManager>().nearObjects = new List<GameObject>();
            GameObject range = Make("Range", go);
            Circle(range, 200f);
            range.AddComponent<RangeGoblins>();
            InfoObject(go);
            return go;
        });
        chiefPrefab = Host.Prefab(() =>
        {
            // The order's area is a child: HabilityChief finds the chief's Goblin in its parent.
            GameObject go = GoblinBody("Chief", 70f, 8f, 70f, 10f, 3);
            GameObject area = Make("Hability", go);
            Circle(area, 150f);
            HabilityChief chief = area.AddComponent<HabilityChief>();
            chief.durationAttack = 5f;
            chief.attackOrderCoolDown = 5f;
            return go;
        });
        riderPrefab = Host.Prefab(() =>
        {
            // The wolf is the rider's first child, its collider off until the rider is gone.
            GameObject wolf = GoblinBody<OnlyWolf>("Wolf", null, 50f, 8f, 60f, 0f, 2);
            wolf.GetComponent<BoxCollider2D>().enabled = false;
            GameObject go = GoblinBody<OnlyRider>("Rider", wolf, 60f, 8f, 90f, 10f, 2);
            go.GetComponent<OnlyRider>().wolf = wolf;
            wolf.GetComponent<OnlyWolf>().rider = go;
            return go;
        });
        cheaterPrefab = Host.Prefab(() =>
        {
            // The husband only walks, with no EnemyManager; the wife, his second child, follows him.
            GameObject go = GoblinFrame<CheaterHousband>("Cheater", null, 60f, 0f, 70f, 0f, 0);
            go.AddComponent<DistanceManager>().nearObjects = new List<GameObject>();
            GameObject wife = GoblinBody<CheaterWife>("CheaterWife", null, 50f, 8f, 70f, 0f, 2);
            wife.transform.SetParent(go.transform, false);
            wife.transform.localPosition = new Vector3(-20f, 0f, 0f);
            InfoObject(go);
            go.GetComponent<CheaterHousband>().wife = wife;
            wife.GetComponent<CheaterWife>().housband = go;
            return go;
        });
        cooperPrefab = Host.Prefab(() =>
        {
            // The barrel is the cooper's first child; it finds enemies by their StopGoblinMove boxes.
            GameObject barrel = Animated("BarrelCooper");
            Circle(barrel, 100f);
            barrel.AddComponent<BarrelCooper>();
            GameObject go = GoblinBody<Cooper>("Cooper", barrel, 50f, 6f, 70f, 10f, 2);
            go.GetComponent<Cooper>().barrel = barrel;
            return go;
        });
        grumnikPrefab = Host.Prefab(() =>
        {
            // Grumnik walks a path; the goblins inside its area hit harder.
            GameObject go = GoblinBody("Grumnik", 200f, 0f, 30f, 0f, 0);
            GameObject area = Make("Area", go);
            Circle(area, 150f);
            area.AddComponent<Grumnik>();
            return go;
        });
        squareHUDPrefab = Host.Prefab(() =>
        {
            GameObject go = Make("SquareHUD", null);
            go.tag = "SquareHUD";
            go.AddComponent<SquareHUD>();
            GameObject[] goblins = { looterPrefab, shielderPrefab, vulturePrefab, harasserPrefab, riderPrefab, cooperPrefab, chiefPrefab, cheaterPrefab };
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

    /// <summary>
    /// The goblin structures the build spots offer, and what the two player abilities place.
    /// </summary>
    static void MakeStructurePrefabs()
    {
        GameObject rootPlant = Host.Prefab(() =>
        {
            GameObject go = Make("RootPlant", null);
            go.AddComponent<Image>();
            go.AddComponent<RootPlant>().timeRooted = 2f;
            return go;
        });
        catchTowerPrefab = Host.Prefab(() =>
        {
            GameObject go = Structure("GoblinCatchTower", 200f, "InfoEstructure");
            GoblinCatchTower catchTower = go.AddComponent<GoblinCatchTower>();
            catchTower.nameTower = "Atrapadora";
            catchTower.effect = "Atrapa con raíces a los humanos cercanos";
            catchTower.hp = 150f;
            catchTower.timeToRoot = 4f;
            catchTower.rootPlant = rootPlant;
            return go;
        });
        GameObject watchtowerArrow = Host.Prefab(() => Flying("ArrowGoblinWatchtower").AddComponent<Arrow>().gameObject);
        watchtowerPrefab = Host.Prefab(() =>
        {
            GameObject go = Structure("GoblinWatchtower", 200f, "InfoTower");
            GoblinWatchtower tower = go.AddComponent<GoblinWatchtower>();
            tower.nameTower = "Atalaya";
            tower.hp = 150f;
            tower.damage = 15f;
            tower.attackCoolDown = 1f;
            tower.arrowPrefab = watchtowerArrow;
            tower.firePoint = Make("FirePoint", go, 0f, 60f).transform;
            tower.heightParabola = 60f;
            tower.velocityArrow = 0.5f;
            // Selected, it offers to become a catch tower.
            ChangeStructure change = go.AddComponent<ChangeStructure>();
            change.withChange = true;
            change.structures = new GameObject[] { StructureButton("GoblinCatchButton", go, new Vector2(0f, 100f), catchTowerPrefab, 10) };
            return go;
        });
        chamanTowerPrefab = Host.Prefab(() =>
        {
            GameObject go = Structure("GoblinChamanTower", 150f, "InfoEstructure");
            go.AddComponent<StopDrinkChaman>();
            GoblinChamanTower chaman = go.AddComponent<GoblinChamanTower>();
            chaman.nameTower = "Chaman";
            chaman.effect = "Cura y fortalece a los goblins cercanos";
            chaman.hp = 150f;
            chaman.goblinVelocityBuff = 20;
            chaman.goblinDamageBuff = 4;
            chaman.goblinDefenceBuff = 10;
            chaman.timeToHealt = 2f;
            chaman.hpToHeal = 5;
            return go;
        });
        buildSpotPrefab = Host.Prefab(() => BuildSpot(Vector2.zero));

        whipPrefab = Host.Prefab(() =>
        {
            GameObject go = Make("Whip", null);
            Sprite2D(go);
            Circle(go, 60f);
            go.AddComponent<Whip>();
            return go;
        });
        GameObject debris = Host.Prefab(() =>
        {
            GameObject go = Make("RockDebris", null);
            Sprite2D(go);
            return go;
        });
        catapultRockPrefab = Host.Prefab(() =>
        {
            GameObject go = Flying("CatapultRock");
            Circle(go, 100f);
            CatapultRock rock = go.AddComponent<CatapultRock>();
            rock.nearEnemies = new List<GameObject>();
            rock.destroySprite = debris;
            return go;
        });
        catapultMarkPrefab = Host.Prefab(() =>
        {
            GameObject go = Make("CatapultHabilitie", null);
            Sprite2D(go);
            go.AddComponent<CatapultHabilitie>();
            return go;
        });
    }

    /// <summary>
    /// A goblin structure's body: its sprite, animator and range trigger, and its info box tagged
    /// aInfoTag.
    /// </summary>
    static GameObject Structure(string aName, float aRange, string aInfoTag)
    {
        GameObject go = Animated(aName);
        Circle(go, aRange);
        Box(Make("Info", go), 80f, 120f, false).tag = aInfoTag;
        return go;
    }

    /// <summary>
    /// The human side's prefabs: warriors, the archer, the ship, the heroes, the barricade and the
    /// barrel, and the tower kinds the levels place, with their projectiles and rebuild sites.
    /// </summary>
    static void MakeHumanPrefabs()
    {
        warriorPrefab = Host.Prefab(() => WarriorBody("HumanWarrior", false));
        drunkWarriorPrefab = Host.Prefab(() => WarriorBody("DrunkWarrior", true));
        humanArrowPrefab = Host.Prefab(() => Flying("HumanArrow").AddComponent<HumanArrow>().gameObject);
        archerPrefab = Host.Prefab(() =>
        {
            // No Animator: HumanArcher runs without one, and Enemy.Hit removes a unit that has none
            // once its hp reaches 0.
            GameObject go = HumanBody("HumanArcher", 250f, false);
            EnemyStats(go.AddComponent<Enemy>(), "Arquero", 1, 40f, 0f, 0f, 0f);
            HumanArcher archer = go.AddComponent<HumanArcher>();
            archer.velocity = 40f;
            archer.damage = 6f;
            archer.attackCoolDown = 1.5f;
            archer.arrowPrefab = humanArrowPrefab;
            archer.firePoint = Make("FirePoint", go, 0f, 30f).transform;
            archer.velocityArrow = 400f;
            go.AddComponent<HumanManager>().nearGoblins = new List<GameObject>();
            return go;
        });
        shipPrefab = Host.Prefab(() =>
        {
            GameObject go = Animated("HumanShip");
            HumanShip ship = go.AddComponent<HumanShip>();
            ship.velocity = 150f;
            ship.positionSpawn = Make("DropPoint", go, 0f, -40f);
            ship.objectToSpawn = warriorPrefab;
            ship.cantObjects = 2;
            ship.CDSpawn = 20f;
            return go;
        });
        heroPrefab = Host.Prefab(() => HeroBody<HumanHero>("HumanHero"));
        garrenPrefab = Host.Prefab(() =>
        {
            GameObject go = HeroBody<Garren>("Garren");
            go.GetComponent<Garren>().HabilityCooldown = 5f;
            go.GetComponent<Garren>().HabilityDamage = 40f;
            return go;
        });
        variusPrefab = Host.Prefab(() => HeroBody<Varius>("Varius"));
        barricadePrefab = Host.Prefab(() =>
        {
            // Its pathAttack, the roads it blocks, is set where a level places it.
            // Named as the cheater and the rider know it.
            GameObject go = Make("barricade", null);
            go.tag = "Enemy";
            Sprite2D(go);
            Box(go, 40f, 120f, true);
            Bar(go, 80f);
            // The box the cheater, the rider, the catapult's rock and the goblin watchtower know it
            // by; wider than the barricade's own, so that a goblin it holds has reached it.
            Box(Make("StopGoblinMove", go), 60f, 120f, true);
            EnemyStats(go.AddComponent<Barricade>(), "Barricada", 0, 120f, 0f, 0f, 0f);
            return go;
        });
        barrelPrefab = Host.Prefab(() =>
        {
            GameObject go = Make("Barrel", null);
            go.tag = "Enemy";
            Sprite2D(go);
            Circle(go, 60f);
            Bar(go, 40f);
            Barrel barrel = go.AddComponent<Barrel>();
            EnemyStats(barrel, "Barril", 1, 10f, 0f, 0f, 0f);
            barrel.beerAdware = 3;
            barrel.objectToSpawn = beerAdwarePrefab;
            barrel.positionSpawn = Make("BeerPoint", go, 0f, 40f).transform;
            return go;
        });

        godArrowPrefab = Host.Prefab(() => Flying("GodArrow").AddComponent<GodArrow>().gameObject);
        circleArrowPrefab = Host.Prefab(() => Flying("CircleArrow").AddComponent<CircleArrow>().gameObject);
        magicArrowPrefab = Host.Prefab(() =>
        {
            // A beam that grows along x from the fire point; the area at its tip gathers the goblins
            // its blast hits.
            GameObject go = Animated("MagicArrow");
            Box(go, 1f, 10f, true).offset = new Vector2(0.5f, 0f);
            MagicArrow magic = go.AddComponent<MagicArrow>();
            magic.nearGoblins = new List<GameObject>();
            magic.areaDamage = Effect("MagicBlast");
            magic.goblinDamage = Effect("MagicHit");
            Circle(Make("Area", go, 1f, 0f), 1f).gameObject.AddComponent<MagicArrowRange>();
            return go;
        });
        godTowerPrefab = Host.Prefab(() =>
        {
            GodTower tower = TowerBody<GodTower>("GodTower", 220f, "Torre divina", 300f, 10f, 1.5f);
            tower.arrowPrefab = godArrowPrefab;
            tower.firePoint = tower.transform.GetChild(0);
            tower.velocityArrow = 500f;
            return tower.gameObject;
        });
        squareTowerPrefab = Host.Prefab(() =>
        {
            SquareTower tower = TowerBody<SquareTower>("SquareTower", 200f, "Torre cuadrada", 150f, 8f, 1f);
            tower.spritesTower = Blanks("SquareTower", 3);
            tower.arrowPrefab = godArrowPrefab;
            tower.firePoint = tower.transform.GetChild(0);
            tower.velocityArrow = 500f;
            tower.positionSpawn = tower.transform;
            tower.beerAdware = 4;
            tower.amountHpLvl = 50f;
            tower.amountDamageLvl = 4f;
            tower.amountCdAttackLvl = 0.2f;
            tower.amountBeerAdwareLvl = 2;
            tower.spawnTower = RebuildSite(tower.gameObject, 1);
            return tower.gameObject;
        });
        circleTowerPrefab = Host.Prefab(() =>
        {
            CircleTower tower = TowerBody<CircleTower>("CircleTower", 200f, "Torre circular", 180f, 12f, 1.5f);
            tower.spritesTower = Blanks("CircleTower", 3);
            tower.arrowPrefab = circleArrowPrefab;
            tower.firePoint = tower.transform.GetChild(0);
            tower.heightParabola = 60f;
            tower.velocityArrow = 0.6f;
            tower.armorPenetration = 50f;
            tower.positionSpawn = tower.transform;
            tower.beerAdware = 5;
            tower.amountHpLvl = 60f;
            tower.amountDamageLvl = 4f;
            tower.amountBeerAdwareLvl = 2;
            tower.spawnTower = RebuildSite(tower.gameObject, 1);
            return tower.gameObject;
        });
        magicTowerPrefab = Host.Prefab(() =>
        {
            MagicTower tower = TowerBody<MagicTower>("MagicTower", 200f, "Torre mágica", 200f, 15f, 2f);
            tower.spritesTower = Blanks("MagicTower", 3);
            tower.velocitySpell = 600f;
            tower.arrowPrefab = magicArrowPrefab;
            tower.firePoint = tower.transform.GetChild(0);
            tower.fallParticle = tower.transform.GetChild(1).gameObject;
            tower.positionSpawn = tower.transform;
            tower.beerAdware = 6;
            tower.amountHpLvl = 50f;
            tower.amountDamageLvl = 5f;
            tower.amountBeerAdwareLvl = 2;
            tower.spawnTower = RebuildSite(tower.gameObject, 1);
            return tower.gameObject;
        });
        // The arrow tower a site raises; the site hands it its roads.
        arrowTowerPrefab = Host.Prefab(() => Tower("WatchTower", Vector2.zero, null).gameObject);
    }

    static void EnemyStats(Enemy aEnemy, string aName, int aTypeEnemy, float aHp, float aDamage, float aVelocity, float aAttackCoolDown)
    {
        aEnemy.nameObject = aName;
        aEnemy.typeEnemy = aTypeEnemy;
        aEnemy.hp = aHp;
        aEnemy.damage = aDamage;
        aEnemy.velocity = aVelocity;
        aEnemy.attackCoolDown = aAttackCoolDown;
    }

    /// <summary>
    /// What the goblins attack: the "Enemy" tag, its sprite and animator (if aAnimated), the shake
    /// a hit gives a building (aShakes), and its range or sight as a trigger circle.
    /// </summary>
    static GameObject EnemyBody(string aName, Vector2 aPosition, float aRange, bool aShakes, bool aAnimated)
    {
        GameObject go = Make(aName, aPosition);
        go.tag = "Enemy";
        Sprite2D(go);
        if (aAnimated)
        {
            go.AddComponent<Animator>();
        }
        if (aShakes)
        {
            ShakeOject shake = go.AddComponent<ShakeOject>();
            shake.delay = 0.2f;
            shake.move = 2f;
        }
        Circle(go, aRange);
        return go;
    }

    /// <summary>
    /// A human unit: the "Enemy" tag, its sight as a trigger circle, and its first child, the
    /// StopGoblinMove box that halts it on its target and by which goblins, taverns and barricades
    /// find it.
    /// </summary>
    static GameObject HumanBody(string aName, float aSight, bool aAnimated)
    {
        GameObject go = EnemyBody(aName, Vector2.zero, aSight, false, aAnimated);
        GameObject stop = Make("StopGoblinMove", go);
        Box(stop, 30f, 30f, true);
        stop.AddComponent<StopHumanMove>();
        return go;
    }

    /// <summary>
    /// A warrior that walks out on its path (move set) and costs a life past its end; the drunk one
    /// comes out of a tavern and never heads back in. Its StopGoblinMove box keeps its distance from
    /// the others and finds the taverns.
    /// </summary>
    static GameObject WarriorBody(string aName, bool aDrunk)
    {
        GameObject go = HumanBody(aName, 60f, true);
        GameObject stop = go.transform.GetChild(0).gameObject;
        stop.AddComponent<DistanceManager>().nearObjects = new List<GameObject>();
        stop.AddComponent<TabernDetectWarriors>();
        HumanWarrior warrior = go.AddComponent<HumanWarrior>();
        EnemyStats(warrior, "Guerrero", 1, 60f, 8f, 50f, 1f);
        warrior.lifeLose = 1;
        warrior.move = true;
        warrior.drunkWarrior = aDrunk;
        go.AddComponent<HumanManager>().nearGoblins = new List<GameObject>();
        return go;
    }

    static GameObject HeroBody<T>(string aName) where T : HumanHero
    {
        GameObject go = HumanBody(aName, 80f, true);
        Bar(go, 60f);
        T hero = go.AddComponent<T>();
        EnemyStats(hero, aName, 1, 300f, 15f, 40f, 1f);
        hero.move = true;
        go.AddComponent<HumanManager>().nearGoblins = new List<GameObject>();
        return go;
    }

    /// <summary>
    /// A tower: the "Enemy" tag, its range, the four children the tower scripts read by index (the
    /// fire point with the info box, the fall particle, the flag and the hp bar) and its script T
    /// with its stats.
    /// </summary>
    static T TowerBody<T>(string aName, float aRange, string aNameObject, float aHp, float aDamage, float aAttackCoolDown) where T : Enemy
    {
        GameObject go = EnemyBody(aName, Vector2.zero, aRange, true, true);
        TowerFirePoint(go);
        Inactive(Make("FallParticle", go));
        Sprite2D(Make("Flag", go, 0f, 90f));
        Bar(go, 100f);
        T tower = go.AddComponent<T>();
        EnemyStats(tower, aNameObject, 0, aHp, aDamage, 0f, aAttackCoolDown);
        return tower;
    }

    /// <summary>
    /// A tower's fire point, which also carries the InfoTower box over the tower's body: the tower
    /// scripts count their children exactly.
    /// </summary>
    static GameObject TowerFirePoint(GameObject aTower)
    {
        GameObject firePoint = Make("FirePoint", aTower, 0f, 60f);
        Box(firePoint, 80f, 120f, false).offset = new Vector2(0f, -60f);
        firePoint.tag = "InfoTower";
        return firePoint;
    }

    /// <summary>
    /// A site that raises aTower: in state 0 once the gate falls to hpPorcentToSpawnTower percent
    /// (shown on its label), in state 1, the site a fallen tower leaves, once its countdown ends.
    /// </summary>
    static GameObject RebuildSite(GameObject aTower, int aState)
    {
        GameObject go = Animated("TowerSpawn");
        TowerSpawn spawn = go.AddComponent<TowerSpawn>();
        spawn.currentState = aState;
        spawn.timeToSpawn = 10f;
        spawn.objectToSpawn = aTower;
        spawn.positionSpawn = go.transform;
        spawn.cantObjects = 1;
        spawn.hpPorcentToSpawnTower = 80f;
        spawn.cdAmount = 5f;
        spawn.progressBar = Make("ProgressBar", go, 0f, 80f);
        spawn.progressBar.AddComponent<Image>();
        spawn.hammer = Make("Hammer", go);
        if (aState == 0)
        {
            go.AddComponent<TextTimeHpSpawn>().remainingHpToSpawn = Label("RemainingHp", go).gameObject;
        }
        return go;
    }

    static HpBar Bar(GameObject aParent, float aY)
    {
        GameObject barHp = Make("BarHp", aParent, 0f, aY);
        HpBar hpBar = barHp.AddComponent<HpBar>();
        hpBar.progressBarRed = Make("Red", barHp);
        hpBar.progressBarRed.AddComponent<Image>();
        hpBar.progressBarGreen = Make("Green", barHp);
        hpBar.progressBarGreen.AddComponent<Image>();
        return hpBar;
    }

    /// <summary>
    /// A projectile's body: sprite, animator and the SpriteOrder it switches on when it lands.
    /// </summary>
    static GameObject Flying(string aName)
    {
        GameObject go = Animated(aName);
        go.AddComponent<SpriteOrder>().enabled = false;
        return go;
    }

    static GameObject Effect(string aName)
    {
        GameObject go = Make(aName, null);
        Sprite2D(go);
        go.AddComponent<DestroyInTime>().CD = 0.5f;
        return go;
    }

    static GameObject GoblinBody(string aName, float aHp, float aDamage, float aVelocity, float aDefenceVsArrows, int aTypeAttack)
    {
        return GoblinBody<Goblin>(aName, null, aHp, aDamage, aVelocity, aDefenceVsArrows, aTypeAttack);
    }

    /// <summary>
    /// A goblin: the "Player" tag, the shadow as first child (after aFirstChild, the wolf or barrel
    /// its script reads as child 0, if any), a trigger box and the script T with its stats.
    /// </summary>
    static GameObject GoblinFrame<T>(string aName, GameObject aFirstChild, float aHp, float aDamage, float aVelocity, float aDefenceVsArrows, int aTypeAttack) where T : Goblin
    {
        GameObject go = Make(aName, null);
        if (aFirstChild != null)
        {
            aFirstChild.transform.SetParent(go.transform, false);
        }
        go.tag = "Player";
        Sprite2D(Make("Shadow", go));
        Sprite2D(go);
        go.AddComponent<Animator>();
        Box(go, 40f, 40f, true);
        T goblin = go.AddComponent<T>();
        goblin.nameGoblin = aName;
        goblin.hp = aHp;
        goblin.damage = aDamage;
        goblin.velocity = aVelocity;
        goblin.attackCoolDown = 1f;
        goblin.defenceVsArrows = aDefenceVsArrows;
        goblin.typeAttack = aTypeAttack;
        return go;
    }

    /// <summary>
    /// A melee goblin: its frame (GoblinFrame), EnemyManager, DistanceManager and its info box.
    /// </summary>
    static GameObject GoblinBody<T>(string aName, GameObject aFirstChild, float aHp, float aDamage, float aVelocity, float aDefenceVsArrows, int aTypeAttack) where T : Goblin
    {
        GameObject go = GoblinFrame<T>(aName, aFirstChild, aHp, aDamage, aVelocity, aDefenceVsArrows, aTypeAttack);
        go.AddComponent<EnemyManager>().nearEnemies = new List<GameObject>();
        go.AddComponent<DistanceManager>().nearObjects = new List<GameObject>();
        InfoObject(go);
        return go;
    }

    /// <summary>
    /// The box a click on a goblin finds for the info panel.
    /// </summary>
    static void InfoObject(GameObject aGoblin)
    {
        Box(Make("Info", aGoblin), 40f, 40f, false).tag = "InfoObject";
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
        VolumeSliders(Make("Options", null));
    }

    /// <summary>
    /// The music and effects volume sliders of an options panel.
    /// </summary>
    static void VolumeSliders(GameObject aOptions)
    {
        GameObject music = Make("MusicSlider", aOptions);
        music.AddComponent<Slider>();
        music.AddComponent<SliderController>().mainSound = true;
        GameObject effects = Make("FxSlider", aOptions);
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
    /// gate; each adds its own tutorial with what that script points at, and the humans it holds.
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

        // The EventManager comes first, so each frame it has counted before LevelState saves a win.
        Make("EventManager", null).AddComponent<EventManager>();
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
        levelState.cantButtonHUD = aNumber == 1 ? 1 : aNumber == 2 ? 2 : aNumber < 5 ? 3 : aNumber == 5 ? 4 : 8;
        levelState.SquareHUD = squareHUDPrefab;
        levelState.goblins = new List<GameObject>();
        levelState.enemies = new List<GameObject>();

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
        // The warriors' way: the road walked back, from the gate to the goblins' spawn point.
        GameObject warriorPath = Make("WarriorPath", Make("WarriorRoad", road.transform.parent.gameObject));
        for (int i = 0; i < pathPoints.Length; i++)
        {
            Vector2 point = pathPoints[pathPoints.Length - 1 - i];
            Make("WarriorPoint" + i, warriorPath, point.x, point.y);
        }

        // Named as Garren finds it.
        GameObject spawn = Make("SpawnCenter", spawnPoint);
        spawn.tag = "Respawn";
        Sprite2D(spawn);
        spawn.AddComponent<BoxCollider>().size = new Vector3(80f, 80f, 1f);
        // The 2D box the abilities and the info panel skip the spawn point by.
        Box(spawn, 80f, 80f, false);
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

        // Level03's tutorial lets shielders into its taverns; later levels have them from the start.
        TabernControll tabern = Tabern("Tabern", tabernPoint, aNumber <= 3);
        FirstEnemy tower = Tower("Tower", towerPoint, road);
        Gate(aNumber);
        if (aNumber >= 4)
        {
            // HudStats reads the active ability before PlayerHabilities clears it on the same click.
            InfoPanels(hud);
            AbilitiesAndBuildSpot(hud);
            tower.spawnTower = buildSpotPrefab;
        }

        // Pause menu, its options panel and the buttons of the pause and victory screens.
        GameObject menu = Make("Menu", null);
        menu.AddComponent<Animator>();
        menu.AddComponent<Menu>().blackImage = Inactive(Make("BlackImage", null));
        GameObject options = Inactive(Make("Options", menu));
        options.AddComponent<OptionMenu>();
        VolumeSliders(options);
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
            // Two towers flank the gate, so shielders fall under their arrows as the tutorial tells.
            Tower("GateTower", new Vector2(gatePoint.x - 150f, 130f), road);
            Tower("GateTower2", new Vector2(gatePoint.x - 150f, -130f), road);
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
            // Warriors come down the road from the gate, by the taverns; later a ship lands more.
            WarriorSpawner("WarriorSpawn", gatePoint + new Vector2(-100f, -200f), warriorPrefab, warriorPath, 5f).cantInitWarriors = 2;
            GameObject shipPath = Make("ShipPath", null);
            Make("Point0", shipPath, 600f, -350f);
            Make("Point1", shipPath, 300f, -250f);
            SpawnWarriorsControled ship = WarriorSpawner("ShipSpawn", new Vector2(900f, -650f), shipPrefab, shipPath, 20f);
            ship.pathesShipInstances = warriorPath.transform.parent.gameObject;
            ship.spawnAndDestroy = true;
        }
        else if (aNumber == 4)
        {
            TutorialLevel04 level = tutorial.AddComponent<TutorialLevel04>();
            level.dBoxLeft = boxLeft;
            level.dBoxRight = boxRight;
            level.arrowRoyalWhip = Make("ArrowRoyalWhip", null);
            // The first wave comes down the road from the gate after 20 seconds.
            WarriorSpawner("WarriorSpawn", gatePoint + new Vector2(-100f, -200f), warriorPrefab, warriorPath, 20f);
        }
        else if (aNumber == 5)
        {
            TutorialLevel05 level = tutorial.AddComponent<TutorialLevel05>();
            level.dBoxLeft = boxLeft;
            level.dBoxRight = boxRight;
            level.showNewUinty = showNewUnityPrefab;
            // Warriors come down the road from the gate in pairs, sooner as the gate falls; three
            // tower kinds watch the road and a barrel of beer stands by it.
            SpawnWarriors warriors = Make("WarriorSpawn", gatePoint + new Vector2(-100f, 200f)).AddComponent<SpawnWarriors>();
            warriors.objectToSpawn = warriorPrefab;
            warriors.cantWarriors = 2;
            warriors.pathes = new GameObject[] { warriorPath };
            warriors.positionSpawn = 7;
            warriors.cDSpawnUnit = 20f;
            warriors.cDMinSpawn = 10f;
            warriors.delayIcon = 2f;
            warriors.maxWarriorsInScene = 4;
            warriors.porcentToChangeCD = 10f;
            warriors.alertIcon = Make("AlertIcon", warriors.gameObject);
            Placed(squareTowerPrefab, new Vector2(-550f, -180f)).GetComponent<SquareTower>().pathAttack = new GameObject[] { road };
            Placed(circleTowerPrefab, new Vector2(-150f, -180f)).GetComponent<CircleTower>().pathAttack = new GameObject[] { road };
            Placed(magicTowerPrefab, new Vector2(420f, -180f)).GetComponent<MagicTower>().pathAttack = new GameObject[] { road };
            Placed(barrelPrefab, new Vector2(-250f, -70f));
            // A site that raises an arrow tower by the road once the gate falls to its threshold.
            GameObject site = RebuildSite(arrowTowerPrefab, 0);
            site.transform.position = new Vector3(400f, 180f, 0f);
            site.GetComponent<TowerSpawn>().pathAttack = new GameObject[] { road };
        }
        else if (aNumber == 6)
        {
            TutorialLevel06 level = tutorial.AddComponent<TutorialLevel06>();
            level.dBoxLeft = boxLeft;
            level.dBoxRight = boxRight;
            level.showNewUinty = showNewUnityPrefab;
            // Waves from the gate; the god tower, a barricade, the old turret and an archer on the
            // road; a hero for each quarter the gate loses; a Grumnik from the goblins' side.
            WarriorSpawner("WarriorSpawn", gatePoint + new Vector2(-100f, -200f), warriorPrefab, warriorPath, 20f);
            Placed(godTowerPrefab, new Vector2(-550f, -180f));
            Placed(barricadePrefab, new Vector2(250f, 0f)).GetComponent<Barricade>().pathAttack = new GameObject[] { road };
            Turret(new Vector2(-100f, -230f));
            Placed(archerPrefab, new Vector2(420f, -200f));
            HeroSpawn(heroPrefab, new Vector2(560f, 120f), 75f, warriorPath);
            HeroSpawn(variusPrefab, new Vector2(560f, -120f), 50f, warriorPath);
            HeroSpawn(garrenPrefab, new Vector2(600f, 0f), 25f, warriorPath);
            SpawnGrumnik grumnik = Make("SpawnGrumnik", spawnPoint).AddComponent<SpawnGrumnik>();
            grumnik.objectToSpawn = grumnikPrefab;
            grumnik.pathes = new GameObject[] { path };
            grumnik.positionSpawn = 4;
            grumnik.coolDownSpawnUnit = 15f;
        }
    }

    /// <summary>
    /// An instance of aPrefab that the scene holds at aPosition, named as the prefab.
    /// </summary>
    static GameObject Placed(GameObject aPrefab, Vector2 aPosition)
    {
        GameObject go = Object.Instantiate(aPrefab, aPosition, Quaternion.identity);
        go.name = aPrefab.name;
        return go;
    }

    /// <summary>
    /// The old turret: it turns to the nearest goblin in its range and shoots it an arrow a second.
    /// </summary>
    static void Turret(Vector2 aPosition)
    {
        GameObject go = Make("Turret", aPosition);
        Sprite2D(go);
        go.AddComponent<Animator>();
        Tower turret = go.AddComponent<Tower>();
        turret.range = 250f;
        turret.arrowPrefab = arrowPrefab;
        turret.firePoint = Make("FirePoint", go, 0f, 30f).transform;
        turret.heightParabola = 40f;
        turret.velocityArrow = 0.5f;
        turret.damage = 7f;
    }

    /// <summary>
    /// Where aHero comes once the gate's hp falls to aGateHp percent, to patrol aPath.
    /// </summary>
    static void HeroSpawn(GameObject aHero, Vector2 aPosition, float aGateHp, GameObject aPath)
    {
        GameObject go = Make("HeroeSpawn" + aHero.name, aPosition);
        HeroeSpawn spawn = go.AddComponent<HeroeSpawn>();
        spawn.objectToSpawn = aHero;
        spawn.positionSpawn = go.transform;
        spawn.cantObjects = 1;
        spawn.hpPorcentToSpawnTower = aGateHp;
        spawn.pathHeroe = aPath;
    }

    /// <summary>
    /// The royal whip and catapult buttons (their handler is PlayerHabilities.SetButtonSelect),
    /// the catapult on the field and a build spot by the road offering the watchtower and the
    /// chaman tower.
    /// </summary>
    static void AbilitiesAndBuildSpot(GameObject aHud)
    {
        // Outside the canvas that a win or loss switches off, where a build spot placed after it
        // still finds it.
        PlayerHabilities habilities = Make("PlayerHabilities", null).AddComponent<PlayerHabilities>();
        GameObject abilities = Make("AbilityButtons", aHud, 700f, -500f);
        habilities.habilities = new GameObject[] { whipPrefab, catapultMarkPrefab };
        habilities.images = Blanks("Hability", 4);
        AbilityButton("RoyalWhip", abilities, 0f, habilities.images[0]);
        AbilityButton("Catapult", abilities, 100f, habilities.images[2]);

        GameObject catapultObject = Make("CatapultObject", catapultPoint);
        Sprite2D(catapultObject);
        Catapult catapult = catapultObject.AddComponent<Catapult>();
        catapult.rockPrefab = catapultRockPrefab;
        catapult.firePoint = Make("FirePoint", catapultObject, 0f, 40f).transform;
        catapult.heightParabola = 150f;
        catapult.velocityArrow = 1.5f;

        BuildSpot(buildPoint);
    }

    /// <summary>
    /// A build spot offering the watchtower and the chaman tower; a fallen tower leaves one too.
    /// </summary>
    static GameObject BuildSpot(Vector2 aPosition)
    {
        GameObject spot = Make("BuildEstructure", aPosition);
        spot.tag = "BuildEstructure";
        Sprite2D(spot);
        Box(spot, 100f, 60f, false);
        BuildEstructure build = spot.AddComponent<BuildEstructure>();
        build.hammer = Make("Hammer", spot);
        build.hammer.AddComponent<Animator>();
        build.btnTower = StructureButton("GoblinTowerButton", spot, StructureButtonPoint(0) - buildPoint, watchtowerPrefab, 8);
        build.btnChamanTower = StructureButton("GoblinChamanButton", spot, StructureButtonPoint(1) - buildPoint, chamanTowerPrefab, 6);
        return spot;
    }

    /// <summary>
    /// The stats panels HudStats opens on a click (a goblin's, a tower's, a structure's and a
    /// structure level's), each fading its texts in, and the circle it draws around a range. A
    /// click on the goblin panel closes it.
    /// </summary>
    static void InfoPanels(GameObject aHud)
    {
        // Named as ChangeStructure finds it, in the canvas with its panels.
        HudStats hudStats = Make("InfoHUD", aHud).AddComponent<HudStats>();
        hudStats.InfoGoblins = InfoPanel("InfoGoblins", aHud, 5);
        Box(hudStats.InfoGoblins, 300f, 200f, false);
        hudStats.InfoGoblins.AddComponent<CloseInfoGoblin>();
        hudStats.InfoTower = InfoPanel("InfoTower", aHud, 4);
        hudStats.InfoEstructure = InfoPanel("InfoEstructure", aHud, 3);
        hudStats.InfoEstructureLevel = InfoPanel("InfoEstructureLevel", aHud, 2);
        hudStats.rangePrefab = rangePrefab;
    }

    static GameObject InfoPanel(string aName, GameObject aHud, int aTexts)
    {
        GameObject panel = Make(aName, aHud, 1000f, -400f);
        panel.AddComponent<Image>();
        ShowInfo show = panel.AddComponent<ShowInfo>();
        show.textInfo = new Text[aTexts];
        for (int i = 0; i < aTexts; i++)
        {
            show.textInfo[i] = Label("Info" + i, panel);
        }
        panel.AddComponent<FadeObject>();
        return panel;
    }

    /// <summary>
    /// An ability button: its icon as first child, and the cooldown overlay it fills.
    /// </summary>
    static void AbilityButton(string aName, GameObject aParent, float aX, Sprite aIcon)
    {
        GameObject button = Make(aName, aParent, aX, 0f);
        button.AddComponent<Image>();
        button.AddComponent<EventTrigger>();
        Picture("Icon", button).sprite = aIcon;
        CooldownButtonController cooldown = button.AddComponent<CooldownButtonController>();
        cooldown.nameButton = aName;
        cooldown.buttonActive = button;
        Image overlay = Picture("Cooldown", button);
        overlay.fillAmount = 0f;
        cooldown.cooldownImage = overlay.gameObject;
    }

    /// <summary>
    /// A hidden structure button: tagged as its build spot so a click on it keeps the buttons
    /// open, it shows its cost and builds aStructure where its parent stands.
    /// </summary>
    static GameObject StructureButton(string aName, GameObject aParent, Vector2 aOffset, GameObject aStructure, int aCost)
    {
        GameObject button = Inactive(Make(aName, aParent, aOffset.x, aOffset.y));
        button.tag = "BuildEstructure";
        Box(button, 60f, 60f, false);
        InstanseEstructure instanse = button.AddComponent<InstanseEstructure>();
        instanse.towerEnable = Sprite2D(Make("Enable", button));
        instanse.towerDisable = Sprite2D(Make("Disable", button));
        instanse.costButtonText = Label("Cost", button);
        instanse.progressBar = Picture("ProgressBar", button);
        instanse.progressBar.fillAmount = 0f;
        instanse.objectsToSpawn = aStructure;
        instanse.positionSpawn = aParent.transform;
        instanse.estructureCost = aCost;
        instanse.timeToSpawn = 3f;
        return button;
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
    /// A wave spawner: after aTimeInit seconds, then every 20, it sends aPrefab (a warrior, or a ship
    /// that lands warriors on pathesShipInstances' paths) along aPath; its alert icon blinks first.
    /// </summary>
    static SpawnWarriorsControled WarriorSpawner(string aName, Vector2 aPosition, GameObject aPrefab, GameObject aPath, float aTimeInit)
    {
        GameObject go = Make(aName, aPosition);
        SpawnWarriorsControled spawner = go.AddComponent<SpawnWarriorsControled>();
        spawner.objectToSpawn = aPrefab;
        spawner.cantWarriorsToSpawn = Label("CantWarriors", go).gameObject;
        spawner.pathes = new GameObject[] { aPath };
        spawner.positionSpawn = 2;
        spawner.timeInit = aTimeInit;
        spawner.timeSpawnUnit = 20f;
        spawner.cantInitWarriors = 1;
        spawner.delayIcon = 2f;
        spawner.alertIcon = Make("AlertIcon", go);
        return spawner;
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
        tabern.effect = "Los Looters roban su cerveza";
        tabern.hp = 200f;
        tabern.timeToSpawn = 10f;
        tabern.positionSpawn = Make("Door", go, 0f, -50f).transform;
        tabern.humanWarriorList = new List<GameObject>();
        tabern.goblinsList = new List<GameObject>();
        tabern.drunkWarriorsList = new List<GameObject>();
        tabern.lootersList = new List<GameObject>();
        // No warriors inside at the start: its five posts start free, and one who comes to drink
        // waits timeToSpawn inside (firstInstance is for a tavern that starts full).
        tabern.firstInstance = false;
        // Warriors who drink here come out drunk and stand guard by the road, one at each post.
        tabern.objectToSpawn = drunkWarriorPrefab;
        tabern.destinos = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            tabern.destinos[i] = Make("Post" + i, go, -80f + i * 40f, -130f);
        }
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
        stop.button.tag = "ButtonTabern";
        stop.button.AddComponent<Animator>();
        Box(stop.button, 60f, 60f, false);
        stop.button.AddComponent<ButtonShielder>().stopShielder = stop;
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
        Box(Make("Info", go), 120f, 120f, false).tag = "InfoEstructure";
        return tabern;
    }

    /// <summary>
    /// An arrow tower of level 1 watching the road. Its four children are the fire point, the two
    /// fall particles and the hp bar, in the order FirstEnemy reads them.
    /// </summary>
    static FirstEnemy Tower(string aName, Vector2 aPosition, GameObject aRoad)
    {
        GameObject go = EnemyBody(aName, aPosition, 220f, true, true);
        GameObject firePoint = TowerFirePoint(go);
        GameObject fall = Inactive(Make("FallParticle", go));
        GameObject fall2 = Inactive(Make("FallParticle2", go));
        Bar(go, 100f);

        FirstEnemy tower = go.AddComponent<FirstEnemy>();
        EnemyStats(tower, "Torre", 0, 200f, 10f, 0f, 2f);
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
        GameObject go = EnemyBody("Gate", gatePoint, 150f, true, true);
        Box(Make("StopGoblinMove", go, -60f, 0f), 20f, 120f, true);
        CastleGate gate = go.AddComponent<CastleGate>();
        EnemyStats(gate, "Puerta", 1, 100f + 50f * aNumber, 0f, 0f, 0f);
        gate.spritesDestroy = Blanks("GateDestroy", 8);
        return gate;
    }
}
