using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh stand-in engine for each test, with the save files in a temporary folder of its own,
/// and the scenes built as play/ builds them.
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
    /// Starts the game at its first scene, with slot 1 loaded, then loads aScene as the player's
    /// clicks would, and runs its first frames.
    /// </summary>
    public static void Scene(string aScene)
    {
        Scenes.Install(Fresh());
        SceneManager.LoadScene(Scenes.First);
        Host.Frame(frameTime);
        GameController.gameController.LoadFile("1");
        if (aScene != Scenes.First)
        {
            SceneManager.LoadScene(aScene);
            Host.Frames(2, frameTime);
        }
    }

    /// <summary>
    /// A level scene with slot 1 loaded; the level's LevelState.
    /// </summary>
    public static LevelState Level(string aLevel)
    {
        Scene(aLevel);
        return GameObject.Find("LevelState").GetComponent<LevelState>();
    }
}
