/*
 * These tests cover the persistence classes and the utility scripts: saved data, serialization,
 * asset loading, scene persistence, screen and GUI scaling, back navigation, animation helpers,
 * widget extensions, notifications and analytics. Every test resets the engine and points
 * PersistentDataPath at a random temp folder, so saved files never carry over from another test.
 * The data classes read their file when built and write through their setters, so most checks save
 * through one instance and read back through a fresh one over the same file. Make, Set, Near and
 * Ear come from GeneralJobsTests through the static using.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.zaltelio.standards;
using Game.Backend;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static GeneralJobsTests;

// Persistence and utility jobs of the general-purpose scripts.
public class GeneralUtilityJobsTests
{
    /// <summary>
    /// xUnit builds a new instance per test, so each test gets its own folder; it is not created
    /// here, and the persistence tests rely on saving to create it.
    /// </summary>
    private readonly string dir = Path.Combine(Path.GetTempPath(), "general-jobs-" + Path.GetRandomFileName());
    /// <summary>
    /// Gives each Keeps call its own tag, so all the types share Data.bytes without overwriting
    /// each other.
    /// </summary>
    private int tags;

    public GeneralUtilityJobsTests()
    {
        EngineHost.Reset();
        EngineHost.PersistentDataPath = dir;
    }

    // Unsaved it reads its default; saved, a new instance over the same file reads the value.
    private void Keeps<T>(Func<string, string, GenericPersistentData<T>> make, T unsaved, T value, Func<T, object> view = null)
    {
        // Plain values compare directly; lists of objects pass a view that reduces them to ids,
        // since those objects lack value equality.
        view = view ?? (v => v);
        string tag = "tag" + tags++;
        // Three separate instances: the first reads the unsaved default, the second saves, the
        // third proves the value came back from the file.
        Assert.Equal(view(unsaved), view(make("Data.bytes", tag).PersistentData));
        make("Data.bytes", tag).PersistentData = value;
        Assert.Equal(view(value), view(make("Data.bytes", tag).PersistentData));
    }

    [Fact]
    public void PersistentDataSavesAndLoadsItsTaggedValueWithItsDefaultWhenUnsaved()
    {
        // Unsaved defaults: false for bool, -1 for numbers, "" for string, DateTime.MinValue, and
        // null for every list or array.
        Keeps((f, t) => new BoolPersistentData(f, t), false, true);
        Keeps((f, t) => new IntPersistentData(f, t), -1, 7);
        Keeps((f, t) => new LongPersistentData(f, t), -1, 9000000000L);
        Keeps((f, t) => new FloatPersistentData(f, t), -1f, 0.5f);
        Keeps((f, t) => new StringPersistentData(f, t), "", "Ana");
        Keeps((f, t) => new DateTimePersistentData(f, t), DateTime.MinValue, new DateTime(2020, 1, 2, 3, 4, 5));
        Keeps((f, t) => new IntListPersistentData(f, t), null, new List<int> { 3, 1 });
        Keeps((f, t) => new StringListPersistentData(f, t), null, new List<string> { "a", "b" });
        Keeps((f, t) => new IntArrayPersistentData(f, t), null, new[] { 4, 5 });
        Keeps((f, t) => new CardListPersistentData(f, t), null, new List<CardData> { new CardData(8) }, l => l?.Select(c => c.CardID).ToArray());
        Keeps((f, t) => new HeroListPersistentData(f, t), null, new List<Hero> { new Hero { HeroID = 6 } }, l => l?.Select(h => h.HeroID).ToArray());
        Assert.True(File.Exists(Path.Combine(dir, "Data.bytes")));

        // With an empty file name the read falls back to the default -1 and logs that the
        // constructor should be called.
        Assert.Equal(-1, new IntPersistentData("", "x").PersistentData);
        Assert.Contains(EngineHost.Log, l => l.Contains("You should call the constructor"));
    }

    [Fact]
    public void LocalDataKeepsAlertFlags()
    {
        LocalData data = new LocalData();
        // Five forge notification slots, each -1 while unset.
        Assert.Equal(new[] { -1, -1, -1, -1, -1 }, data.ForgeNotificationIDs);
        data.CanShowPromoAlert = true;
        data.CaravanTime = new DateTime(2021, 5, 6);
        data.NewCardsID = new List<int> { 4 };
        // Clearing new cards is saved too, so the next instance reads an empty list, not { 4 }.
        data.ClearNewCards();

        LocalData again = new LocalData();
        Assert.True(again.CanShowPromoAlert);
        Assert.Equal(new DateTime(2021, 5, 6), again.CaravanTime);
        Assert.Empty(again.NewCardsID);
        Assert.False(again.CanShowFeedback);
    }

    [Fact]
    public void LegacyDataClassesKeepTheirValuesInTheirFiles()
    {
        CurrencyData money = new CurrencyData();
        int[] told = null;
        // The handler receives both balances after every change.
        money.OnChangeMoney += (gold, diamond) => told = new[] { gold, diamond };
        Assert.Equal(0, money.Gold);
        // A negative gold is stored as 0; the last event, from setting diamonds, reports { 0, 12
        // }.
        money.Gold = -5;
        money.Diamond = 12;
        Assert.Equal(new[] { 0, 12 }, told);
        Assert.Equal(12, new CurrencyData().Diamond);

        Assert.Equal("PLAYER", new PersonalData().PlayerName);
        // Object initializers go through the setters, so each throwaway instance still saves.
        new PersonalData { GuildName = "Ravens", Gender = 1 };
        Assert.Equal("Ravens", new PersonalData().GuildName);
        // Stars below -1 become -1 and WinCheck below 0 becomes 0, while Ranking keeps 40.
        new RankingData { Stars = -7, WinCheck = -3, Ranking = 40 };
        RankingData rank = new RankingData();
        Assert.Equal(new[] { -1, 0, 40 }, new[] { rank.Stars, rank.WinCheck, rank.Ranking });
        Assert.Null(rank.RewardsResources);

        DeckData decks = new DeckData();
        Assert.Equal(0, decks.CurrentSelectedDeck);
        // Deck names are numbered from 01 with two digits, so index 5 reads "DECK 06".
        Assert.Equal("DECK 06", decks.DecksNames[5]);
        // Changing a list element's CardsID is saved without setting DeckCardsList itself.
        decks.DeckCardsList[2].CardsID = new List<int> { 5, 6 };
        decks.CurrentDeck = new List<CardData> { new CardData(3) };
        Assert.Equal(new[] { 5, 6 }, new DeckData().DeckCardsList[2].CardsID);
        Assert.Equal(3, new DeckData().CurrentDeck[0].CardID);

        new BlacksmithData { UnlockRank20 = true }.ForgeList[1].BoosterType = 2;
        BlacksmithData forge = new BlacksmithData();
        // The first forge starts unlocked and the second locked; unlocking rank 20 does not change
        // that.
        Assert.True(forge.UnlockRank20 && forge.ForgeList[0].IsUnlocked && !forge.ForgeList[1].IsUnlocked);
        Assert.Equal(2, forge.ForgeList[1].BoosterType);

        CaravanData caravan = new CaravanData();
        // Three empty hero slots and three slots marked 1 by default.
        Assert.Equal(new Hero[3], caravan.CaravanHeroes);
        Assert.Equal(new[] { 1, 1, 1 }, caravan.CaravanSlots);
        caravan.FirstRenew = true;
        Assert.True(new CaravanData().FirstRenew);

        Assert.Equal(-1, new GeneralData().MatchesWon);
        new GeneralData { MatchesWon = 4 };
        new HeroData { ChosenFaction = 2 };
        new GameOptionsData { SfxVolume = 0.3f, CanNotify = true };
        new CampaignData { CampaignLevel = 5 };
        new ClockData { LocalTime = new DateTime(2022, 2, 2) };
        Assert.Equal(4, new GeneralData().MatchesWon);
        Assert.Equal(2, new HeroData().ChosenFaction);
        Assert.True(new GameOptionsData().CanNotify);
        Assert.Equal(0.3f, new GameOptionsData().SfxVolume);
        Assert.Equal("", new GameOptionsData().ChosenLanguage);
        Assert.Equal(5, new CampaignData().CampaignLevel);
        Assert.Equal(new DateTime(2022, 2, 2), new ClockData().LocalTime);
        // Each class writes to a file named after itself with the Data.bytes suffix.
        foreach (string name in new[] { "Blacksmith", "Caravan", "Currency", "Deck", "General", "Hero", "Personal", "Ranking", "GameOptions", "Campaign", "Clock" })
            Assert.True(File.Exists(Path.Combine(dir, name + "Data.bytes")), name);
    }

    [Fact]
    public void LegacyCurrencyReportsItsBalancesNotTheUnsavedMinusOne()
    {
        CurrencyData money = new CurrencyData();
        int[] told = null;
        money.OnChangeMoney += (gold, diamond) => told = new[] { gold, diamond };
        // On a fresh file the event reports diamonds as 0, not the -1 an unsaved value reads as.
        money.Gold = 250;
        Assert.Equal(new[] { 250, 0 }, told);
    }

    [Fact]
    public void GSSerializerTurnsAnObjectIntoGSDataAndBack()
    {
        var options = new Game.Backend.DataModels.GameOptionsData { SfxVolume = 0.25f, CanNotify = true, ChosenLanguage = "Spanish" };
        GSData data = GSSerializer.ObjectToGSData(options);
        // The full type name is stored under "type", which is what lets the data be turned back
        // into the right class.
        Assert.Equal("Game.Backend.DataModels.GameOptionsData", data.GetString("type"));
        var back = (Game.Backend.DataModels.GameOptionsData)GSSerializer.GSDataToObject(data);
        Assert.Equal(0.25f, back.SfxVolume);
        // A bool never set stays false after the round trip.
        Assert.True(back.CanNotify && !back.CanSaveBattery);
        Assert.Equal("Spanish", back.ChosenLanguage);
        Assert.Equal(9, ((Hero)GSSerializer.GSDataToObject(GSSerializer.ObjectToGSData(new Hero { HeroID = 9 }))).HeroID);
    }

    [Fact]
    public void LoadGenericAssetLoadsAFileUrlAndLogsAFailure()
    {
        Directory.CreateDirectory(dir);
        string file = Path.Combine(dir, "asset.txt");
        File.WriteAllText(file, "hello");
        // Loading is asynchronous: RunUntil steps for at most 1 s until the static flag turns
        // true.
        LoadGenericAsset.LoadAsset("file://" + file);
        Assert.True(EngineHost.RunUntil(() => LoadGenericAsset.AssetLoaded, 1));
        Assert.Equal("hello", LoadGenericAsset.Asset.text);

        // A host that cannot be resolved leaves AssetLoaded false, even though the last load
        // succeeded, and writes a prefixed error.
        LoadGenericAsset.LoadAsset("http://example.invalid/asset.txt");
        EngineHost.RunSeconds(0.2f);
        Assert.False(LoadGenericAsset.AssetLoaded);
        Assert.Contains("LoadGenericAsset: Cannot resolve destination host", EngineHost.Log);
    }

    [Fact]
    public void DontDestroyOnLoadKeepsItsObjectFromAwakeOrStart()
    {
        EngineHost.RegisterScene("First", () =>
        {
            new GameObject("Early").AddComponent<DontDestroyOnLoad>();
            // Late defers its keep-alive call to Start, which is why a frame runs before the next
            // scene loads.
            new GameObject("Late").AddComponent<DontDestroyOnLoad>().useAwake = false;
            new GameObject("Plain");
        });
        EngineHost.LoadScene("First");
        EngineHost.Step();
        EngineHost.LoadScene("Second");
        Assert.NotNull(GameObject.Find("Early"));
        Assert.NotNull(GameObject.Find("Late"));
        // Objects without the script are gone once Second loads.
        Assert.Null(GameObject.Find("Plain"));
    }

    [Fact]
    public void ScreenFrameRateAndPlayerPrefsScriptsApplyTheirSetting()
    {
        // Screen settings are static and shared, so the test sets a known value first and puts it
        // back at the end.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        Make<DontDimScreen>();
        Make<FramerateLock>().framerate = 45;
        EngineHost.Step();
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.Equal(45, Application.targetFrameRate);

        PlayerPrefs.SetInt("Gold", 3);
        Make<ClearPlayerPrefs>().Clear();
        Assert.False(PlayerPrefs.HasKey("Gold"));
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    [Fact]
    public void CollectionHelpersCompareFormatAndListValues()
    {
        // Comparison ignores order; different elements or a null list give false.
        Assert.True(new List<int> { 1, 2, 3 }.IsElementsEqual(new List<int> { 3, 1, 2 }));
        Assert.False(new List<int> { 1, 2 }.IsElementsEqual(new List<int> { 1, 3 }));
        Assert.False(new List<int> { 1 }.IsElementsEqual(null));
        // Entries are written as key=value, comma-separated, inside braces.
        Assert.Equal("{a=1,b=2}", new Dictionary<string, int> { { "a", 1 }, { "b", 2 } }.ToDebugString());
        // Values come in declaration order, Draw before Victory.
        Assert.Equal(new[] { MatchResult.Draw, MatchResult.Victory }, EnumUtil.GetValues<MatchResult>().Take(2));
    }

    [Fact]
    public void GUIHelperAndGUISizerScaleToTheirReferenceSize()
    {
        EngineHost.ScreenHeight = 800;
        GUI.matrix = Matrix4x4.identity;
        GUIHelper.MakeRelative();
        // 800 / 1.25 = 640, so MakeRelative scales to a 640-high reference.
        Assert.Equal(1.25f, GUI.matrix[1, 1]);
        Rect full = GUIHelper.GetFullscreenRect();
        // The full-screen rect is the screen in those units: 800 / 1.25 = 640 high.
        Assert.Equal(new[] { 1024f, 640f }, new[] { full.width, full.height });
        // Fractions map onto 960 x 640: 0.5 * 960 = 480, 0.5 * 640 = 320, 0.1 * 960 = 96, 0.1 *
        // 640 = 64.
        Assert.Equal(new Rect(480, 320, 96, 64), GUIHelper.AbsRect(new Rect(0.5f, 0.5f, 0.1f, 0.1f)));
        new GameObject("Camera").AddComponent<Camera>();
        Renderer placeholder = Make<Renderer>();
        placeholder.transform.position = new Vector3(100, 200, 0);
        placeholder.transform.localScale = new Vector3(64, 32, 1);
        // The placeholder is at screen point (100, 200) with size 64 x 32; flipped to a top-left
        // origin and divided by 1.25 this gives (100 - 32) / 1.25 = 54.4, (800 - 200 - 16) / 1.25
        // = 467.2, 64 / 1.25 = 51.2, 32 / 1.25 = 25.6.
        Assert.Equal(new Rect(54.4f, 467.2f, 51.2f, 25.6f), GUIHelper.PlaceholderToRect(placeholder.gameObject));
        // The placeholder is hidden once its rect has been read.
        Assert.False(placeholder.gameObject.activeSelf);

        GUI.matrix = Matrix4x4.identity;
        GUISizer.BeginGUI();
        // BeginGUI scales by 2/3 and shifts down by 40.
        Assert.Equal(new[] { 2f / 3, 40f }, new[] { GUI.matrix[0, 0], GUI.matrix[1, 3] });
        GUISizer.BeginGUI_WithoutOffset();
        // The nested call multiplies onto the current matrix, (2/3)^2 = 4/9, and adds no shift, so
        // 40 stays.
        Assert.Equal(4f / 9, GUI.matrix[0, 0], 5);
        Assert.Equal(40f, GUI.matrix[1, 3]);
        GUISizer.EndGUI();
        // Each EndGUI undoes one Begin, so two ends restore the identity.
        GUISizer.EndGUI();
        Assert.Equal(Matrix4x4.identity[0, 0], GUI.matrix[0, 0]);
        Assert.Equal(0f, GUI.matrix[1, 3]);
        // ScreenHeight is shared engine state and goes back to 720.
        EngineHost.ScreenHeight = 720;
    }

    [Fact]
    public void ReturnButtonGoesBackThroughPanelManagerThenQuits()
    {
        Make<ReturnButton>().usePanelManager = true;
        GameObject menu = new GameObject("Menu");
        menu.SetActive(false);
        Make<ZalteLio.PanelManager>().RegisterPanel(menu);
        ZalteLio.PanelManager.SetReturn("Menu");
        // The first Escape opens the registered return panel and does not quit.
        EngineHost.KeysDown.Add(KeyCode.Escape);
        EngineHost.Step();
        Assert.True(menu.activeSelf);
        Assert.False(EngineHost.QuitRequested);
        // With no return left, the second Escape asks the application to quit.
        EngineHost.KeysDown.Add(KeyCode.Escape);
        EngineHost.Step();
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void AnimationHelpersSetClipSpeedAndCallAMethodAtEachClipEnd()
    {
        Animation anim = Make<Animation>();
        anim.AddClip(new AnimationClip { length = 1 }, "Attack");
        anim.AddClip(new AnimationClip { length = 2 }, "Walk");
        Ear ear = anim.gameObject.AddComponent<Ear>();
        AnimationControl control = anim.gameObject.AddComponent<AnimationControl>();
        // "Missing" names no clip; its pair is skipped without error.
        control.animationNames = new List<string> { "Attack", "Missing" };
        control.endEventNames = new List<string> { "AttackDone", "Nothing" };
        anim.gameObject.AddComponent<AnimationSpeed>().speed = 2;
        EngineHost.Step();
        // AnimationSpeed sets every state of the Animation to speed 2.
        Assert.All(anim.Cast<AnimationState>(), s => Assert.Equal(2f, s.speed));

        anim.Play("Attack");
        // A 1 s clip at speed 2 ends at 0.5 s: nothing at 0.4, one AttackDone by 0.6.
        EngineHost.RunSeconds(0.4f);
        Assert.Empty(ear.got);
        EngineHost.RunSeconds(0.2f);
        Assert.Equal(new[] { "AttackDone" }, ear.got);
    }

    [Fact]
    public void AnimationControlsSharingAClipCallTheEndMethodOncePerPlay()
    {
        // One clip object shared by two Animations; only the object that played it gets the end
        // call, once.
        AnimationClip attack = new AnimationClip { length = 1 };
        Ear[] ears = new Ear[2];
        for (int i = 0; i < 2; i++)
        {
            Animation anim = Make<Animation>();
            anim.AddClip(attack, "Attack");
            ears[i] = anim.gameObject.AddComponent<Ear>();
            AnimationControl control = anim.gameObject.AddComponent<AnimationControl>();
            control.animationNames = new List<string> { "Attack" };
            control.endEventNames = new List<string> { "AttackDone" };
        }
        EngineHost.Step();

        ears[0].GetComponent<Animation>().Play("Attack");
        EngineHost.RunSeconds(1.5f);
        Assert.Equal(new[] { "AttackDone" }, ears[0].got);
        Assert.Empty(ears[1].got);
    }

    [Fact]
    public void NGUIExtensionsSwitchButtonsDownATreeAndRecolourWidgets()
    {
        UIButton root = Make<UIButton>("Root");
        root.disabledColor = Color.red;
        UIButton child = Make<UIButton>("Child");
        child.transform.SetParent(root.transform);
        GameObject plain = new GameObject("Plain");
        plain.transform.SetParent(root.transform);
        new GameObject("Leaf").transform.SetParent(plain.transform);
        // Every object under root gains a UIButton, so Plain and Leaf make four, and new buttons
        // copy root's disabled colour.
        root.DisableButtonRecursive();
        UIButton[] all = root.GetComponentsInChildren<UIButton>();
        Assert.Equal(4, all.Length);
        Assert.All(all, b => Assert.False(b.isEnabled));
        Assert.Equal(Color.red, plain.GetComponent<UIButton>().disabledColor);
        // With false the root stays disabled while every descendant is enabled.
        root.EnableButtonRecursive(false);
        Assert.Equal(new[] { false, true, true, true }, all.Select(b => b.isEnabled));

        UIWidget panel = Make<UIWidget>("Panel");
        UIWidget black = Make<UIWidget>("Black");
        black.color = Color.black;
        black.transform.SetParent(panel.transform);
        UIWidget inner = Make<UIWidget>("Inner");
        inner.transform.SetParent(black.transform);
        // The root is not recoloured and a black widget keeps its colour, but the recursion still
        // reaches the widget below it.
        panel.UpdateColorRecursive(Color.green);
        Assert.Equal(new[] { Color.white, Color.black, Color.green }, new[] { panel.color, black.color, inner.color });
    }

    [Fact]
    public void LocalNotificationsGoThroughTheNotificationController()
    {
        int id = LocalNotifications.ScheduleNotification("Forge", "Ready", 60);
        LocalNotifications.ScheduleNotification("Caravan", "Back", 90);
        // Pending notifications are listed in scheduling order, and an id cancels just its own.
        Func<IEnumerable<string>> pending = () => AndroidNotificationManager.Instance.LoadPendingNotifications().Select(n => n.title);
        Assert.Equal(new[] { "Forge", "Caravan" }, pending());
        LocalNotifications.CancelNotification(id);
        Assert.Equal(new[] { "Caravan" }, pending());
        LocalNotifications.CancelAllNotifications();
        Assert.Empty(pending());
        // Showing a notification at once only writes a log line here.
        LocalNotifications.ShowNotification("Hi", "There");
        Assert.Contains("Notification: Hi: There", EngineHost.Log);
    }

    [Fact]
    public void AnalyticsOnlyLogsAndCanBeSilenced()
    {
        // The key is logged as "<set>", never its value.
        Analytics.InitFlurry("key");
        Analytics.LogEvent("Won", new Dictionary<string, string> { { "arena", "2" } });
        // With debug logging off the user id call leaves no line; turning it back on lets later
        // calls log.
        Analytics.SetDebugLogEnabled(false);
        Analytics.SetUserID("hidden");
        Analytics.SetDebugLogEnabled(true);
        Analytics.EndTimedEvent("Match");
        Assert.Equal(new[] { "Analytics.InitFlurry with api Key: <set>", "Analytics.LogEvent: Won parameters: {arena=2}", "Analytics.EndTimedEvent: Match" }, EngineHost.Log);
    }

    [Fact]
    public void AnalyticsControllerRecordsItsEvents()
    {
        // Getting the instance first writes the init line, which is why it is Log[0].
        AnalyticsController analytics = AnalyticsController.Instance;
        analytics.TrackForgeCurrency(AnalyticsController.ForgedType.GOLD);
        analytics.TrackSelectFaction(Faction.RED);
        analytics.TrackMatchResult(MatchResult.Victory);
        analytics.TrackUnlockForge(2);
        analytics.TrackMatchAgainst("Human");
        analytics.TrackPlayerGender("female");
        Assert.Equal("FirebaseAnalytics.Init", EngineHost.Log[0]);
        Assert.Equal(new[] { "FORGED_GOLD", "SELECTED_FACTION_RED", "MATCH_RESULT_VICTORY", "UNLOCKED_FORGE Forge=2", "MATCH_OPPONENT_HUMAN", "PLAYER_GENDER_FEMALE" },
            EngineHost.Log.Where(l => l.StartsWith("FirebaseAnalytics.LogEvent ")).Select(l => l.Substring(27)));
    }

    [Fact]
    public void TestSceneJumpsToEachScene()
    {
        TestScene jumps = Make<TestScene>();
        // Kept across loads so the same component can make every jump.
        UnityEngine.Object.DontDestroyOnLoad(jumps.gameObject);
        foreach ((Action jump, string scene) in new (Action, string)[] { (jumps.GoBlacksmith, "Blacksmith"), (jumps.GoCaravan, "Caravan"), (jumps.GoTavern, "Tavern"), (jumps.GoGameplay, "Gameplay") })
        {
            jump();
            // The scene change takes effect on the next frame.
            EngineHost.Step();
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
        }
    }

    [Fact]
    public void PopupSceneTestShowsAPopupAfterARewardedVideoAndChangesScene()
    {
        // Registers the scenes the test loads, including SandboxPlayground.
        Scenes.Register();
        Make<UIRoot>();
        PopupSceneTest test = Make<PopupSceneTest>();
        EngineHost.Step();
        // The first frame writes TEST to the status bar.
        Assert.Equal("TEST", UM_ExampleStatusBar.text);

        test.TestUnityAds();
        EngineHost.RunSeconds(0.2f);
        // The ad test's reward callback opens the current popup with the localized congratulation
        // and an Ok button label.
        PopupModal popup = Modals.Instance.currentPopupModal;
        Assert.Equal(new[] { Localization.Get("VideoCongratulations"), Localization.Get("Ok") }, new[] { popup.GetBodyText(), Kit.Get<UILabel>(popup, "posBtnText").text });
        test.TestAdmobAds2();
        EngineHost.RunSeconds(0.2f);
        // The second test reuses the same popup with the forge-unlock text.
        Assert.Equal(Localization.Get("ForgeUnlockCongratulations"), popup.GetBodyText());

        test.ChangeScene();
        EngineHost.Step();
        Assert.Equal("SandboxPlayground", SceneManager.GetActiveScene().name);
    }
}
