/*
 * Tests small engine-side helpers on the fake engine host: error logging to a file, the priority
 * list, and colour storage in player prefs. Each test instance resets the host and points its
 * persistent data path at a new temporary directory.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class EngineJobsTests
{
    /// <summary>
    /// A random file name makes the directory unique for each test instance, so log files from
    /// different tests never meet.
    /// </summary>
    private readonly string dir = Path.Combine(Path.GetTempPath(), "engine-jobs-" + Path.GetRandomFileName());

    public EngineJobsTests()
    {
        EngineHost.Reset();
        Directory.CreateDirectory(dir);
        EngineHost.PersistentDataPath = dir;
    }

    [Fact]
    public void ExceptionLoggingWritesLoggedErrorsToItsFile()
    {
        ExceptionLogging logging = new GameObject("Logging").AddComponent<ExceptionLogging>();
        logging.saveFile = Path.Combine(dir, "Log.txt");
        Debug.Log("just info");
        Debug.LogError("Something broke");
        EngineHost.Step();
        // After one Step the file starts with the log type Error and holds only the error message,
        // not the info line.
        string text = File.ReadAllText(logging.saveFile);
        Assert.StartsWith("Error", text);
        Assert.Contains("Something broke", text);
        Assert.DoesNotContain("just info", text);
    }

    [Fact]
    public void PriorityListKeepsAscendingPriorityWithTiesInInsertionOrder()
    {
        // Items come back by ascending priority, the two at priority 5 in the order added;
        // removing b moves c to index 1 with its priority kept.
        PriorityList<string> list = new PriorityList<string>();
        list.Add(5, "b");
        list.Add(1, "a");
        list.Add(9, "d");
        list.Add(5, "c");
        Assert.Equal(new[] { "a", "b", "c", "d" }, list.getItems());
        list.Remove("b");
        Assert.Equal(5, list.PriorityOf("c"));
        Assert.Equal(1, list.IndexOf("c"));
    }

    [Fact]
    public void PlayerPrefsExtensionStoresAColour()
    {
        Color saved = new Color(0.25f, 0.5f, 0.75f, 1f);
        PlayerPrefsExtension.SetColor("Hat", saved);
        Assert.Equal(saved, PlayerPrefsExtension.GetColor("Hat"));
        // A key never set returns the default passed in.
        Assert.Equal(Color.red, PlayerPrefsExtension.GetColor("Coat", Color.red));
    }
}
