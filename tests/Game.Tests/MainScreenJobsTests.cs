using System;
using System.Collections.Generic;
using System.Linq;
using com.zaltelio.standards;
using GameSparks;
using GameSparks.Core;
using UnityEngine;
using Xunit;

public class MainScreenJobsTests
{
    public MainScreenJobsTests()
    {
        EngineHost.Reset();
    }

    /// <summary>
    /// A player past the tutorial who has chosen the name Ann, on the menu with the real balance.
    /// </summary>
    internal static string Menu()
    {
        string folder = GameStart.NewFolder();
        GameStart.ToMainScreen(folder);
        LocalSaveData.TutorialData.IsTutorialActive = false;
        GameStart.ToMainScreen(folder);
        MainScreenViewController view = Kit.Find<MainScreenViewController>();
        Kit.Get<UIInput>(view, "nameInput").value = "Ann";
        view.OnClickedLogin();
        EngineHost.RunSeconds(1);
        return folder;
    }

    internal static void Press(Component c)
    {
        Kit.Click(c);
        EngineHost.RunSeconds(0.5f);
    }

    internal static void Escape()
    {
        EngineHost.KeysDown.Add(KeyCode.Escape);
        EngineHost.RunSeconds(0.5f);
    }

    internal static T Of<T>(Component c, string field) => Kit.Get<T>(c, field);
    internal static UIButton Btn(Component c, string field) => Kit.Get<UIButton>(c, field);
    internal static PopupModal Popup => Modals.Instance.currentPopupModal;
    internal static string Bar(string label) => Of<UILabel>(Kit.Find<HeadingUI>(), label).text;
    static ConfigViewController Config => Kit.Find<ConfigViewController>();
    static UIButton Setting(string field) => Btn(Config, field);

    static T Load<T>(string scene, Func<T> build)
    {
        T made = default(T);
        EngineHost.RegisterScene(scene, () => made = build());
        EngineHost.LoadScene(scene);
        EngineHost.Step();
        return made;
    }

    [Fact]
    public void M3_FacebookSignInFromTheLoginBoxAndFromSettings()
    {
        GameStart.ToTapStart(GameStart.NewFolder());
        MainScreenViewController view = Kit.Find<MainScreenViewController>();
        view.ActivateLoginPanel();
        Assert.True(Of<GameObject>(view, "loginPanel").activeSelf);
        int rewardsWin = LocalGameData.GeneralData.RewardsWin;
        LocalGameData.GeneralData.FromGSData("general", General(5, "2000-01-01T00:00:00Z"));

        Press(Btn(view, "btnFB"));
        Assert.True(Of<GameObject>(view, "chooseNameBox").activeSelf);
        Assert.False(Of<GameObject>(view, "loginBox").activeSelf);
        Assert.Equal(rewardsWin, LocalGameData.GeneralData.RewardsWin);
        Assert.Equal("Local", LocalGameData.PersonalData.PlayerName);

        Press(Setting("btnConfig"));
        Press(Setting("btnFB"));
        Assert.True(Of<GameObject>(Config, "fbOn").activeSelf);
    }

    static void StartWithGooglePlay(string folder, int signedBefore)
    {
        GameStart.Launch(folder);
        // What the device kept from the last run, and a platform object that does not sign in by itself.
        PlayerPrefs.SetInt("GPSigned", signedBefore);
        GameObject platform = Kit.Go("GamePlatform");
        UnityEngine.Object.DontDestroyOnLoad(platform);
        platform.AddComponent<GamePlatform>().autoInit = false;
        EngineHost.LoadScene("Loading");
        Assert.True(EngineHost.RunUntil(() => GameStart.Intro() != null && GameStart.Intro().text == Localization.Get("TapStart"), 30));
        EngineHost.RunSeconds(0.5f);
    }

    [Fact]
    public void M5_M6_GooglePlaySignInSwapsTheButtonsOpensBoardsAndIsRemembered()
    {
        string folder = GameStart.NewFolder();
        StartWithGooglePlay(folder, 0);
        MainScreenViewController view = Kit.Find<MainScreenViewController>();
        Assert.True(Btn(view, "btnServicesLogin").gameObject.activeSelf);
        Assert.False(Btn(view, "btnLeaderboard").gameObject.activeSelf);

        Press(Btn(view, "btnServicesLogin"));
        Assert.False(Btn(view, "btnServicesLogin").gameObject.activeSelf);
        Assert.True(Btn(view, "btnLeaderboard").gameObject.activeSelf && Btn(view, "btnAchievements").gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("GPSigned"));
        Press(Btn(view, "btnLeaderboard"));
        Press(Btn(view, "btnAchievements"));
        Assert.Contains("GooglePlayManager.ShowLeaderBoardsUI", EngineHost.Log);
        Assert.Contains("GooglePlayManager.ShowAchievementsUI", EngineHost.Log);

        StartWithGooglePlay(folder, 1);
        view = Kit.Find<MainScreenViewController>();
        Assert.False(Btn(view, "btnServicesLogin").gameObject.activeSelf);
        Assert.True(Btn(view, "btnLeaderboard").gameObject.activeSelf);
    }

    [Fact]
    public void M7_M8_SettingsOpenAndBackClosesTheInnermostPopupThenAsksToQuit()
    {
        Menu();
        MainScreenViewController view = Kit.Find<MainScreenViewController>();
        ConfigViewController config = Config;
        // On the main screen the top bar's back is the screen's own exit.
        Kit.Set(Kit.Find<HeadingUI>(), "btnBackCallback", new EventDelegate(view, "OnClickedExit"));
        Press(Setting("btnConfig"));
        Assert.True(config.ConfigPopup.activeSelf && config.CloseOverlay.activeSelf);
        Assert.Equal(1, config.OpenedPanel);
        Press(Setting("btnCredits"));
        config.ChangeNamePopup.SetActive(true);

        Press(Setting("btnConfigClose"));
        Assert.False(config.CreditsPopup.activeSelf);
        Assert.Equal(1, config.OpenedPanel);
        Assert.True(config.ChangeNamePopup.activeSelf);
        Press(Setting("btnConfigClose"));
        Assert.False(config.ChangeNamePopup.activeSelf);
        Assert.True(config.ConfigPopup.activeSelf);
        Press(Setting("btnConfigClose"));
        Assert.False(config.ConfigPopup.activeSelf || config.CloseOverlay.activeSelf);

        Press(Btn(Kit.Find<HeadingUI>(), "btnBack"));
        Assert.Equal(Localization.Get("ConfirmExit"), Popup.GetBodyText());
        Assert.False(EngineHost.QuitRequested);
        Press(Btn(Popup, "posBtn"));
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void M9_M10_SoundAndMusicSwitchThroughSoundManagerAndStaySaved()
    {
        string folder = GameStart.NewFolder();
        GameStart.ToMainScreen(folder);
        Press(Setting("btnSound"));
        Assert.False(SoundManager.Instance.IsSFXActive);
        Assert.False(Setting("btnSound").GetComponent<UIToggle>().value);
        Press(Setting("btnMusic"));
        Assert.False(SoundManager.Instance.IsMusicActive);
        Assert.Equal(0f, LocalSaveData.LocalData.MusicVolume);

        GameStart.ToMainScreen(folder);
        Assert.False(SoundManager.Instance.IsSFXActive || SoundManager.Instance.IsMusicActive);
        Assert.False(Setting("btnMusic").GetComponent<UIToggle>().value);
        Press(Setting("btnMusic"));
        Assert.True(SoundManager.Instance.IsMusicActive);
        Assert.Equal(1f, Of<AudioSource>(SoundManager.Instance, "musicSource").volume);
    }

    [Fact]
    public void M11_BatterySavingSetsTheFrameRateAndStaysSaved()
    {
        string folder = GameStart.NewFolder();
        GameStart.ToMainScreen(folder);
        Assert.Equal(60, Application.targetFrameRate);
        Press(Setting("btnBattery"));
        Assert.True(LocalSaveData.LocalData.CanSaveBattery);
        Assert.Equal(30, Application.targetFrameRate);

        GameStart.ToMainScreen(folder);
        Assert.True(Setting("btnBattery").GetComponent<UIToggle>().value);
        Assert.Equal(30, Application.targetFrameRate);
        Press(Setting("btnBattery"));
        Assert.Equal(60, Application.targetFrameRate);
    }

    static GameObject HeroShadow() => Load("Hero", () =>
    {
        HeroView hero = Kit.Go("Hero").AddComponent<HeroView>();
        hero.heroModel = hero.gameObject.AddComponent<HeroModel>();
        hero.heroShadowTransform = Kit.Go("Shadow", hero).transform;
        hero.heroShadowTransform.gameObject.SetActive(false);
        return hero.heroShadowTransform.gameObject;
    });

    [Fact]
    public void M12_ShadowsAreSavedAndShownOnTheHeroes()
    {
        string folder = GameStart.NewFolder();
        GameStart.ToMainScreen(folder);
        Assert.False(LocalSaveData.LocalData.CanShowShadows);
        Assert.False(HeroShadow().activeSelf);

        GameStart.ToMainScreen(folder);
        Press(Setting("btnShadow"));
        Assert.True(LocalSaveData.LocalData.CanShowShadows);
        GameStart.ToMainScreen(folder);
        Assert.True(Setting("btnShadow").GetComponent<UIToggle>().value);
        Assert.True(HeroShadow().activeSelf);
    }

    [Fact]
    public void M13_LanguageCyclesThroughFourLanguagesAppliedAndKeptWithTheGooglePlaySignIn()
    {
        string folder = GameStart.NewFolder();
        GameStart.ToMainScreen(folder);
        Press(Setting("btnLanguage"));
        Assert.Equal("Portuguese-BR", Localization.language);
        Assert.Equal("Configurações", Localization.Get("Settings"));
        Press(Btn(Kit.Find<MainScreenViewController>(), "btnServicesLogin"));
        // The player closes the game, which writes the PlayerPrefs.
        EngineHost.Quit();

        GameStart.ToMainScreen(folder);
        Assert.Equal("Configurações", Localization.Get("Settings"));
        Assert.True(Btn(Kit.Find<MainScreenViewController>(), "btnLeaderboard").gameObject.activeSelf);
        List<string> seen = new List<string>();
        for (int i = 0; i < 4; i++)
        {
            Press(Setting("btnLanguage"));
            seen.Add(LocalSaveData.LocalData.ChosenLanguage);
        }
        Assert.Equal(new[] { "Espanol-ES", "Russian", "English", "Portuguese-BR" }, seen);
        Assert.Equal("Portuguese-BR", Localization.language);
    }

    [Fact]
    public void M14_CreditsRollUntilDragged()
    {
        GameStart.ToMainScreen(GameStart.NewFolder());
        Press(Setting("btnCredits"));
        Assert.True(Config.CreditsPopup.activeSelf);
        UIScrollView credits = Of<UIScrollView>(Config, "creditsSV");
        float start = credits.panel.clipOffset.y;
        EngineHost.RunSeconds(1);
        Assert.True(credits.panel.clipOffset.y < start);

        credits.gameObject.SendMessage("OnDrag", new Vector2(0f, 10f));
        float dragged = credits.panel.clipOffset.y;
        EngineHost.RunSeconds(1);
        Assert.Equal(dragged, credits.panel.clipOffset.y);
    }

    [Fact]
    public void M15_RenameFromSettingsWarnsOnAnEmptyName()
    {
        string folder = Menu();
        UIInput input = Kit.Go("NameInput", Config).AddComponent<UIInput>();
        GameObject popup = Config.ChangeNamePopup;
        popup.SetActive(true);
        Config.OnClickedChangeName(input);
        Assert.Equal("Ann", input.value);

        input.value = "";
        Config.OnConfirmChangeName(input, popup);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(Localization.Get("PleaseChooseNick"), Popup.GetBodyText());
        Assert.True(popup.activeSelf);

        input.value = "Bob";
        Config.OnConfirmChangeName(input, popup);
        EngineHost.RunSeconds(0.5f);
        Assert.False(popup.activeSelf);
        GameStart.ToMainScreen(folder);
        Assert.Equal("Bob", LocalGameData.PersonalData.PlayerName);
    }

    [Fact]
    public void M16_StudioLinksOpenTheirUrls()
    {
        OpenZalteLioLink[] links = Load("Links", () => Enum.GetValues(typeof(OpenZalteLioLink.LinkType)).Cast<OpenZalteLioLink.LinkType>()
            .Select(type => { OpenZalteLioLink link = Kit.Go(type.ToString()).AddComponent<OpenZalteLioLink>(); link.linkType = type; return link; }).ToArray());
        foreach (OpenZalteLioLink link in links)
        {
            Kit.Click(link);
        }
        Assert.Equal(new[] { ZalteLio_URLs.MoreGamesURL, ZalteLio_URLs.Facebook, ZalteLio_URLs.Twitter }, EngineHost.OpenedUrls);
    }

    static MainScreenAlertController Alerts() => Load("Alerts", () =>
    {
        MainScreenAlertController alerts = Kit.Add<MainScreenAlertController>("Alerts");
        Of<GameObject>(alerts, "caravanAlertIcon").SetActive(false);
        Of<GameObject>(alerts, "blacksmithAlertIcon").SetActive(false);
        return alerts;
    });

    [Fact]
    public void M17_BuildingAlertsShowOutsideTheTutorial()
    {
        GameStart.ToMainScreen(GameStart.NewFolder());
        MainScreenAlertController alerts = Alerts();
        Assert.False(Of<GameObject>(alerts, "caravanAlertIcon").activeSelf || Of<GameObject>(alerts, "blacksmithAlertIcon").activeSelf);

        LocalSaveData.TutorialData.IsTutorialActive = false;
        alerts = Alerts();
        // A new caravan since the last visit, and an idle forge.
        Assert.True(Of<GameObject>(alerts, "caravanAlertIcon").activeSelf && Of<GameObject>(alerts, "blacksmithAlertIcon").activeSelf);
        LocalSaveData.LocalData.CaravanTime = LocalGameData.CaravanData.CaravanTime;
        Assert.False(Of<GameObject>(Alerts(), "caravanAlertIcon").activeSelf);
    }

    [Fact]
    public void M18_TheTopBarFollowsEveryCurrencyReply()
    {
        string folder = GameStart.NewFolder();
        GameStart.ToTapStart(folder);
        Assert.Equal("0", Bar("gold"));
        Assert.False(Btn(Kit.Find<HeadingUI>(), "btnStore").isEnabled);

        LocalSaveData.TutorialData.IsTutorialActive = false;
        GameStart.ToMainScreen(folder);
        Kit.Find<MainScreenViewController>().ScrollDown();
        EngineHost.RunSeconds(1);
        Assert.Equal("500", Bar("gold"));
        Assert.Equal("20", Bar("diamond"));
        LocalGameData.CurrencyData.AddGold(100);
        LocalGameData.CurrencyData.RemoveDiamond(5);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal("600", Bar("gold"));
        Assert.Equal("15", Bar("diamond"));
        Assert.Equal(15, GSBackend.PlayerData.GetGSData("balance").GetInt("diamond"));
    }

    [Fact]
    public void M19_BackButtonAndBackKeyRunTheCallbackOrGoToTheMainScreen()
    {
        string folder = GameStart.NewFolder();
        GameStart.ToMainScreen(folder);
        Escape();
        Assert.Null(SceneLoader.levelLoaderScene);

        LocalSaveData.TutorialData.IsTutorialActive = false;
        GameStart.ToMainScreen(folder);
        Escape();
        Assert.Equal("MainScreen", SceneLoader.levelLoaderScene);
        Assert.True(EngineHost.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainScreen", 30));
        EngineHost.RunSeconds(0.5f);

        Kit.Set(Kit.Find<HeadingUI>(), "btnBackCallback", new EventDelegate(Kit.Find<MainScreenViewController>(), "OnClickedExit"));
        Config.ConfigPopup.SetActive(true);
        Press(Btn(Kit.Find<HeadingUI>(), "btnBack"));
        Assert.False(Config.ConfigPopup.activeSelf);
        Escape();
        Assert.Equal(Localization.Get("ConfirmExit"), Popup.GetBodyText());
        // While a popup is open the key closes it and does not also go back.
        Escape();
        Assert.False(Modals.Instance.isPopupOpen);
        Assert.False(EngineHost.QuitRequested);
    }

    [Fact]
    public void M20_RewardedVideoGivesGoldThenWaitsFiveMinutes()
    {
        Menu();
        Assert.False(Btn(Kit.Find<HeadingUI>(), "btnVideo").isEnabled);
        LocalSaveData.LocalData.VideoRewardTime = DateTime.UtcNow.AddSeconds(-1);
        EngineHost.LoadScene("MainScreen");
        EngineHost.RunSeconds(1);
        UIButton video = Btn(Kit.Find<HeadingUI>(), "btnVideo");
        Assert.True(video.isEnabled);

        Heyzap.HZIncentivizedAd.TestNoFill();
        Press(video);
        Press(Btn(Popup, "posBtn"));
        Assert.Equal(Localization.Get("VideoNotReady"), Popup.GetBodyText());
        Heyzap.HZIncentivizedAd.Fetch();
        Heyzap.HZIncentivizedAd.TestCutShortNextVideo();
        Press(video);
        Press(Btn(Popup, "posBtn"));
        Assert.Equal(Localization.Get("VideoInterrupted"), Popup.GetBodyText());
        Assert.Equal("500", Bar("gold"));

        Press(video);
        Press(Btn(Popup, "posBtn"));
        Assert.Equal(Localization.Get("VideoCongratulations"), Popup.GetBodyText());
        Assert.Equal("530", Bar("gold"));
        Assert.False(video.isEnabled);
        Assert.InRange((LocalSaveData.LocalData.VideoRewardTime - DateTime.UtcNow).TotalMinutes, 4.9, 5);
    }

    static GSData General(int rewardsWin, string lastRefresh) => new GSData(new Dictionary<string, object>
    {
        ["general"] = new Dictionary<string, object>(GSBackend.PlayerData.GetGSData("general").BaseData) { ["rewardsWin"] = (double)rewardsWin, ["rewardsLastRefresh"] = lastRefresh }
    });

    [Fact]
    public void R1_DailyRewardTrackNameAndCountdownRefreshedWhenItRunsOut()
    {
        Menu();
        // The track as left by two wins on an earlier day.
        LocalGameData.GeneralData.FromGSData("general", General(2, "2000-01-01T00:00:00Z"));
        RewardsHandler rewards = Load("Rewards", () =>
        {
            RewardsHandler handler = Kit.Add<RewardsHandler>("Rewards");
            GameObject[] slots = new GameObject[8], done = new GameObject[8];
            UILabel[] labels = new UILabel[8];
            for (int i = 0; i < 8; i++)
            {
                slots[i] = Kit.Go("Slot" + i, handler);
                labels[i] = Kit.Label("Amount", slots[i].transform);
                Kit.Go("Icon", slots[i].transform).AddComponent<UISprite>();
                done[i] = Kit.Go("Done", slots[i].transform);
                done[i].SetActive(false);
            }
            Kit.Set(handler, "rewards", slots);
            Kit.Set(handler, "doneSprites", done);
            Kit.Set(handler, "rewardsLabels", labels);
            return handler;
        });
        GameObject[] doneSprites = Of<GameObject[]>(rewards, "doneSprites");
        UILabel[] amounts = Of<UILabel[]>(rewards, "rewardsLabels");
        Assert.Equal("Ann", Of<UILabel>(rewards, "nameLabel").text);
        Assert.Equal(new[] { "20", "40", "60", "1" }, amounts.Take(4).Select(l => l.text));
        Assert.True(doneSprites[0].activeSelf && doneSprites[1].activeSelf && !doneSprites[2].activeSelf);
        Assert.Equal(Color.white, amounts[2].color);
        Assert.Equal(Color.grey, amounts[3].color);

        EngineHost.RunSeconds(16);
        Assert.Equal(0, LocalGameData.GeneralData.RewardsWin);
        Assert.Equal("23:59", Of<UILabel>(rewards, "rewardTime").text);
    }

    [Fact]
    public void R2_RankBadgeAndStarsFromTheRankingData()
    {
        string folder = GameStart.NewFolder();
        GameStart.ToMainScreen(folder);
        ((IDictionary<string, object>)GSBackend.PlayerData.BaseData["ranking"])["stars"] = 30.0;
        LocalGameData.CurrencyData.Refresh();
        EngineHost.RunSeconds(0.5f);
        GameStart.ToMainScreen(folder);
        EngineHost.RunSeconds(0.5f);

        RankingStars stars = Load("Ranking", () =>
        {
            RankingHandler handler = Kit.Go("Ranking").AddComponent<RankingHandler>();
            Kit.Set(handler, "ranks", Enumerable.Range(0, 10).Select(i => Kit.Label("Badge" + i, handler).gameObject).ToArray());
            RankingStars strip = handler.gameObject.AddComponent<RankingStars>();
            Kit.Set(strip, "starsGroup", Enumerable.Range(0, 5).Select(g =>
            {
                GameObject group = Kit.Go("Group" + g, strip);
                for (int i = 0; i < 3 + g; i++)
                {
                    Kit.Go("Star" + i, group.transform).AddComponent<UISprite>();
                }
                return group;
            }).ToArray());
            return strip;
        });
        // 30 stars: rank 10, two stars into the 4-star ranks of the second band.
        GameObject[] badges = Of<GameObject[]>(stars.GetComponent<RankingHandler>(), "ranks");
        Assert.Equal(new[] { 2 }, Enumerable.Range(0, 10).Where(i => badges[i].activeSelf));
        Assert.Equal("10", badges[2].GetComponent<UILabel>().text);
        GameObject[] groups = Of<GameObject[]>(stars, "starsGroup");
        Assert.Equal(new[] { 1 }, Enumerable.Range(0, 5).Where(i => groups[i].activeSelf));
        Assert.Equal(new[] { "RANKING_Star_Full", "RANKING_Star_Full", "RANKING_Star_Full", "RANKING_Star_Empty" },
            groups[1].GetComponentsInChildren<UISprite>().Select(s => s.spriteName));
        Assert.Equal(10, GooglePlayManager.Instance.GetLeaderBoard("YOUR_LEADERBOARD_ID_RANK").PlayerScore.LongScore);
    }

    [Fact]
    public void G1_PopupsConfirmCancelCloseEscapeCheckPaymentAndBlockClosing()
    {
        GameStart.ToMainScreen(GameStart.NewFolder());
        Load("Popups", () => Scenes.Root());
        int yes = 0, no = 0;
        Modals.ShowQuestionPopup(() => yes++, () => no++, LangKeys.ConfirmExit);
        Press(Btn(Popup, "posBtn"));
        Modals.ShowQuestionPopup(() => yes++, () => no++, LangKeys.ConfirmExit);
        Press(Btn(Popup, "negBtn"));
        Assert.Equal((1, 1), (yes, no));
        Assert.False(Modals.Instance.isPopupOpen || Popup.gameObject.activeSelf);

        Modals.ShowWarning();
        EngineHost.Step();
        Press(Btn(Popup, "closeBtn"));
        Assert.False(Popup.gameObject.activeSelf);
        // Escape is ignored in the tutorial, and a blocked popup stays up.
        Modals.ShowWarning();
        Escape();
        Assert.True(Popup.gameObject.activeSelf);
        LocalSaveData.TutorialData.IsTutorialActive = false;
        Popup.CanBlockClose = true;
        Escape();
        Press(Btn(Popup, "closeBtn"));
        Assert.True(Popup.gameObject.activeSelf);
        Popup.CanBlockClose = false;
        Escape();
        Assert.False(Popup.gameObject.activeSelf);

        int paid = 0;
        Modals.ShowPaymentConfirmation(500, Currency.Gold, () => paid++);
        Press(Btn(Popup, "posBtn"));
        Modals.ShowPaymentConfirmation(501, Currency.Gold, () => paid++);
        Press(Btn(Popup, "posBtn"));
        Assert.Equal(1, paid);
        Assert.Equal(Localization.Get("NoGold"), Popup.GetBodyText());
        Assert.True(Modals.Instance.isPopupOpen);
    }

    [Fact]
    public void G2_TheBackKeyReturnsAlongThePanelsThenQuits()
    {
        GameObject main = null, shop = null;
        Load("Back", () =>
        {
            main = Kit.Go("Main");
            shop = Kit.Go("Shop");
            shop.SetActive(false);
            Kit.Go("PanelManager").AddComponent<ZalteLio.PanelManager>().panelsToRegister = new[] { main.AddComponent<UIPanel>(), shop.AddComponent<UIPanel>() };
            Kit.Go("Back").AddComponent<ReturnButton>().usePanelManager = true;
            return main;
        });
        ZalteLio.PanelManager.Open("Shop", main);
        Escape();
        Assert.True(main.activeSelf && !shop.activeSelf);
        Assert.False(EngineHost.QuitRequested);
        Escape();
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void G4_ClickSoundsKeepTheButtonsActionAndMusicFollowsTheScene()
    {
        GameStart.ToMainScreen(GameStart.NewFolder());
        LocalSaveData.TutorialData.IsTutorialActive = false;
        SoundManager sound = SoundManager.Instance;
        AudioSource music = Of<AudioSource>(sound, "musicSource");
        AudioClip menu = new AudioClip(), battle = new AudioClip();
        Kit.Set(sound, "musicMenu", menu);
        Kit.Set(sound, "matchmakingMusic", battle);

        EngineHost.LoadScene("Gameplay");
        Assert.Same(battle, music.clip);
        int clicks = 0;
        UIButton button = Load("Menu", () =>
        {
            UIButton b = Kit.Add<UIButton>("Button");
            EventDelegate.Set(b.onClick, () => clicks++);
            b.gameObject.AddComponent<SoundPlay>();
            return b;
        });
        Assert.Same(menu, music.clip);
        Assert.True(music.isPlaying && music.loop);
        Press(button);
        Assert.Equal(1, clicks);
    }
}
