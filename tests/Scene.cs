// Test helper: starts the game scene the way the host does, on a fresh prefs file, and runs frames in game time.
using System;
using System.Collections;
using System.Reflection;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Scene
{
    /// <summary>Builds the scene on a new prefs file (optionally holding _prefs, the prefs file's JSON) and runs its first frame.</summary>
    public static void Start(string _prefs = null, string _scene = "Game")
    {
        string file = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
        if (_prefs != null)
        {
            File.WriteAllText(file, _prefs);
        }
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", file);
        PlayerPrefs.Reload();
        Build(_scene);
    }

    /// <summary>Starts again on the same prefs file, as a second launch of the program would.</summary>
    public static void Restart(string _scene = "Game")
    {
        FrameLoop.Broadcast("OnApplicationQuit");
        PlayerPrefs.Save();
        PlayerPrefs.Reload();
        Build(_scene);
    }

    /// <summary>
    /// A game process loads its scene once, a test process again and again: what the game keeps in statics
    /// is emptied as a new process would start it — DataManager's tables (its Awake adds to them), SaveData's
    /// unlocked lists (its loads add to them) and the publisher SDK's redeem events (CDKeyManager never leaves them), the store connection IAPManager
    /// keeps, and the touch events the scene's listeners joined.
    /// </summary>
    static void Build(string _scene)
    {
        foreach (FieldInfo field in typeof(DataManager).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
        {
            (field.GetValue(null) as IDictionary)?.Clear();
        }
        SaveData.unlockedCharacters.Clear();
        SaveData.unlockedTorches.Clear();
        foreach (string name in new[] { "RedeemSuccess", "RedeemFailed" })
        {
            typeof(APSDKPub.APPub).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        foreach (string name in new[] { "storeController", "storeExtensions" })
        {
            typeof(IAPManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        InputHandler.onTouchDown = InputHandler.onTouchUp = InputHandler.onTouchPersist = InputHandler.onDoubleTap = null;
        InputHandler.onTouchMove = null;
        InputHandler.onTouchMoveDelta = null;
        Time.timeScale = 1;
        SceneBuilder.Build(_scene);
        FrameLoop.RunFrame(0.02f);
    }

    /// <summary>One line of the host's typed input (`wait` is wall-clock there: use Frames instead).</summary>
    public static void Run(string _line)
    {
        Program.Run(_line);
    }

    /// <summary>Runs frames for that many seconds of game time (frames still run while time is stopped).</summary>
    public static void Frames(float _seconds, float _dt = 0.05f)
    {
        for (float t = 0; t < _seconds; t += _dt)
        {
            FrameLoop.RunFrame(_dt);
        }
    }

    /// <summary>What the game prints while _action runs.</summary>
    public static string Log(Action _action)
    {
        TextWriter saved = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            _action();
        }
        finally
        {
            Console.SetOut(saved);
        }
        return log.ToString();
    }

    public static string Screen()
    {
        return SceneBuilder.Screen();
    }

    /// <summary>A tutorial-done player, as the prefs file holds it.</summary>
    public const string TutorialDone = "{\"ints\":{\"ftueComplete\":1}}";
}
