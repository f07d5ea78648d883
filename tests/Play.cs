using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the host example as a player would: a new run of the game on a save folder, then typed lines.
/// </summary>
static class Play
{
    public static StringWriter Output;
    public static string Folder;

    /// <summary>A new process: nothing loaded, the game's statics as the runtime starts them.</summary>
    public static void NewRun(string folder = null)
    {
        Engine.Reset();
        PlayerData.instance = null;
        GameManager.instance = null;
        PlayerData.GoldChanged = null;
        PlayerData.TutorialComplitedEvent = null;
        PlayerData.GameRegime = GameRegime.Default;
        PlayerData.playerLevel = PlayerData.missionLevel = PlayerData.highestLevel = PlayerData.steeringType = 0;
        PlayerData.tutorialCompleted = PlayerData.tutorialCompletedLogging = PlayerData.tutorialCompletedTow = 0;
        PlayerData.menuSteeringChoose = PlayerData.currentCar = 0;
        Folder = folder ?? Directory.CreateTempSubdirectory("game-save").FullName;
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Folder);
        Output = new StringWriter();
        Host.Out = Output;
        Console.SetOut(Output);
        Host.Start();
    }

    /// <summary>Starts the mission of that level from the menu, its tutorials done unless asked.</summary>
    public static void Missions(int level, int highest = 1, bool tutorialsDone = true)
    {
        NewRun();
        PlayerData.missionLevel = level;
        PlayerData.highestLevel = highest;
        int done = tutorialsDone ? 1 : 0;
        PlayerData.tutorialCompleted = PlayerData.tutorialCompletedLogging = PlayerData.tutorialCompletedTow = done;
        Do("click Missions", "click Start");
    }

    public static void FreeRide()
    {
        NewRun();
        Do("click FreeRide", "click Start");
    }

    /// <summary>Tow on, both tips on the car, attach.</summary>
    public static void Couple(string car) =>
        Do("click TowOnOff", $"enter TowTipLeft {car}", $"enter TowTipRight {car}", "click Attach", "wait 0.1");

    public static void Do(params string[] lines)
    {
        foreach (var line in lines) Host.Do(line);
    }

    public static GameObject Find(string name) => Host.Find(name);
    public static T Get<T>(string name) => Find(name).GetComponent<T>();
    public static string Text(string name) => Get<Text>(name).text;
    public static bool Active(string name) => Find(name).activeInHierarchy;
    public static int Count(string text) => Output.ToString().Split('\n').Count(line => line.Contains(text));
    public static int Sounds(string clip) => Engine.soundsStarted.Count(name => name == clip);
    public static Transform Player => GameManager.instance.playerTransform;
    public static RCCCarControllerV2 Rcc => Player.GetComponent<RCCCarControllerV2>();
}
