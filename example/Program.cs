// The host program: plays Unity's part (scenes, frames) and prints the game's log.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        string data = Path.Combine(Directory.GetCurrentDirectory(), "example-data");
        // Game data goes to example-data under the working directory. The folder is created first
        // and is set as PersistentDataPath only after EngineHost.Reset.
        Directory.CreateDirectory(data);
        EngineHost.Reset();
        EngineHost.PersistentDataPath = data;
        EngineHost.Echo = true;
        Scenes.Register();
        EngineHost.LoadScene("Loading");
        // The exit code is 0 when the intro label shows the localized TapStart text in time and 1
        // otherwise. The scene and its texts are printed either way.
        bool shown = EngineHost.RunUntil(() => TapStartShown(), 120);
        Console.WriteLine();
        Console.WriteLine("Scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " after " + Time.time.ToString("0.0") + " s of game time.");
        foreach (UIRoot root in UnityEngine.Object.FindObjectsOfType<UIRoot>())
        {
            foreach (string text in Kit.Texts(root))
            {
                Console.WriteLine("  " + text);
            }
        }
        Environment.Exit(shown ? 0 : 1);
    }

    /// <summary>
    /// Compares with Localization.Get at call time, so the label must hold the string of the
    /// current language.
    /// </summary>
    static bool TapStartShown() =>
        UnityEngine.Object.FindObjectsOfType<UILabel>().Any(l => l.name == "introTextLabel" && l.text == Localization.Get("TapStart"));
}
