using System;
using System.IO;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityEngine;
using Xunit;

public class GameSparksJobsTests
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "gs-" + Guid.NewGuid().ToString("N"));

    public GameSparksJobsTests()
    {
        EngineHost.Reset();
        EngineHost.PersistentDataPath = folder;
    }

    private AuthenticationResponse SignIn()
    {
        AuthenticationResponse auth = null;
        new DeviceAuthenticationRequest().Send(r => auth = r);
        Assert.True(EngineHost.RunUntil(() => auth != null, 5));
        return auth;
    }

    [Fact]
    public void SignInLoadsMetadataAndGeneralData()
    {
        Assert.True(SignIn().NewPlayer.Value);
        var meta = new Game.Backend.DataModels.MetaData();
        var general = new Game.Backend.DataModels.GeneralData();
        bool metaLoaded = false, generalLoaded = false;
        meta.Refresh(() => metaLoaded = true);
        general.Refresh(() => generalLoaded = true);
        Assert.True(EngineHost.RunUntil(() => metaLoaded && generalLoaded, 5));
        Assert.Equal(3, meta.ForgeBoostersMetadata.Length);
        Assert.True(meta.CaravanRefreshInterval > TimeSpan.Zero);
        Assert.True(general.FirstPlay);
        Assert.Equal(8, general.RewardsResources.Length);
    }

    [Fact]
    public void SecondStartFindsTheSamePlayer()
    {
        var first = SignIn();
        bool collected = false;
        new LogEventRequest().SetEventKey("COLLECT_BATTLE_REWARD").Send(x => collected = !x.HasErrors);
        Assert.True(EngineHost.RunUntil(() => collected, 5));

        EngineHost.Reset();
        EngineHost.PersistentDataPath = folder;
        var second = SignIn();
        Assert.False(second.NewPlayer.Value);
        Assert.Equal(first.UserId, second.UserId);
        var general = new Game.Backend.DataModels.GeneralData();
        bool loaded = false;
        general.Refresh(() => loaded = true);
        Assert.True(EngineHost.RunUntil(() => loaded, 5));
        Assert.Equal(1, general.RewardsWin);
    }
}
