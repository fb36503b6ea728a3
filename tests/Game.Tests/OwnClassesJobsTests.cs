using System;
using System.IO;
using com.zaltelio.standards;
using UnityEngine;
using Xunit;

public class OwnClassesJobsTests
{
    public OwnClassesJobsTests()
    {
        EngineHost.Reset();
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "own-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(EngineHost.PersistentDataPath);
    }

    [Fact]
    public void TutorialInitAndStepPersistTheTutorialState()
    {
        EngineHost.LoadScene("Loading");
        Singleton<TutorialManager>.Instance.controller.Init();
        Assert.True(LocalSaveData.TutorialData.IsTutorialActive);
        Assert.Equal(0, LocalSaveData.TutorialData.TutorialPart);

        TutorialManager manager = Singleton<TutorialManager>.Instance;
        manager.controller.Step();
        EngineHost.LoadScene("MainScreen");
        Assert.Same(manager, Singleton<TutorialManager>.Instance);
        Singleton<TutorialManager>.Instance.controller.Step();

        // ConnectionWatcher's abort destroys the tutorial object; the progress stays saved.
        UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<TutorialManager>().gameObject);
        EngineHost.Step();
        Assert.NotSame(manager, Singleton<TutorialManager>.Instance);
        Assert.Equal(2, Singleton<TutorialManager>.Instance.controller.CurrentTutorialPart);
        Assert.Equal(2, LocalSaveData.TutorialData.TutorialPart);
        Assert.True(LocalSaveData.TutorialData.IsTutorialActive);
    }
}
