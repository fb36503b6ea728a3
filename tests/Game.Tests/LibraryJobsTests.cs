/*
 * Tests that saved settings and the hero team come back after a fresh LocalData is made, and that
 * the game-services wrapper signs in and posts a leaderboard score. Each test gets a reset
 * EngineHost and its own temporary persistent data path, so saves from one test never reach
 * another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.zaltelio.standards;
using UnityEngine;
using Xunit;

public class LibraryJobsTests
{
    public LibraryJobsTests()
    {
        EngineHost.Reset();
        // xUnit builds the class anew for every Fact, so the new GUID gives every test an empty
        // save folder.
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "libraryjobs-" + Guid.NewGuid().ToString("N"));
    }

    [Fact]
    public void SavedSettingsAndHeroesSurviveARestart()
    {
        // LocalSaveData binds its file path on first use, so each start here gets its own LocalData.
        LocalSaveData.LocalData = new LocalData();
        LocalSaveData.LocalData.ChosenLanguage = "Portuguese";
        LocalSaveData.LocalData.SfxVolume = 0.25f;
        LocalSaveData.LocalData.NewCardsID = new List<int> { 3, 7 };
        new HeroData().CurrentHeroesTeam = new List<Hero> { new Hero { HeroID = 12 }, new Hero { HeroID = 4 } };

        // Replacing LocalData acts as a restart: the asserts below pass only if the values went to
        // disk and were read back.
        LocalSaveData.LocalData = new LocalData();

        Assert.Equal("Portuguese", LocalSaveData.LocalData.ChosenLanguage);
        Assert.Equal(0.25f, LocalSaveData.LocalData.SfxVolume);
        Assert.Equal(new[] { 3, 7 }, LocalSaveData.LocalData.NewCardsID);
        // MusicVolume was never set, so -1 is what a save without it reports.
        Assert.Equal(-1f, LocalSaveData.LocalData.MusicVolume);
        Assert.Equal(new[] { 12, 4 }, new HeroData().CurrentHeroesTeam.Select(h => h.HeroID));
    }

    [Fact]
    public void GamePlatformSignsInAndSubmitsAScore()
    {
        bool? signedIn = null;
        GamePlatform.Instance.GamePlatformInitialized += ok => signedIn = ok;
        GamePlatform.Init("GAME_SERVICES_APP_ID");
        // Sign-in answers through the event, not the Init call; RunUntil steps the engine until
        // the callback has fired, with a limit of 5, and returns false if it never does.
        Assert.True(EngineHost.RunUntil(() => signedIn.HasValue, 5));
        Assert.True(signedIn.Value && GamePlatform.isSignedIn());

        GamePlatform.SubmitScore("YOUR_LEADERBOARD_ID_RANK", 7);
        // One step lets the submission finish before the board is read.
        EngineHost.Step();

        GPLeaderBoard board = GooglePlayManager.Instance.GetLeaderBoard("YOUR_LEADERBOARD_ID_RANK");
        Assert.Equal(7, board.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).LongScore);
        Assert.Contains(EngineHost.Log, l => l.Contains("LeaderboardId: YOUR_LEADERBOARD_ID_RANK LongScore: 7"));
    }
}
