using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh stand-in engine for each test, with the save files in a temporary folder of its own.
/// </summary>
public static class TestEngine
{
    public static string Fresh()
    {
        Host.Reset();
        string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Application.persistentDataPath = folder;
        return folder;
    }
}
