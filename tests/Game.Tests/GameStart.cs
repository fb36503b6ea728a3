using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the game as a device does: a new process on the device's data folder, the Loading scene,
/// then the main screen.
/// </summary>
public static class GameStart
{
    public static string NewFolder() => Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));

    static string template;

    /// <summary>
    /// A new device folder of a player past the tutorial, copied from one made once: a first launch
    /// that plays the tutorial battle from the main screen's Gameplay button to its end (the idle
    /// player wins it, which pays 40 gold: 540 gold and 20 diamonds).
    /// </summary>
    public static string PastTutorial()
    {
        if (template == null)
        {
            string first = NewFolder();
            ToMainScreen(first);
            Kit.Click(GameObject.Find("BtnGameplay").GetComponent<UIButton>());
            Assert.True(EngineHost.RunUntil(() => !LocalSaveData.TutorialData.IsTutorialActive, 300));
            EngineHost.RunSeconds(3);
            template = first;
        }
        string folder = NewFolder();
        Directory.CreateDirectory(folder);
        foreach (string file in Directory.GetFiles(template))
        {
            File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
        }
        return folder;
    }

    /// <summary>
    /// What a new process of the game starts with: the engine, the saved data of the folder, and the
    /// static state the game keeps between scenes.
    /// </summary>
    public static void Launch(string folder)
    {
        EngineHost.Reset();
        EngineHost.PersistentDataPath = folder;
        foreach (FieldInfo f in typeof(LocalGameData).GetFields().Concat(typeof(LocalSaveData).GetFields()))
        {
            f.SetValue(null, Activator.CreateInstance(f.FieldType));
        }
        SceneLoader.levelLoaderScene = null;
        MainScreenViewController.canShowIntro = true;
        Scenes.Register();
    }

    /// <summary>
    /// Launches on the folder, runs the Loading scene until the main screen reads TapStart, then taps
    /// to start as the player does (choosing a nickname the first time), which fetches the balance.
    /// </summary>
    public static void ToMainScreen(string folder)
    {
        ToTapStart(folder);
        MainScreenViewController view = Kit.Find<MainScreenViewController>();
        Kit.Click(view.transform.Find("TapToStart"));
        if (Kit.Get<GameObject>(view, "loginPanel").activeSelf)
        {
            Kit.Click(Kit.Get<GameObject>(view, "loginBox").transform.Find("BtnGuest"));
            Kit.Get<UIInput>(view, "nameInput").value = "Player";
            Kit.Click(Kit.Get<GameObject>(view, "chooseNameBox").transform.Find("BtnLogin"));
        }
        Assert.True(EngineHost.RunUntil(() => !Kit.Get<GameObject>(view, "titleContainer").activeSelf, 5));
    }

    /// <summary>
    /// Launches on the folder and runs the Loading scene until the main screen reads TapStart.
    /// </summary>
    public static void ToTapStart(string folder)
    {
        Launch(folder);
        EngineHost.LoadScene("Loading");
        Assert.True(EngineHost.RunUntil(() => Intro() != null && Intro().text == Localization.Get("TapStart"), 30));
    }

    public static UILabel Intro() => UnityEngine.Object.FindObjectsOfType<UILabel>().FirstOrDefault(l => l.name == "introTextLabel");
}
