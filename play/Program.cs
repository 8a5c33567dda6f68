/*
 * Plays one scripted session by calling the same handlers the player's clicks reach and stepping
 * the engine with Host between calls. Scenes.Install sets up the save folder and scene building;
 * then each stage waits in RunUntilScene for its scene and prints the objects it finds there.
 * PlayLevel loops over dialogues, new-unit panels and summons until an end screen shows. Every
 * handler call goes through Ui, whose count is added to Host.errors at the end. PrintFiles then
 * reads back the save file and Metrics.xml the game wrote into the folder, and exit code 1 means
 * the level was not won.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: builds the scenes through Scenes and plays one session of the player's clicks, printing
/// what the screens hold. Everything printed is read from the game's own objects and files.
/// </summary>
public static class Program
{
    /// <summary>
    /// Seconds of game time per stepped frame: 20 frames per second, so RunUntilScene's 400-frame
    /// cap is 20 seconds.
    /// </summary>
    const float frameTime = 0.05f;
    /// <summary>
    /// Exceptions caught by Ui; Host keeps its own list of errors thrown during frames.
    /// </summary>
    static int uiErrors;

    public static int Main(string[] aArgs)
    {
        // With no argument each run gets a new temporary folder, so the slots start without a
        // save; CreateDirectory makes a given path exist.
        string folder = aArgs.Length > 0 ? aArgs[0] : Directory.CreateTempSubdirectory("goblins-").FullName;
        Directory.CreateDirectory(folder);
        Console.WriteLine("Save folder: " + folder);
        // Must come before LoadScene: Install hooks the sceneLoaded handler that builds every
        // scene's objects.
        Scenes.Install(folder);

        // The slot screen.
        SceneManager.LoadScene(Scenes.First);
        // Two frames pass before the slot texts are read, so the loaded scene's components have
        // run.
        Host.Frames(2, frameTime);
        Console.WriteLine("== Slots");
        // Slots 1 to 3 match the Slot1..Slot3 objects BuildSlots makes.
        for (int i = 1; i <= 3; i++)
        {
            ShowDataStart slot = GameObject.Find("Slot" + i).GetComponent<ShowDataStart>();
            Console.WriteLine("  " + slot.numberSaveTxt.text + " | " + slot.candiesTxt.text + " | " + slot.lvlsUnlockedTxt.text);
        }

        // Slot 1's button, then the main menu's way to the campaign.
        Ui(() => GameObject.Find("MainMenu").GetComponent<MainMenu>().StartMainMenu("1"));
        RunUntilScene("MainMenu");
        Console.WriteLine("== Main menu: music " + GameObject.Find("MusicSlider").GetComponent<Slider>().value + ", effects " + GameObject.Find("FxSlider").GetComponent<Slider>().value);
        Ui(() => GameObject.Find("MainMenu").GetComponent<MainMenu>().ChangeSceneTo("Campaign"));
        RunUntilScene("Campaign");
        PrintCampaign();

        Ui(() => GameObject.Find("LevelSelector").GetComponent<LevelSelector>().SelectLevel("Level01"));
        RunUntilScene("Level01");
        if (!PlayLevel())
        {
            // Returning here skips the upgrades, the file dump and the error total.
            return 1;
        }

        // The victory screen's campaign button, then the upgrades panel.
        Ui(() => GameObject.Find("ButtonsController").GetComponent<ButtonsController>().MenuCampaign());
        RunUntilScene("Campaign");
        PrintCampaign();
        // Looked up only after the campaign scene has loaded again, since each load builds new
        // objects.
        UpgradesController upgrades = GameObject.Find("UpgradesPanel").GetComponent<UpgradesController>();
        Console.WriteLine("== Upgrades: " + upgrades.availableCandiesText.text + ", " + upgrades.totalCandiesText.text);
        Ui(upgrades.SelectLooter);
        Console.WriteLine("  " + upgrades.nameText.text);
        // Four tiers, the length of descriptionTexts and effectTexts in BuildCampaign.
        for (int i = 0; i < 4; i++)
        {
            Console.WriteLine("    " + (i + 1) + ". " + upgrades.descriptionTexts[i].text + ": " + upgrades.effectTexts[i].text);
        }
        Ui(upgrades.Upgrade1);
        // One frame passes before the candy texts are read again after the tier's button.
        Host.Frame(frameTime);
        Console.WriteLine("  after the first tier's button: " + upgrades.availableCandiesText.text + ", " + upgrades.totalCandiesText.text);
        Ui(() => upgrades.SelectLevel("MainMenu"));
        RunUntilScene("MainMenu");

        PrintFiles(folder);
        // Both error sources together: frame errors from Host and handler errors from Ui.
        Console.WriteLine("Errors the scripts threw: " + (Host.errors.Count + uiErrors));
        return 0;
    }

    /// <summary>
    /// A UI click calls its handler; as the engine's event system does, an exception it throws is
    /// logged and the session goes on.
    /// </summary>
    static void Ui(Action aHandler)
    {
        // Only exceptions thrown while the handler runs are caught; anything it starts that fails
        // in a later frame lands in Host.errors.
        try
        {
            aHandler();
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e);
            uiErrors++;
        }
    }

    /// <summary>
    /// Runs frames until the scene has loaded, then one more so its Starts run.
    /// </summary>
    static void RunUntilScene(string aScene)
    {
        // Stops when the named scene is active or after 400 frames; on timeout it returns anyway
        // and the caller's lookups run in whatever scene is active.
        for (int i = 0; i < 400 && SceneManager.GetActiveScene().name != aScene; i++)
        {
            Host.Frame(frameTime);
        }
        Host.Frame(frameTime);
    }

    static void PrintCampaign()
    {
        LevelSelector selector = GameObject.Find("LevelSelector").GetComponent<LevelSelector>();
        Console.WriteLine("== Campaign");
        for (int i = 0; i < selector.levels.Length; i++)
        {
            // Entries inactive in the hierarchy are skipped, so only shown levels print.
            if (selector.levels[i].activeInHierarchy)
            {
                ShowCandiesLvl candies = selector.levels[i].GetComponent<ShowCandiesLvl>();
                // shown is the position of the last active candy sprite, not a count: active flags
                // [true, false, true] give 3.
                int shown = 0;
                for (int j = 0; j < candies.candiesSprites.Length; j++)
                {
                    if (candies.candiesSprites[j].activeInHierarchy)
                    {
                        shown = j + 1;
                    }
                }
                Console.WriteLine("  " + selector.levels[i].name + ": " + shown + " candies");
            }
        }
        // Upgrades is read on every call, so PrintCampaign needs a LevelSelector in the active
        // scene.
        Console.WriteLine("  Upgrades entry " + (selector.Upgrades.activeInHierarchy ? "shown" : "hidden"));
    }

    /// <summary>
    /// Clicks through the dialogues and the new-unit panels and summons a goblin whenever the spawn
    /// point is ready and the beer pays for one, until the victory screen shows.
    /// </summary>
    static bool PlayLevel()
    {
        LevelState levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        DialogueManager dialogueManager = GameObject.Find("DialogueManager").GetComponent<DialogueManager>();
        SpawnObjects spawn = GameObject.Find("SpawnCenter").GetComponent<SpawnObjects>();
        Text beer = GameObject.Find("BeerText").GetComponent<Text>();
        Text life = GameObject.Find("LifeText").GetComponent<Text>();
        Text gate = GameObject.Find("TextHP").GetComponent<Text>();
        GameObject[] boxes = { dialogueManager.dBoxLeft, dialogueManager.dBoxRight };
        string lastLine = null;
        float nextReport = 0f;
        EventManager events = GameObject.Find("EventManager").GetComponent<EventManager>();
        Console.WriteLine("== " + SceneManager.GetActiveScene().name);
        // Capped at 1200 seconds of game time, 24000 frames at 0.05 s; the loop normally ends by
        // the break below.
        while (Time.time < 1200f)
        {
            if (levelState.victoryObject.activeInHierarchy || levelState.LooseObject.activeInHierarchy)
            {
                break;
            }
            foreach (GameObject box in boxes)
            {
                TypeWriterEffect writer = box.GetComponent<DialogueBox>().textDialogue;
                // A box is clicked only once its text is waiting for a click; lastLine keeps a
                // line from printing twice while clicks repeat.
                if (box.activeInHierarchy && writer.IsWaitForClick())
                {
                    string line = writer.GetComponent<Text>().text;
                    if (line != lastLine)
                    {
                        // Substring(11) drops the "DialogueBox" prefix of the names Scenes gives,
                        // so "DialogueBoxLeft" prints as "Left".
                        Console.WriteLine("  [" + box.name.Substring(11) + "] " + line);
                        lastLine = line;
                    }
                    Ui(() => box.GetComponent<DialogueBox>().OnPointerDown(new PointerEventData(EventSystem.current)));
                }
            }
            // An instantiated showNewUnityPrefab carries the "(Clone)" suffix; while it shows,
            // nothing else is done that pass.
            GameObject newUnity = GameObject.Find("ShowNewUnity(Clone)");
            if (newUnity != null)
            {
                Console.WriteLine("  (new unit panel, clicked away)");
                Host.Click(newUnity.transform.position, frameTime);
                // continue skips the loop's own Host.Frame; Host.Click is given frameTime itself.
                continue;
            }
            // The player reads a line before summoning.
            bool typing = false;
            foreach (GameObject box in boxes)
            {
                typing = typing || (box.activeInHierarchy && box.GetComponent<DialogueBox>().textDialogue.IsTexting());
            }
            GameObject menu = GameObject.Find("SquareHUD(Clone)");
            // A summon is tried only when no line is typing, the level is not paused, and either
            // the goblin menu is open or the spawn timer is at zero.
            if (!typing && !levelState.gamePaused && (menu != null || spawn.GetTimer() == 0f))
            {
                // Each unlocked goblin in turn, as soon as the beer pays for it.
                int pick = (events.LootersInvocados + events.ShieldersInvocados) % LevelState.cantButtonsSquareHUD;
                // The pick cycles the unlocked buttons by looters plus shielders summoned: with 3
                // buttons and 4 + 1 summoned, 5 % 3 = 2, button 2 at 4 beer.
                if (Scenes.goblinCosts[pick] > LevelState.levelBeer)
                {
                    // -1 marks a goblin the beer cannot pay for yet.
                    pick = -1;
                }
                if (pick >= 0 || menu != null)
                {
                    // The spawn point opens the goblin menu; a button picks, a click off it closes it.
                    if (menu == null)
                    {
                        // A closed menu is opened first by clicking the spawn point.
                        Host.Click(Scenes.spawnPoint, frameTime);
                    }
                    // Either the chosen button, or, with the menu open and nothing affordable, a
                    // point 300 below the spawn point that closes the menu.
                    Host.Click(pick >= 0 ? Scenes.ButtonPoint(pick) : Scenes.spawnPoint + new Vector2(0f, -300f), frameTime);
                    continue;
                }
            }
            // A status line every 10 game seconds once the beer text is filled; nextReport steps
            // by 10 from 0.
            if (Time.time >= nextReport && beer.text != "")
            {
                Console.WriteLine("  time " + levelState.levelTimerTxt.text + " | beer " + beer.text + " | life " + life.text + " | gate " + gate.text + " | looters " + events.LootersInvocados + ", shielders " + events.ShieldersInvocados + " summoned");
                nextReport += 10f;
            }
            Host.Frame(frameTime);
        }
        // Two more frames after an end screen shows, before the candies are counted.
        Host.Frames(2, frameTime);
        // The loop also ends on the time cap, in which case neither end screen may be active.
        if (!levelState.victoryObject.activeInHierarchy)
        {
            Console.WriteLine("  The level was not won (lost: " + levelState.LooseObject.activeInHierarchy + ").");
            return false;
        }
        int candies = 0;
        foreach (GameObject candy in new GameObject[] { levelState.candy1Object, levelState.candy2Object, levelState.candy3Object })
        {
            candies += candy.activeInHierarchy ? 1 : 0;
        }
        // The slot screen's GameController, read here for the values a win stored in the slot.
        GameController game = GameController.gameController;
        Console.WriteLine("  VICTORY: gate " + gate.text + ", time " + levelState.levelTimerTxt.text + ", " + candies + " candies shown; goblins fallen " + (events.LootersDie + events.ShieldersDie));
        Console.WriteLine("  slot: candiesLvl1 " + game.candiesLvl1 + ", timeLvl1 " + game.timeLvl1 + " s, lvlsUnlocked " + game.lvlsUnlocked);
        return true;
    }

    static void PrintFiles(string aFolder)
    {
        Console.WriteLine("== Save file playerData1.dat");
        // The save file is JSON despite its extension; GetProperty throws KeyNotFoundException for
        // a missing key.
        using (JsonDocument save = JsonDocument.Parse(File.ReadAllText(Path.Combine(aFolder, "playerData1.dat"))))
        {
            foreach (string key in new string[] { "lvlsUnlocked", "candies", "candiesLvl1", "timeLvl1", "looterUpgrades" })
            {
                Console.WriteLine("  " + key + " " + save.RootElement.GetProperty(key));
            }
        }
        Console.WriteLine("== Last Metrics.xml row");
        XElement last = null;
        // Walks all Row elements and keeps the last, the newest appended row.
        foreach (XElement row in XDocument.Load(Path.Combine(aFolder, "Metrics.xml")).Root.Elements("Row"))
        {
            last = row;
        }
        foreach (XElement field in last.Elements())
        {
            // Prints each field as name=value on one line.
            Console.Write(" " + field.Name + "=" + field.Value);
        }
        Console.WriteLine();
    }
}
