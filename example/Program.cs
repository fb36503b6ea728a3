// The host program: plays Unity's part (scenes, frames) and prints the game's log.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        string data = Path.Combine(Directory.GetCurrentDirectory(), "example-data");
        Directory.CreateDirectory(data);
        EngineHost.Reset();
        EngineHost.PersistentDataPath = data;
        EngineHost.RegisterScene("Loading", () =>
        {
            // Later issues build the Loading scene's objects here.
        });
        EngineHost.LoadScene("Loading");
        for (int frame = 0; frame < 300 && !EngineHost.QuitRequested; frame++)
        {
            EngineHost.Step();
        }
        foreach (string line in EngineHost.Log)
        {
            Console.WriteLine(line);
        }
        Console.WriteLine("Ran " + Time.frameCount + " frames, " + Time.time.ToString("0.0") + " s of game time, scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ".");
    }
}
