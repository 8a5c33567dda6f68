/*
 * Keeps one persistent, game-wide instance that holds player progress: levels unlocked, candies
 * and times for twelve levels, and upgrade counts for eleven types. LoadFile reads a numbered save
 * slot as JSON from the persistent data path, or creates and saves a fresh slot when the file is
 * absent. It remembers the slot for later SaveFile calls. SaveFile recomputes the candy total
 * before writing and then records metrics through a MetricsXML component. Separately, the mouse
 * cursor texture is swapped while the left button is held.
 */
using UnityEngine;
using System.IO;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Static handle to the surviving instance. GoblinChamanTower reads chamanUpgrades through it.
    /// </summary>
    public static GameController gameController;

    public int lvlsUnlocked;
    public int candies;
    public int candiesLvl1;
    public int candiesLvl2;
    public int candiesLvl3;
    public int candiesLvl4;
    public int candiesLvl5;
    public int candiesLvl6;
    public int candiesLvl7;
    public int candiesLvl8;
    public int candiesLvl9;
    public int candiesLvl10;
    public int candiesLvl11;
    public int candiesLvl12;
    public int timeLvl1;
    public int timeLvl2;
    public int timeLvl3;
    public int timeLvl4;
    public int timeLvl5;
    public int timeLvl6;
    public int timeLvl7;
    public int timeLvl8;
    public int timeLvl9;
    public int timeLvl10;
    public int timeLvl11;
    public int timeLvl12;
    public int looterUpgrades;
    public int shielderUpgrades;
    public int vultureUpgrades;
    public int harasserUpgrades;
    public int riderUpgrades;
    public int cooperUpgrades;
    public int watchtowerUpgrades;
    public int chamanUpgrades;
    public int ancestralTreeUpgrades;
    public int royalWhipUpgrades;
    public int catapultUpgrades;

    /// <summary>
    /// The slot suffix appended to "playerData" in the file name. It is set by LoadFile, which must
    /// run first for SaveFile to write to the loaded slot.
    /// </summary>
    private string playerDataNumber;

    public Texture2D cursorTexture;
    public Texture2D cursorTextureClick;
    /// <summary>
    /// ForceSoftware renders the custom textures in software. Hotspot zero makes the texture's
    /// top-left corner the click point.
    /// </summary>
    private CursorMode cursorMode = CursorMode.ForceSoftware;
    private Vector2 hotSpot = Vector2.zero;

    void Awake()
    {
        // The first instance survives scene loads. Any later copy, such as one from reloading a
        // scene that contains it, destroys its own GameObject, so only one remains.
        if (gameController == null)
        {
            DontDestroyOnLoad(gameObject);
            gameController = this;
        }
        else if (gameController != this)
        {
            Destroy(gameObject);
        }
    }
    void Start()
    {
        // Keeps the device screen from dimming during play.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Cursor.SetCursor(cursorTexture, hotSpot, cursorMode);
    }

    // Update is called once per frame
    void Update()
    {
        // Chooses the cursor texture every frame from whether the left mouse button is held.
        if(Input.GetMouseButton(0))
        {
            Cursor.SetCursor(cursorTextureClick, hotSpot, cursorMode);
        }
        else
        {
            Cursor.SetCursor(cursorTexture, hotSpot, cursorMode);
        }
    }

    /// <summary>
    /// Zeroes every upgrade counter in memory only. Nothing reaches disk until SaveFile runs.
    /// </summary>
    public void ResetUpgrades()
    {
        looterUpgrades = 0;
        shielderUpgrades = 0;
        vultureUpgrades = 0;
        harasserUpgrades = 0;
        riderUpgrades = 0;
        cooperUpgrades = 0;
        watchtowerUpgrades = 0;
        ancestralTreeUpgrades = 0;
        royalWhipUpgrades = 0;
        catapultUpgrades = 0;
        chamanUpgrades = 0;
    }
    public int AvailableCandies()
    {
        // Candies left to spend: the total minus the cumulative cost of each upgrade count. For
        // example, 20 candies with looter at 3 (cost 6) and chaman at 2 (cost 3) leaves 11.
        return candies - costUpgrade(looterUpgrades) - costUpgrade(shielderUpgrades) - costUpgrade(vultureUpgrades) - costUpgrade(harasserUpgrades) - costUpgrade(riderUpgrades) - costUpgrade(cooperUpgrades) - costUpgrade(watchtowerUpgrades) - costUpgrade(ancestralTreeUpgrades) - costUpgrade(royalWhipUpgrades) - costUpgrade(catapultUpgrades) - costUpgrade(chamanUpgrades);
    }
    public int TotalCandies()
    {
        return candies;
    }
    /// <summary>
    /// Triangular sum where the k-th upgrade costs k candies. For example, 3 upgrades cost 1+2+3 =
    /// 6. Zero or negative counts cost 0.
    /// </summary>
    public int costUpgrade(int aCantUpgrade)
    {
        int cost=0;
        for(int i=0;i<aCantUpgrade;i++)
        {
            cost+=i+1;
        }
        return cost;
    }
    /// <summary>
    /// Only levels 1 through 6 are looked up here. Any other value returns 0.
    /// </summary>
    public int GetCandiesLvl(int aLevel)
    {
        if (aLevel == 1)
        {
            return candiesLvl1;
        }
        else if (aLevel == 2)
        {
            return candiesLvl2;
        }
        else if (aLevel == 3)
        {
            return candiesLvl3;
        }
        else if (aLevel == 4)
        {
            return candiesLvl4;
        }
        else if (aLevel == 5)
        {
            return candiesLvl5;
        }
        else if (aLevel == 6)
        {
            return candiesLvl6;
        }
        else
            return 0;
    }

    public void SaveFile() 
    {
        // File.Create overwrites any existing file with this name.
        FileStream playerData = File.Create(Application.persistentDataPath + "/playerData" + playerDataNumber + ".dat");              //El nombre del archivo

        // candies is rebuilt from the twelve per-level values, so a value assigned directly to
        // candies is replaced on save.
        candies = candiesLvl1 + candiesLvl2 + candiesLvl3 + candiesLvl4 + candiesLvl5 + candiesLvl6 + candiesLvl7 + candiesLvl8 + candiesLvl9 + candiesLvl10 + candiesLvl11 + candiesLvl12;
        PlayerData data = new PlayerData();
        data.lvlsUnlocked = lvlsUnlocked;
        data.candies = candies;
        data.candiesLvl1 = candiesLvl1;
        data.candiesLvl2 = candiesLvl2;
        data.candiesLvl3 = candiesLvl3;
        data.candiesLvl4 = candiesLvl4;
        data.candiesLvl5 = candiesLvl5;
        data.candiesLvl6 = candiesLvl6;
        data.candiesLvl7 = candiesLvl7;
        data.candiesLvl8 = candiesLvl8;
        data.candiesLvl9 = candiesLvl9;
        data.candiesLvl10 = candiesLvl10;
        data.candiesLvl11 = candiesLvl11;
        data.candiesLvl12 = candiesLvl12;
        data.timeLvl1 = timeLvl1;
        data.timeLvl2 = timeLvl2;
        data.timeLvl3 = timeLvl3;
        data.timeLvl4 = timeLvl4;
        data.timeLvl5 = timeLvl5;
        data.timeLvl6 = timeLvl6;
        data.timeLvl7 = timeLvl7;
        data.timeLvl8 = timeLvl8;
        data.timeLvl9 = timeLvl9;
        data.timeLvl10 = timeLvl10;
        data.timeLvl11 = timeLvl11;
        data.timeLvl12 = timeLvl12;
        data.looterUpgrades = looterUpgrades;
        data.shielderUpgrades = shielderUpgrades;
        data.vultureUpgrades = vultureUpgrades;
        data.harasserUpgrades = harasserUpgrades;
        data.riderUpgrades = riderUpgrades;
        data.cooperUpgrades = cooperUpgrades;
        data.watchtowerUpgrades = watchtowerUpgrades;
        data.chamanUpgrades = chamanUpgrades;
        data.ancestralTreeUpgrades = ancestralTreeUpgrades;
        data.royalWhipUpgrades = royalWhipUpgrades;
        data.catapultUpgrades = catapultUpgrades;
        // The JSON is the whole file content. Closing the writer flushes it and also closes the
        // underlying FileStream.
        StreamWriter writer = new StreamWriter(playerData);
        writer.Write(JsonUtility.ToJson(data));
        writer.Close();

        // Needs a MetricsXML component on this GameObject. It also runs for the save that LoadFile
        // makes when creating a new slot.
        GetComponent<MetricsXML>().AddMetricsXML();
    }
    public void LoadFile(string aPlayerDataNumber)
    {
        // An existing slot is taken as stored, including its candies total, without recalculation.
        if (File.Exists(Application.persistentDataPath + "/playerData" + aPlayerDataNumber + ".dat")) 
        {
            FileStream playerData = File.Open(Application.persistentDataPath + "/playerData" + aPlayerDataNumber + ".dat", FileMode.Open);
            StreamReader reader = new StreamReader(playerData);
            // JsonUtility leaves fields that are missing from the JSON at PlayerData's defaults of
            // 0.
            PlayerData data = JsonUtility.FromJson<PlayerData>(reader.ReadToEnd());
            reader.Close();

            lvlsUnlocked = data.lvlsUnlocked;
            candies = data.candies;
            candiesLvl1 = data.candiesLvl1;
            candiesLvl2 = data.candiesLvl2;
            candiesLvl3 = data.candiesLvl3;
            candiesLvl4 = data.candiesLvl4;
            candiesLvl5 = data.candiesLvl5;
            candiesLvl6 = data.candiesLvl6;
            candiesLvl7 = data.candiesLvl7;
            candiesLvl8 = data.candiesLvl8;
            candiesLvl9 = data.candiesLvl9;
            candiesLvl10 = data.candiesLvl10;
            candiesLvl11 = data.candiesLvl11;
            candiesLvl12 = data.candiesLvl12;
            timeLvl1 = data.timeLvl1;
            timeLvl2 = data.timeLvl2;
            timeLvl3 = data.timeLvl3;
            timeLvl4 = data.timeLvl4;
            timeLvl5 = data.timeLvl5;
            timeLvl6 = data.timeLvl6;
            timeLvl7 = data.timeLvl7;
            timeLvl8 = data.timeLvl8;
            timeLvl9 = data.timeLvl9;
            timeLvl10 = data.timeLvl10;
            timeLvl11 = data.timeLvl11;
            timeLvl12 = data.timeLvl12;
            looterUpgrades = data.looterUpgrades;
            shielderUpgrades = data.shielderUpgrades;
            vultureUpgrades = data.vultureUpgrades;
            harasserUpgrades = data.harasserUpgrades;
            riderUpgrades = data.riderUpgrades;
            cooperUpgrades = data.cooperUpgrades;
            watchtowerUpgrades = data.watchtowerUpgrades;
            chamanUpgrades = data.chamanUpgrades;
            ancestralTreeUpgrades = data.ancestralTreeUpgrades;
            royalWhipUpgrades = data.royalWhipUpgrades;
            catapultUpgrades = data.catapultUpgrades;
            playerDataNumber = aPlayerDataNumber;
        }
        else
        {
            // archivo para creacion
            lvlsUnlocked = 1;
            candies = 0;
            candiesLvl1 = 0;
            candiesLvl2 = 0;
            candiesLvl3 = 0;
            candiesLvl4 = 0;
            candiesLvl5 = 0;
            candiesLvl6 = 0;
            candiesLvl7 = 0;
            candiesLvl8 = 0;
            candiesLvl9 = 0;
            candiesLvl10 = 0;
            candiesLvl11 = 0;
            candiesLvl12 = 0;
            timeLvl1 = 0;
            timeLvl2 = 0;
            timeLvl3 = 0;
            timeLvl4 = 0;
            timeLvl5 = 0;
            timeLvl6 = 0;
            timeLvl7 = 0;
            timeLvl8 = 0;
            timeLvl9 = 0;
            timeLvl10 = 0;
            timeLvl11 = 0;
            timeLvl12 = 0;
            looterUpgrades = 0;
            shielderUpgrades = 0;
            vultureUpgrades = 0;
            harasserUpgrades = 0;
            riderUpgrades = 0;
            cooperUpgrades = 0;
            watchtowerUpgrades = 0;
            chamanUpgrades = 0;
            ancestralTreeUpgrades = 0;
            royalWhipUpgrades = 0;
            catapultUpgrades = 0;
            // The slot is set before SaveFile so the new file is written under this slot's name.
            // Creating it immediately means ExistFile reports the slot from now on.
            playerDataNumber = aPlayerDataNumber;

            SaveFile();
        }

    }
    /// <summary>
    /// Checks the same path that LoadFile and SaveFile use, without opening the file.
    /// </summary>
    public bool ExistFile(string aPlayerDataNumber)
    {
        if (File.Exists(Application.persistentDataPath + "/playerData" + aPlayerDataNumber + ".dat"))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// A missing file is ignored. Fields already loaded in memory are not reset.
    /// </summary>
    public void DeleteFile(string aPlayerDataNumber)
    {
        if (File.Exists(Application.persistentDataPath + "/playerData" + aPlayerDataNumber + ".dat"))
        {
            File.Delete(Application.persistentDataPath + "/playerData" + aPlayerDataNumber + ".dat");
        }
    }
}

/// <summary>
/// Serializable mirror of GameController's saved fields, used by JsonUtility. Field names become
/// JSON keys, so renaming one stops existing save files from filling it.
/// </summary>
[System.Serializable]
class PlayerData
{
    public int lvlsUnlocked;
    public int candies;
    public int candiesLvl1;
    public int candiesLvl2;
    public int candiesLvl3;
    public int candiesLvl4;
    public int candiesLvl5;
    public int candiesLvl6;
    public int candiesLvl7;
    public int candiesLvl8;
    public int candiesLvl9;
    public int candiesLvl10;
    public int candiesLvl11;
    public int candiesLvl12;
    public int timeLvl1;
    public int timeLvl2;
    public int timeLvl3;
    public int timeLvl4;
    public int timeLvl5;
    public int timeLvl6;
    public int timeLvl7;
    public int timeLvl8;
    public int timeLvl9;
    public int timeLvl10;
    public int timeLvl11;
    public int timeLvl12;
    public int looterUpgrades;
    public int shielderUpgrades;
    public int vultureUpgrades;
    public int harasserUpgrades;
    public int riderUpgrades;
    public int cooperUpgrades;
    public int watchtowerUpgrades;
    public int chamanUpgrades;
    public int ancestralTreeUpgrades;
    public int royalWhipUpgrades;
    public int catapultUpgrades;
}
