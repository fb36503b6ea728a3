using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the game as a device does: a new process on the device's data folder, the Loading scene,
/// then the main screen.
/// </summary>
public static class GameStart
{
    public static string NewFolder() => Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// What a new process of the game starts with: the engine, the saved data of the folder, and the
    /// static state the game keeps between scenes.
    /// </summary>
    public static void Launch(string folder)
    {
        EngineHost.Reset();
        EngineHost.PersistentDataPath = folder;
        LocalSaveData.LocalData = new LocalData();
        LocalSaveData.TutorialData = new TutorialData();
        // The signed-in user's ID is taken once per process.
        LocalGameData.GeneralData = new Game.Backend.DataModels.GeneralData();
        SceneLoader.levelLoaderScene = null;
        MainScreenViewController.canShowIntro = true;
        Scenes.Register();
    }

    /// <summary>
    /// Launches on the folder and runs the Loading scene until the main screen reads TapStart.
    /// </summary>
    public static void ToMainScreen(string folder)
    {
        Launch(folder);
        EngineHost.LoadScene("Loading");
        Assert.True(EngineHost.RunUntil(() => Intro() != null && Intro().text == Localization.Get("TapStart"), 30));
    }

    public static UILabel Intro() => UnityEngine.Object.FindObjectsOfType<UILabel>().FirstOrDefault(l => l.name == "introTextLabel");
}
