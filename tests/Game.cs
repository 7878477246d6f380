// Starts the game as the player does (Title, then Main built by player/Scenes.cs) with its save
// and database in a folder of its own, and drives it as a player would.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game : IDisposable
{
    protected readonly string dir = Directory.CreateTempSubdirectory("golem-test").FullName;

    protected Game()
    {
        Environment.SetEnvironmentVariable("GAME_PREFS_PATH", Path.Combine(dir, "game.prefs"));
        Environment.SetEnvironmentVariable("GAME_DB_PATH", Path.Combine(dir, "game-db.json"));
        EngineHost.Quiet = true;
    }

    /// <summary>A new start of the app: Title, then Main once the loading screen has passed.</summary>
    protected void Start()
    {
        // A new process: the store plugin's controller kept in UnityIAPManager's statics is gone.
        foreach (string name in new[] { "m_StoreController", "m_StoreExtensionProvider" })
            typeof(UnityIAPManager).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        // The same rolls every run (crits, the bonus creature, drops), so a test never meets a rare one by luck.
        UnityEngine.Random.InitState(1);
        Scenes.Start();
        EngineHost.Run(5);
    }

    // The Firebase user id of the default Play Games player, and the record of a joined player.
    protected const string Uid = "uid-9b3badea1e8eed6bc338ce15";
    protected const string Joined = "\"users\": {\"" + Uid + "\": {\"p1_name\": \"Tester\"}}";

    /// <summary>A new start with these database members and a language chosen, so the
    /// first-language popup does not open (nor the join window, with Joined).</summary>
    protected void StartWith(string database)
    {
        WriteDatabase("{" + database + "}");
        Start();
        Data.language = "Korean";
    }

    protected void StartPlaying()
    {
        StartWith(Joined);
    }

    protected static CharData Data { get { return PlayerData.instance.cData; } }

    protected static GameObject Popup(int num)
    {
        return PopupManager.instance.popupWindow[num];
    }

    protected static string TextAt(GameObject go, params int[] path)
    {
        Transform t = go.transform;
        foreach (int i in path) t = t.GetChild(i);
        return t.GetComponent<Text>().text;
    }

    protected static void Near(double expected, double actual)
    {
        Assert.True(Math.Abs(expected - actual) <= 1e-9 * Math.Abs(expected), expected + " != " + actual);
    }

    /// <summary>The summed price of levels from..to-1 of a figure with this base cost (x1.075 a level).</summary>
    protected static double Levels(double baseCost, int from, int to)
    {
        double sum = 0;
        for (int i = from; i < to; i++) sum += baseCost * Math.Pow(1.075, i);
        return sum;
    }

    protected static void Wait(float seconds)
    {
        EngineHost.Run(seconds);
    }

    protected static void Tap(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineHost.Touch();
            EngineHost.Frame();
        }
    }

    protected static void Back()
    {
        EngineHost.Key(KeyCode.Escape);
        EngineHost.Frame();
    }

    protected void WriteDatabase(string json)
    {
        File.WriteAllText(Path.Combine(dir, "game-db.json"), json);
    }

    protected string ReadDatabase()
    {
        return File.ReadAllText(Path.Combine(dir, "game-db.json"));
    }

    public virtual void Dispose()
    {
        Assert.Empty(EngineHost.Errors);
        Directory.Delete(dir, true);
    }
}
