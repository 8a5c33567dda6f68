using System;
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh stand-in engine for each test, with the save files in a temporary folder of its own,
/// and the scenes built as play/ builds them; the setup and waits the test files share.
/// </summary>
public static class TestEngine
{
    public const float frameTime = 0.05f;

    public static string Fresh()
    {
        Host.Reset();
        string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Application.persistentDataPath = folder;
        return folder;
    }

    /// <summary>
    /// Starts the game at its first scene, with slot 1 loaded, then (after aBeforeLoad, if given)
    /// loads aScene as the player's clicks would, and runs its first frames.
    /// </summary>
    public static void Scene(string aScene, Action aBeforeLoad = null)
    {
        Scenes.Install(Fresh());
        SceneManager.LoadScene(Scenes.First);
        Host.Frame(frameTime);
        GameController.gameController.LoadFile("1");
        if (aScene != Scenes.First)
        {
            if (aBeforeLoad != null)
            {
                aBeforeLoad();
            }
            SceneManager.LoadScene(aScene);
            Host.Frames(2, frameTime);
        }
    }

    /// <summary>
    /// A level scene with slot 1 loaded; the level's LevelState.
    /// </summary>
    public static LevelState Level(string aLevel, Action aBeforeLoad = null)
    {
        Scene(aLevel, aBeforeLoad);
        return GameObject.Find("LevelState").GetComponent<LevelState>();
    }

    /// <summary>
    /// A level whose opening dialogue (and the new-unit panel that follows it) the player has
    /// clicked through, so it runs unpaused.
    /// </summary>
    public static LevelState Playing(string aLevel, Action aBeforeLoad = null)
    {
        LevelState levelState = Level(aLevel, aBeforeLoad);
        for (int i = 0; i < 200 && levelState.gamePaused; i++)
        {
            foreach (DialogueBox box in UnityEngine.Object.FindObjectsOfType<DialogueBox>())
            {
                if (box.textDialogue.IsWaitForClick())
                {
                    box.OnPointerDown(null);
                }
            }
            Host.Frame(frameTime);
        }
        GameObject newUnit = GameObject.Find("ShowNewUnity(Clone)");
        if (newUnit != null)
        {
            Host.Click(newUnit.transform.position, frameTime);
        }
        Assert.False(levelState.gamePaused);
        return levelState;
    }

    /// <summary>
    /// Runs the frames of aSeconds.
    /// </summary>
    public static void Seconds(float aSeconds)
    {
        Host.Frames(Mathf.RoundToInt(aSeconds / frameTime), frameTime);
    }

    /// <summary>
    /// Runs frames until aDone holds or aSeconds pass; whether it held.
    /// </summary>
    public static bool Until(Func<bool> aDone, float aSeconds)
    {
        for (float t = 0f; t < aSeconds && !aDone(); t += frameTime)
        {
            Host.Frame(frameTime);
        }
        return aDone();
    }

    /// <summary>
    /// Frames until the scene aScene has loaded, then one more for its Starts.
    /// </summary>
    public static void UntilScene(string aScene)
    {
        for (int i = 0; i < 100 && SceneManager.GetActiveScene().name != aScene; i++)
        {
            Host.Frame(frameTime);
        }
        Host.Frame(frameTime);
    }

    /// <summary>
    /// The level's EventManager, which counts what the Metrics row reports.
    /// </summary>
    public static EventManager Events()
    {
        return GameObject.Find("EventManager").GetComponent<EventManager>();
    }

    /// <summary>
    /// Clicks the spawn point, then button aButton of the goblin menu it opens.
    /// </summary>
    public static void Summon(int aButton)
    {
        Host.Click(Scenes.spawnPoint, frameTime);
        Host.Click(Scenes.ButtonPoint(aButton), frameTime);
    }

    /// <summary>
    /// A looter summoned with the goblin menu's first button.
    /// </summary>
    public static Goblin SummonLooter()
    {
        Summon(0);
        return GameObject.Find("Looter(Clone)").GetComponent<Goblin>();
    }

    /// <summary>
    /// An instance of aPrefab at aPoint, as the scene would hold it.
    /// </summary>
    public static GameObject Place(GameObject aPrefab, Vector2 aPoint)
    {
        return UnityEngine.Object.Instantiate(aPrefab, aPoint, Quaternion.identity);
    }

    /// <summary>
    /// A goblin on the road at aX, walking its path toward the gate as SpawnObjects sets it off.
    /// </summary>
    public static Goblin OnRoad(GameObject aPrefab, float aX)
    {
        Goblin goblin = Place(aPrefab, new Vector2(aX, 0f)).GetComponent<Goblin>();
        goblin.SetPathObject(GameObject.Find("Path"));
        return goblin;
    }

    /// <summary>
    /// The whole number aField of slot 1's save file, as written on disk.
    /// </summary>
    public static int Saved(string aField)
    {
        string file = Path.Combine(Application.persistentDataPath, "playerData1.dat");
        using (JsonDocument save = JsonDocument.Parse(File.ReadAllText(file)))
        {
            return save.RootElement.GetProperty(aField).GetInt32();
        }
    }
}
