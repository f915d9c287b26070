using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the example host, as a player typing commands would: one engine is
/// shared, so the tests run one at a time, each from a fresh start with a fixed Random seed and
/// its own save folder.
/// </summary>
public static class Play
{
    public static string SaveFolder;

    /// <summary>Starts the game with a new save, or again on the same save when restart is true.</summary>
    public static void Start(bool restart = false)
    {
        if (!restart)
            SaveFolder = Path.Combine(Path.GetTempPath(), "hover-tests", Guid.NewGuid().ToString("N"));
        UnityEngine.Random.InitState(7);
        Host.Boot(SaveFolder);
    }

    /// <summary>Runs the commands and returns what the last one printed.</summary>
    public static string Do(params string[] commands)
    {
        string output = "";
        foreach (var command in commands)
            output = Host.Execute(command);
        return output;
    }

    public static string Screen()
    {
        return Host.Screen();
    }

    /// <summary>The text shown on the screen by the object of that name, or null.</summary>
    public static string Shown(string name)
    {
        var line = Screen().Split('\n').FirstOrDefault(l => l.StartsWith(name + ": "));
        return line?.Substring(name.Length + 2).TrimEnd();
    }

    public static bool IsOpen(string panel)
    {
        var open = Screen().Split('\n').First(l => l.StartsWith("open: "));
        return open.Substring(6).Split(", ").Any(p => p.Trim() == panel);
    }

    public static GameData Data => DataHandler.Instance.data;

    /// <summary>What the save file holds now.</summary>
    public static GameData Saved => SaveLoadManager.LoadData();

    public static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    public static bool Logged(string text)
    {
        return EngineHost.Log.Any(l => l.Contains(text));
    }
}
