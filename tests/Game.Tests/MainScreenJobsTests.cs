/*
 * Drives the main menu through its buttons, settings, popups and back key, and checks UI state,
 * saved data and what the engine host recorded. The helpers at the top build common states:
 * GameStart puts a save folder on the tap-start or main screen, and Menu adds a logged-in,
 * past-tutorial player. Press and Escape feed input and then run simulated time, so tweens and
 * callbacks settle before the asserts. Kit.Get reads controller fields by name, so the strings
 * here must match those fields.
 */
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
        string folder = GameStart.PastTutorial();
        GameStart.ToMainScreen(folder);
        MainScreenViewController view = Kit.Find<MainScreenViewController>();
        Kit.Get<UIInput>(view, "nameInput").value = "Ann";
        // Logging in with the name typed into nameInput; the second of simulated time lets the
        // login reply arrive before callers read the menu.
        view.OnClickedLogin();
        EngineHost.RunSeconds(1);
        return folder;
    }

    internal static void Press(Component c)
    {
        Kit.Click(c);
        // Every test asserts right after Press, so the half second is what lets deferred handlers
        // and animations finish first.
        EngineHost.RunSeconds(0.5f);
    }

    internal static void Escape()
    {
        // The key is added to the held keys and then read by the back handlers during the half
        // second that follows.
        EngineHost.KeysDown.Add(KeyCode.Escape);
        EngineHost.RunSeconds(0.5f);
    }

    internal static T Of<T>(Component c, string field) => Kit.Get<T>(c, field);
    internal static UIButton Btn(Component c, string field) => Kit.Get<UIButton>(c, field);
    /// <summary>
    /// Read anew on each use, because the current popup can change between presses.
    /// </summary>
    internal static PopupModal Popup => Modals.Instance.currentPopupModal;
    internal static string Bar(string label) => Of<UILabel>(Kit.Find<HeadingUI>(), label).text;
    static ConfigViewController Config => Kit.Find<ConfigViewController>();
    static UIButton Setting(string field) => Btn(Config, field);
    /// <summary>
    /// Finds the child by name; a missing child or one without a UIButton ends in a
    /// NullReferenceException.
    /// </summary>
    static UIButton In(GameObject parent, string name) => parent.transform.Find(name).GetComponent<UIButton>();

    /// <summary>
    /// Registers a scene whose setup runs build, loads it and steps once so that setup has run; the
    /// result is default if the scene was never built.
    /// </summary>
    static T Load<T>(string scene, Func<T> build)
    {
        T made = default(T);
        EngineHost.RegisterScene(scene, () => made = build());
        EngineHost.LoadScene(scene);
        EngineHost.Step();
        return made;
    }

    [Fact]
    public void FacebookSignInFromTheLoginBoxAndFromSettings()
    {
        GameStart.ToTapStart(GameStart.NewFolder());
        MainScreenViewController view = Kit.Find<MainScreenViewController>();
        view.ActivateLoginPanel();
        Assert.True(Of<GameObject>(view, "loginPanel").activeSelf);
        int rewardsWin = LocalGameData.GeneralData.RewardsWin;
        // Feeds general data holding five wins and an old refresh time; the assert after the
        // Facebook press expects the count captured on the line before, not five.
        LocalGameData.GeneralData.FromGSData("general", General(5, "2000-01-01T00:00:00Z"));

        Press(Btn(view, "btnFB"));
        // Facebook sign-in moves the login panel on to choosing a name, and the player name stays
        // "Local" until one is chosen.
        Assert.True(Of<GameObject>(view, "chooseNameBox").activeSelf);
        Assert.False(Of<GameObject>(view, "loginBox").activeSelf);
        Assert.Equal(rewardsWin, LocalGameData.GeneralData.RewardsWin);
        Assert.Equal("Local", LocalGameData.PersonalData.PlayerName);

        // Settings has its own Facebook button; fbOn is the object that shows the linked state.
        Press(Setting("btnConfig"));
        Press(Setting("btnFB"));
        Assert.True(Of<GameObject>(Config, "fbOn").activeSelf);
    }

    [Fact]
    public void GooglePlaySignInSwapsTheButtonsAndOpensBoards()
    {
        GameStart.ToTapStart(GameStart.NewFolder());
        EngineHost.RunSeconds(0.5f);
        MainScreenViewController view = Kit.Find<MainScreenViewController>();
        Assert.True(Btn(view, "btnServicesLogin").gameObject.activeSelf);
        Assert.False(Btn(view, "btnLeaderboard").gameObject.activeSelf);

        Press(Btn(view, "btnServicesLogin"));
        Assert.False(Btn(view, "btnServicesLogin").gameObject.activeSelf);
        Assert.True(Btn(view, "btnLeaderboard").gameObject.activeSelf && Btn(view, "btnAchievements").gameObject.activeSelf);
        // GPSigned in PlayerPrefs keeps the sign-in for a later start, which the language test
        // relies on after its restart.
        Assert.Equal(1, PlayerPrefs.GetInt("GPSigned"));
        Press(Btn(view, "btnLeaderboard"));
        Press(Btn(view, "btnAchievements"));
        // Boards and achievements open native screens, which the test host only writes to its log.
        Assert.Contains("GooglePlayManager.ShowLeaderBoardsUI", EngineHost.Log);
        Assert.Contains("GooglePlayManager.ShowAchievementsUI", EngineHost.Log);
    }

    [Fact]
    public void SettingsOpenAndBackClosesTheInnermostPopupThenAsksToQuit()
    {
        Menu();
        MainScreenViewController view = Kit.Find<MainScreenViewController>();
        ConfigViewController config = Config;
        Press(Setting("btnConfig"));
        Assert.True(config.ConfigPopup.activeSelf && config.CloseOverlay.activeSelf);
        Assert.Equal(1, config.OpenedPanel);
        Press(In(config.ConfigPopup, "BtnChangeName"));
        Press(Setting("btnCredits"));

        // Each close press shuts only the innermost popup: credits first, then change name, then
        // settings together with its overlay.
        Press(Setting("btnConfigClose"));
        Assert.False(config.CreditsPopup.activeSelf);
        Assert.Equal(1, config.OpenedPanel);
        Assert.True(config.ChangeNamePopup.activeSelf);
        Press(Setting("btnConfigClose"));
        Assert.False(config.ChangeNamePopup.activeSelf);
        Assert.True(config.ConfigPopup.activeSelf);
        Press(Setting("btnConfigClose"));
        Assert.False(config.ConfigPopup.activeSelf || config.CloseOverlay.activeSelf);

        // With no popup left, back asks to quit; the negative answer keeps the game running.
        Press(Btn(Kit.Find<HeadingUI>(), "btnBack"));
        Assert.Equal(Localization.Get("ConfirmExit"), Popup.GetBodyText());
        Press(Btn(Popup, "negBtn"));
        // The next back asks again, and the question stays up.
        Escape();
        Assert.True(Popup.gameObject.activeSelf);
        Assert.Equal(Localization.Get("ConfirmExit"), Popup.GetBodyText());
        Assert.False(EngineHost.QuitRequested);
        // Only the positive answer sets the quit request.
        Press(Btn(Popup, "posBtn"));
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void SoundAndMusicSwitchThroughSoundManagerAndStaySaved()
    {
        string folder = GameStart.NewFolder();
        GameStart.ToMainScreen(folder);
        // Each switch goes through SoundManager and its UIToggle shows the new state; music off
        // also saves a volume of 0.
        Press(Setting("btnSound"));
        Assert.False(SoundManager.Instance.IsSFXActive);
        Assert.False(Setting("btnSound").GetComponent<UIToggle>().value);
        Press(Setting("btnMusic"));
        Assert.False(SoundManager.Instance.IsMusicActive);
        Assert.Equal(0f, LocalSaveData.LocalData.MusicVolume);

        // Reopening the main screen from the same folder reads both switches back from the save.
        GameStart.ToMainScreen(folder);
        Assert.False(SoundManager.Instance.IsSFXActive || SoundManager.Instance.IsMusicActive);
        Assert.False(Setting("btnMusic").GetComponent<UIToggle>().value);
        Press(Setting("btnMusic"));
        Assert.True(SoundManager.Instance.IsMusicActive);
        // Turning music on again puts the music source back at full volume.
        Assert.Equal(1f, Of<AudioSource>(SoundManager.Instance, "musicSource").volume);
    }

    [Fact]
    public void BatterySavingSetsTheFrameRateAndStaysSaved()
    {
        string folder = GameStart.NewFolder();
        GameStart.ToMainScreen(folder);
        // 60 frames per second is the default; battery saving sets 30, and the choice is read back
        // after a reload.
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

    // Fights from the main screen: whether the player's heroes stand with their shadows.
    static bool[] BattleShadows()
    {
        // Once the battle is running, the allies are the player's heroes, and each one's shadow
        // object is read.
        GameplayScene.Fight();
        return TargetManager.GetAllies().Select(s => s.heroModel.GetComponent<HeroView>().heroShadowTransform.gameObject.activeSelf).ToArray();
    }

    [Fact]
    public void ShadowsAreSavedAndShownOnTheHeroes()
    {
        string folder = GameStart.PastTutorial();
        GameStart.ToMainScreen(folder);
        Assert.False(LocalSaveData.LocalData.CanShowShadows);
        // Shadows are off by default, even for a player past the tutorial.
        Assert.DoesNotContain(true, BattleShadows());

        GameStart.ToMainScreen(folder);
        Press(Setting("btnShadow"));
        Assert.True(LocalSaveData.LocalData.CanShowShadows);
        GameStart.ToMainScreen(folder);
        Assert.True(Setting("btnShadow").GetComponent<UIToggle>().value);
        Assert.DoesNotContain(false, BattleShadows());
    }

    [Fact]
    public void LanguageCyclesThroughFourLanguagesAppliedAndKeptWithTheGooglePlaySignIn()
    {
        string folder = GameStart.NewFolder();
        GameStart.ToMainScreen(folder);
        Press(Setting("btnLanguage"));
        // One press moves from the default language to Portuguese-BR and localizes text at once.
        Assert.Equal("Portuguese-BR", Localization.language);
        Assert.Equal("Configurações", Localization.Get("Settings"));
        Press(Btn(Kit.Find<MainScreenViewController>(), "btnServicesLogin"));
        // The player closes the game, which writes the PlayerPrefs.
        EngineHost.Quit();

        GameStart.ToMainScreen(folder);
        Assert.Equal("Configurações", Localization.Get("Settings"));
        Assert.True(Btn(Kit.Find<MainScreenViewController>(), "btnLeaderboard").gameObject.activeSelf);
        List<string> seen = new List<string>();
        // Four more presses pass through every language and end on Portuguese-BR again, so the
        // cycle has exactly four entries, each saved as ChosenLanguage.
        for (int i = 0; i < 4; i++)
        {
            Press(Setting("btnLanguage"));
            seen.Add(LocalSaveData.LocalData.ChosenLanguage);
        }
        Assert.Equal(new[] { "Espanol-ES", "Russian", "English", "Portuguese-BR" }, seen);
        Assert.Equal("Portuguese-BR", Localization.language);
    }

    [Fact]
    public void CreditsRollUntilDragged()
    {
        GameStart.ToMainScreen(GameStart.NewFolder());
        Press(Setting("btnCredits"));
        Assert.True(Config.CreditsPopup.activeSelf);
        UIScrollView credits = Of<UIScrollView>(Config, "creditsSV");
        // The credits roll by themselves, so clipOffset.y falls over the next second.
        float start = credits.panel.clipOffset.y;
        EngineHost.RunSeconds(1);
        Assert.True(credits.panel.clipOffset.y < start);

        // After a drag the roll stops: the offset does not change in the second that follows.
        credits.gameObject.SendMessage("OnDrag", new Vector2(0f, 10f));
        float dragged = credits.panel.clipOffset.y;
        EngineHost.RunSeconds(1);
        Assert.Equal(dragged, credits.panel.clipOffset.y);
    }

    [Fact]
    public void RenameFromSettingsWarnsOnAnEmptyName()
    {
        string folder = Menu();
        GameObject popup = Config.ChangeNamePopup;
        Press(Setting("btnConfig"));
        Press(In(Config.ConfigPopup, "BtnChangeName"));
        // The input starts with the current name, Ann from Menu.
        UIInput input = popup.GetComponentInChildren<UIInput>();
        Assert.True(popup.activeSelf);
        Assert.Equal("Ann", input.value);

        // An empty name is refused with a warning popup and the rename box stays open.
        input.value = "";
        Press(In(popup, "BtnConfirm"));
        Assert.Equal(Localization.Get("PleaseChooseNick"), Popup.GetBodyText());
        Assert.True(popup.activeSelf);

        input.value = "Bob";
        Press(In(popup, "BtnConfirm"));
        Assert.False(popup.activeSelf);
        // The new name is checked after a reload, so it must have been saved.
        GameStart.ToMainScreen(folder);
        Assert.Equal("Bob", LocalGameData.PersonalData.PlayerName);
    }

    [Fact]
    public void StudioLinksOpenTheirUrls()
    {
        GameStart.ToMainScreen(GameStart.NewFolder());
        Press(Setting("btnConfig"));
        foreach (OpenZalteLioLink link in Config.ConfigPopup.GetComponentsInChildren<OpenZalteLioLink>())
        {
            Kit.Click(link);
        }
        // Links open in the order they are found in the settings popup: the more-games page, then
        // Facebook, then Twitter.
        Assert.Equal(new[] { ZalteLio_URLs.MoreGamesURL, ZalteLio_URLs.Facebook, ZalteLio_URLs.Twitter }, EngineHost.OpenedUrls);
    }

    /// <summary>
    /// Whether the named alert icon of the main screen's alert controller is showing.
    /// </summary>
    static bool Alert(string icon) => Of<GameObject>(Kit.Find<MainScreenAlertController>(), icon).activeSelf;

    [Fact]
    public void BuildingAlertsShowOutsideTheTutorial()
    {
        GameStart.ToMainScreen(GameStart.NewFolder());
        // A new save is still in the tutorial, where no building alerts show.
        Assert.False(Alert("caravanAlertIcon") || Alert("blacksmithAlertIcon"));

        GameStart.ToMainScreen(GameStart.PastTutorial());
        // A new caravan since the last visit, and an idle forge.
        Assert.True(Alert("caravanAlertIcon") && Alert("blacksmithAlertIcon"));
        // A visit to the caravan, left by the top bar's back.
        Press(GameObject.Find("BtnCaravan").GetComponent<UIButton>());
        Press(Btn(Kit.Find<HeadingUI>(), "btnBack"));
        // Back from the caravan loads the main screen again; up to 30 is allowed for that, then
        // one step lets the alerts update.
        Assert.True(EngineHost.RunUntil(() => Kit.Find<MainScreenAlertController>() != null, 30));
        EngineHost.Step();
        Assert.False(Alert("caravanAlertIcon"));
    }

    [Fact]
    public void TheTopBarFollowsEveryCurrencyReply()
    {
        GameStart.ToTapStart(GameStart.NewFolder());
        // Before login the bar shows no gold and the store button is disabled.
        Assert.Equal("0", Bar("gold"));
        Assert.False(Btn(Kit.Find<HeadingUI>(), "btnStore").isEnabled);

        GameStart.ToMainScreen(GameStart.PastTutorial());
        Kit.Find<MainScreenViewController>().ScrollDown();
        EngineHost.RunSeconds(1);
        // 540 gold and 20 diamonds is the past-tutorial balance; AddGold(100) gives 640 and
        // RemoveDiamond(5) gives 15, on the bar and in the backend balance alike.
        Assert.Equal("540", Bar("gold"));
        Assert.Equal("20", Bar("diamond"));
        LocalGameData.CurrencyData.AddGold(100);
        LocalGameData.CurrencyData.RemoveDiamond(5);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal("640", Bar("gold"));
        Assert.Equal("15", Bar("diamond"));
        Assert.Equal(15, GSBackend.PlayerData.GetGSData("balance").GetInt("diamond"));
    }

    [Fact]
    public void TheBackKeyRunsTheScreensBackOutsideTheTutorialAndNotOverAPopup()
    {
        GameStart.ToMainScreen(GameStart.NewFolder());
        Press(Setting("btnConfig"));
        // Inside the tutorial the back key is ignored, so settings stays open.
        Escape();
        Assert.True(Config.ConfigPopup.activeSelf);

        GameStart.ToMainScreen(GameStart.PastTutorial());
        Press(Setting("btnConfig"));
        Escape();
        Assert.False(Config.ConfigPopup.activeSelf);
        // With settings closed, the next back asks to quit.
        Escape();
        Assert.Equal(Localization.Get("ConfirmExit"), Popup.GetBodyText());
        // While a popup is open the key closes it and does not also go back.
        Escape();
        Assert.False(Modals.Instance.isPopupOpen);
        Assert.False(EngineHost.QuitRequested);
    }

    [Fact]
    public void RewardedVideoGivesGoldThenWaitsFiveMinutes()
    {
        Menu();
        // The video button waits for VideoRewardTime; setting it one second in the past and
        // reloading the menu enables it.
        Assert.False(Btn(Kit.Find<HeadingUI>(), "btnVideo").isEnabled);
        LocalSaveData.LocalData.VideoRewardTime = DateTime.UtcNow.AddSeconds(-1);
        EngineHost.LoadScene("MainScreen");
        EngineHost.RunSeconds(1);
        UIButton video = Btn(Kit.Find<HeadingUI>(), "btnVideo");
        Assert.True(video.isEnabled);

        // TestNoFill leaves no ad ready, so confirming reports VideoNotReady; Fetch readies one,
        // and TestCutShortNextVideo makes it end early with no gold given.
        Heyzap.HZIncentivizedAd.TestNoFill();
        Press(video);
        Press(Btn(Popup, "posBtn"));
        Assert.Equal(Localization.Get("VideoNotReady"), Popup.GetBodyText());
        Heyzap.HZIncentivizedAd.Fetch();
        Heyzap.HZIncentivizedAd.TestCutShortNextVideo();
        Press(video);
        Press(Btn(Popup, "posBtn"));
        Assert.Equal(Localization.Get("VideoInterrupted"), Popup.GetBodyText());
        Assert.Equal("540", Bar("gold"));

        // A full video adds 30 gold, 540 to 570, disables the button and moves the next reward
        // time five minutes ahead.
        Press(video);
        Press(Btn(Popup, "posBtn"));
        Assert.Equal(Localization.Get("VideoCongratulations"), Popup.GetBodyText());
        Assert.Equal("570", Bar("gold"));
        Assert.False(video.isEnabled);
        // The 4.9 to 5 minute window allows for the time that ran during the presses.
        Assert.InRange((LocalSaveData.LocalData.VideoRewardTime - DateTime.UtcNow).TotalMinutes, 4.9, 5);
    }

    /// <summary>
    /// Copies the backend's current general section and overrides the win count and last refresh
    /// time; the count is stored as a double.
    /// </summary>
    static GSData General(int rewardsWin, string lastRefresh) => new GSData(new Dictionary<string, object>
    {
        ["general"] = new Dictionary<string, object>(GSBackend.PlayerData.GetGSData("general").BaseData) { ["rewardsWin"] = (double)rewardsWin, ["rewardsLastRefresh"] = lastRefresh }
    });

    [Fact]
    public void DailyRewardTrackNameAndCountdownRefreshedWhenItRunsOut()
    {
        Menu();
        // The track as left by two wins on an earlier day.
        LocalGameData.GeneralData.FromGSData("general", General(2, "2000-01-01T00:00:00Z"));
        EngineHost.LoadScene("MainScreen");
        EngineHost.Step();
        RewardsHandler rewards = Kit.Find<RewardsHandler>();
        GameObject[] doneSprites = Of<GameObject[]>(rewards, "doneSprites");
        UILabel[] amounts = Of<UILabel[]>(rewards, "rewardsLabels");
        Assert.Equal("Ann", Of<UILabel>(rewards, "nameLabel").text);
        // The first four reward amounts of the track.
        Assert.Equal(new[] { "20", "40", "60", "1" }, amounts.Take(4).Select(l => l.text));
        // Two wins mark the first two rewards done; the next reward is white and the one after it
        // grey.
        Assert.True(doneSprites[0].activeSelf && doneSprites[1].activeSelf && !doneSprites[2].activeSelf);
        Assert.Equal(Color.white, amounts[2].color);
        Assert.Equal(Color.grey, amounts[3].color);

        // Within 16 seconds the stale track runs out and is refreshed, leaving a count of 1.
        EngineHost.RunSeconds(16);
        Assert.Equal(1, LocalGameData.GeneralData.RewardsWin);
        // The backend refreshed the track when the shared player was made, earlier in the run.
        Assert.StartsWith("23:", Of<UILabel>(rewards, "rewardTime").text);
        // The refresh takes today's count from the backend (the tutorial battle's win); the
        // checkmarks and the colours follow it.
        Assert.Equal(new[] { true, false, false }, doneSprites.Take(3).Select(d => d.activeSelf));
        Assert.Equal(new[] { Color.white, Color.white, Color.grey }, amounts.Take(3).Select(l => l.color));

        // Hidden and shown again, the track still counts down and refreshes when it runs out.
        rewards.gameObject.SetActive(false);
        // One step while hidden; the track is set back to two stale wins before it is shown again.
        EngineHost.Step();
        LocalGameData.GeneralData.FromGSData("general", General(2, "2000-01-01T00:00:00Z"));
        rewards.gameObject.SetActive(true);
        EngineHost.RunSeconds(1);
        Assert.Equal(1, LocalGameData.GeneralData.RewardsWin);
    }

    [Fact]
    public void RankBadgeAndStarsFromTheRankingData()
    {
        string folder = GameStart.NewFolder();
        GameStart.ToMainScreen(folder);
        ((IDictionary<string, object>)GSBackend.PlayerData.BaseData["ranking"])["stars"] = 30.0;
        // The stars were written straight into the backend's ranking data; Refresh brings them
        // into the local data before the screen is reloaded.
        LocalGameData.CurrencyData.Refresh();
        EngineHost.RunSeconds(0.5f);
        GameStart.ToMainScreen(folder);
        // Signed in to Google Play, the menu posts the rank when it next opens.
        Press(Btn(Kit.Find<MainScreenViewController>(), "btnServicesLogin"));
        EngineHost.LoadScene("MainScreen");
        EngineHost.RunSeconds(0.5f);
        RankingStars stars = Kit.Find<RankingStars>();
        // 30 stars: rank 10, two stars into the 4-star ranks of the second band.
        GameObject[] badges = Of<GameObject[]>(stars.GetComponent<RankingHandler>(), "ranks");
        // Of ten badges only index 2 shows, labelled rank 10; of five star groups only index 1
        // shows, with three full stars and one empty.
        Assert.Equal(new[] { 2 }, Enumerable.Range(0, 10).Where(i => badges[i].activeSelf));
        Assert.Equal("10", badges[2].GetComponent<UILabel>().text);
        GameObject[] groups = Of<GameObject[]>(stars, "starsGroup");
        Assert.Equal(new[] { 1 }, Enumerable.Range(0, 5).Where(i => groups[i].activeSelf));
        Assert.Equal(new[] { "RANKING_Star_Full", "RANKING_Star_Full", "RANKING_Star_Full", "RANKING_Star_Empty" },
            groups[1].GetComponentsInChildren<UISprite>().Select(s => s.spriteName));
        // The rank, not the star count, is what goes to the leaderboard.
        Assert.Equal(10, GooglePlayManager.Instance.GetLeaderBoard("YOUR_LEADERBOARD_ID_RANK").PlayerScore.LongScore);
    }

    [Fact]
    public void PopupsConfirmCancelCloseEscapeCheckPaymentAndBlockClosing()
    {
        GameStart.ToMainScreen(GameStart.NewFolder());
        // Loads a scene built by Scenes.Root for the popup tests.
        Load("Popups", () => Scenes.Root());
        int yes = 0, no = 0;
        Modals.ShowQuestionPopup(() => yes++, () => no++, LangKeys.ConfirmExit);
        Press(Btn(Popup, "posBtn"));
        Modals.ShowQuestionPopup(() => yes++, () => no++, LangKeys.ConfirmExit);
        Press(Btn(Popup, "negBtn"));
        // Each answer runs its own callback once and closes the popup.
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
        GameStart.ToMainScreen(GameStart.PastTutorial());
        Modals.ShowWarning();
        EngineHost.Step();
        // With CanBlockClose set, neither Escape nor the close button hides the popup; once it is
        // cleared, Escape closes it.
        Popup.CanBlockClose = true;
        Escape();
        Press(Btn(Popup, "closeBtn"));
        Assert.True(Popup.gameObject.activeSelf);
        Popup.CanBlockClose = false;
        Escape();
        Assert.False(Popup.gameObject.activeSelf);

        int paid = 0;
        // 540 is the whole past-tutorial balance and is paid; 541 is one more, so the callback is
        // skipped and a NoGold popup stays open.
        Modals.ShowPaymentConfirmation(540, Currency.Gold, () => paid++);
        Press(Btn(Popup, "posBtn"));
        Modals.ShowPaymentConfirmation(541, Currency.Gold, () => paid++);
        Press(Btn(Popup, "posBtn"));
        Assert.Equal(1, paid);
        Assert.Equal(Localization.Get("NoGold"), Popup.GetBodyText());
        Assert.True(Modals.Instance.isPopupOpen);
    }

    [Fact]
    public void TheNoMoneyPopupsShopButtonLeavesTheStoreOpenAsAPopup()
    {
        GameStart.ToMainScreen(GameStart.NewFolder());
        Modals.ShowNoMoneyPopup(LangKeys.NoGold);
        // The negative button of the no-money popup opens the store as a popup, so isPopupOpen
        // stays true.
        Press(Btn(Popup, "negBtn"));
        Assert.True(Modals.Instance.StorePopupGO.activeSelf && Modals.Instance.isPopupOpen);
    }

    [Fact]
    public void TheBackKeyReturnsAlongThePanelsThenQuits()
    {
        GameObject main = null, shop = null;
        Load("Back", () =>
        {
            main = Kit.Go("Main");
            shop = Kit.Go("Shop");
            shop.SetActive(false);
            // Both panels are registered, and the ReturnButton goes back through PanelManager.
            Kit.Go("PanelManager").AddComponent<ZalteLio.PanelManager>().panelsToRegister = new[] { main.AddComponent<UIPanel>(), shop.AddComponent<UIPanel>() };
            Kit.Go("Back").AddComponent<ReturnButton>().usePanelManager = true;
            return main;
        });
        // Opening Shop from Main keeps Main for the way back: the first Escape returns to it, and
        // the second, with nothing left to return to, quits.
        ZalteLio.PanelManager.Open("Shop", main);
        Escape();
        Assert.True(main.activeSelf && !shop.activeSelf);
        Assert.False(EngineHost.QuitRequested);
        Escape();
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void ClickSoundsKeepTheButtonsActionAndMusicFollowsTheScene()
    {
        GameStart.ToMainScreen(GameStart.PastTutorial());
        SoundManager sound = SoundManager.Instance;
        AudioSource music = Of<AudioSource>(sound, "musicSource");
        // The music source changes clip with the scene: menu music, matchmaking music in the
        // arena, then menu music again for the scene named Menu.
        Assert.Equal("musicMenu", music.clip.name);
        GameplayScene.Arena();
        Assert.Equal("matchmakingMusic", music.clip.name);
        int clicks = 0;
        UIButton button = Load("Menu", () =>
        {
            UIButton b = Kit.Add<UIButton>("Button");
            EventDelegate.Set(b.onClick, () => clicks++);
            // SoundPlay is added after the click handler is set, and the press must still run that
            // handler once.
            b.gameObject.AddComponent<SoundPlay>();
            return b;
        });
        Assert.Equal("musicMenu", music.clip.name);
        Assert.True(music.isPlaying && music.loop);
        Press(button);
        Assert.Equal(1, clicks);
    }
}
