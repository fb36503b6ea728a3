/*
 * Tests two start-up pieces against a fresh engine host: the hero and card cache that fills after
 * the backend connection signs in, and the saved progress of the tutorial controller. The
 * constructor resets the host and points its persistent data path at a new temporary folder, so
 * each test starts with no saved data. The tests then advance frames through EngineHost rather
 * than waiting on real time.
 */
using System;
using System.IO;
using System.Linq;
using com.zaltelio.standards;
using UnityEngine;
using Xunit;

public class OwnClassesJobsTests
{
    public OwnClassesJobsTests()
    {
        EngineHost.Reset();
        // Each test gets a new GUID-named folder, because xUnit builds a new class instance for
        // every fact, so LocalSaveData files never carry over between tests.
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "own-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(EngineHost.PersistentDataPath);
    }

    [Fact]
    public void SignInRefreshesTheCachedHeroAndCardPrefabsFromTheBackend()
    {
        // Prefabs are registered before the connection component exists, and the card count check
        // below is measured against GamePrefabs.CardCount.
        GamePrefabs.Register();

        // GameSparksConnection signs in as soon as the backend is available, then refreshes the cache.
        GameSparksConnection connection = new GameObject("GameSparks").AddComponent<GameSparksConnection>();
        Assert.True(EngineHost.RunUntil(() => connection.IsDataLoaded() && connection.IsMetadataLoaded, 10));
        // One extra second of frames runs after both load flags turn true, so the cache refresh
        // has finished before the cache is read.
        EngineHost.RunSeconds(1);

        Assert.Equal(Enumerable.Range(1, 12).Append(999), CachedResources.GetCachedHeroes().Keys.OrderBy(k => k));
        Assert.Equal(160, CachedResources.GetCachedHeroes()[1].HP);
        Assert.Equal(Faction.RED, CachedResources.GetCachedHeroes()[1].faction);
        Assert.Equal(1, CachedResources.GetCachedHeroes()[999].HP);
        Assert.Equal(GamePrefabs.CardCount, CachedResources.GetCachedCards().Count);
        Assert.Equal(1, CachedResources.GetCachedCards()[1].apCost);
        Assert.Equal("card1", CachedResources.GetCachedCards()[1].SpriteName);
    }

    [Fact]
    public void TutorialInitAndStepPersistTheTutorialState()
    {
        EngineHost.LoadScene("Loading");
        Singleton<TutorialManager>.Instance.controller.Init();
        Assert.True(LocalSaveData.TutorialData.IsTutorialActive);
        Assert.Equal(0, LocalSaveData.TutorialData.TutorialPart);

        TutorialManager manager = Singleton<TutorialManager>.Instance;
        // The controller is stepped twice, once before and once after the scene change, which is
        // why part 2 is expected after the manager is rebuilt.
        manager.controller.Step();
        EngineHost.LoadScene("MainScreen");
        Assert.Same(manager, Singleton<TutorialManager>.Instance);
        Singleton<TutorialManager>.Instance.controller.Step();

        // ConnectionWatcher's abort destroys the tutorial object; the progress stays saved.
        UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<TutorialManager>().gameObject);
        // Unity defers Destroy to the end of the frame, so one step is needed before the singleton
        // hands out a new manager.
        EngineHost.Step();
        Assert.NotSame(manager, Singleton<TutorialManager>.Instance);
        Assert.Equal(2, Singleton<TutorialManager>.Instance.controller.CurrentTutorialPart);
        Assert.Equal(2, LocalSaveData.TutorialData.TutorialPart);
        Assert.True(LocalSaveData.TutorialData.IsTutorialActive);
    }
}
