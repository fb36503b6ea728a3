// A player past the tutorial on the way to the Gameplay scene that example/ registers. Later battle
// tests build on it.
using System.IO;
using UnityEngine;

public static class GameplayScene
{
    /// <summary>
    /// A player past the tutorial on the main screen. The data folder is copied from one made once,
    /// so each call is a fresh device.
    /// </summary>
    public static void ToMainScreen()
    {
        string folder = GameStart.NewFolder();
        CopyFolder(Template(), folder);
        GameStart.ToMainScreen(folder);
    }

    /// <summary>
    /// The main screen's Gameplay button, then frames until the arena is online (M1).
    /// </summary>
    public static SimpleMatchMaker ToArena()
    {
        ToMainScreen();
        Kit.Click(GameObject.Find("BtnGameplay").GetComponent<UIButton>());
        EngineHost.RunUntil(() => PhotonNetwork.insideLobby && Kit.Find<SimpleMatchMaker>() != null && Kit.Find<SimpleMatchMaker>().fightButton.isEnabled, 10);
        return Kit.Find<SimpleMatchMaker>();
    }

    static string template;

    static string Template()
    {
        if (template == null)
        {
            string folder = GameStart.NewFolder();
            GameStart.ToMainScreen(folder);
            LocalSaveData.TutorialData.IsTutorialActive = false;
            template = folder;
        }
        return template;
    }

    static void CopyFolder(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from))
        {
            File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        }
    }
}
