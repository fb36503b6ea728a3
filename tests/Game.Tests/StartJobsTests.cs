/*
 * Drives the game from launch through the Loading and MainScreen scenes. It covers first-launch
 * defaults, the sign-in and account load with its progress label, retry popups while the backend
 * is offline, the outdated-build popup, the tutorial room on first play and the tap-to-start login
 * flow. Each test gets its own save folder from GameStart.NewFolder. GameStart.Launch, ToTapStart
 * and ToMainScreen bring the game to a known point in that folder, so a second launch in the same
 * test sees what the first one saved. The static helpers read the active scene, the current popup
 * with its body label, and the main screen view.
 */
using System.Collections.Generic;
using System.Linq;
using com.zaltelio.standards;
using GameSparks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartJobsTests
{
    /// <summary>
    /// The folder is held per test instance, so the two launches inside one test share saved data
    /// while separate tests never do.
    /// </summary>
    readonly string folder = GameStart.NewFolder();

    static string Scene => SceneManager.GetActiveScene().name;
    static PopupModal Popup => Singleton<Modals>.Instance.currentPopupModal;
    static string PopupText => Kit.Get<UILabel>(Popup, "bodyText").text;
    static MainScreenViewController View => Kit.Find<MainScreenViewController>();

    [Fact]
    public void FirstLaunchSavesTheDefaultsAndTheSystemLanguageAndASecondLaunchKeepsThem()
    {
        GameStart.Launch(folder);
        EngineHost.OperatingSystem = "Android OS 7.0 / API-24";
        EngineHost.SystemLanguage = SystemLanguage.Portuguese;
        EngineHost.LoadScene("Loading");
        Assert.True(LocalSaveData.LocalData.HasFirstAccess);
        Assert.Equal(1, LocalSaveData.LocalData.MusicVolume);
        Assert.True(LocalSaveData.LocalData.CanShowShadows);
        Assert.Equal(60, Application.targetFrameRate);
        // On first access a Portuguese system language is saved as Portuguese-BR, together with
        // the default volume, the shadow setting and a 60 fps target.
        Assert.Equal("Portuguese-BR", Localization.language);

        // The second launch reports a different OS and language, and the checks show that the
        // saved shadow setting and chosen language from the first launch are kept.
        GameStart.Launch(folder);
        EngineHost.OperatingSystem = "Android OS 5.0 / API-21";
        EngineHost.SystemLanguage = SystemLanguage.Spanish;
        EngineHost.LoadScene("Loading");
        Assert.True(LocalSaveData.LocalData.CanShowShadows);
        Assert.Equal("Portuguese-BR", LocalSaveData.LocalData.ChosenLanguage);
    }

    [Fact]
    public void LoadingSignsInLoadsTheAccountAndOpensTheMainScreenAndASecondStartLoadsTheSamePlayer()
    {
        GameStart.Launch(folder);
        EngineHost.LoadScene("Loading");
        UILabel progress = Kit.Find<LoadingScreen>().progressLabel;
        var shown = new List<string>();
        // The predicate records each distinct progress text seen while still in Loading, so a
        // label that holds one value for many frames is stored once. The wait ends when the intro
        // label shows the localized TapStart text, or fails after 30 seconds.
        Assert.True(EngineHost.RunUntil(() =>
        {
            if (Scene == "Loading" && shown.LastOrDefault() != progress.text)
                shown.Add(progress.text);
            return GameStart.Intro() != null && GameStart.Intro().text == Localization.Get("TapStart");
        }, 30));
        // The first recorded text is the label's value before progress began, so it is skipped,
        // then the next two steps are checked along with the last value before the scene changed.
        Assert.Equal(new[] { "25%", "50%" }, shown.Skip(1).Take(2));
        Assert.Equal("99%", shown.Last());
        Assert.Equal(500, LocalGameData.CurrencyData.Gold);
        Assert.Equal(10, LocalGameData.DeckData.DeckCards(0).Count());
        Assert.Equal(6, LocalGameData.HeroData.AllHeroes.Length);
        Assert.True(LocalGameData.BlacksmithData.ForgeList[0].IsUnlocked);
        Assert.Equal(999, LocalGameData.CaravanData.caravanSlots[2].HeroID);
        Assert.True(LocalGameData.GeneralData.FirstPlay);
        Assert.Equal(3, LocalGameData.MetaData.ForgeBoostersMetadata.Length);
        Assert.True(PhotonNetwork.connected);
        string user = LocalGameData.GeneralData.UserID;

        // The second start in the same folder is no longer a first play and keeps the same user
        // id; the backend's userId is compared when present, otherwise the local one.
        GameStart.ToMainScreen(folder);
        Assert.False(LocalGameData.GeneralData.FirstPlay);
        Assert.Equal(user, GSBackend.PlayerData.GetString("userId") ?? LocalGameData.GeneralData.UserID);
        // Still in the tutorial, the second start opens the tutorial's room too.
        Assert.Contains(EngineHost.Log, l => l == "HAS ROOM - SHOULD ACTIVATE SCENE");
    }

    [Fact]
    public void NoConnectionShowsRetryAndRetrySignsIn()
    {
        GameStart.Launch(folder);
        // With the backend offline the Loading scene cannot sign in, and after one second the
        // no-connection popup shows a Retry button that signs in once the backend is back.
        GSBackend.Offline = true;
        EngineHost.LoadScene("Loading");
        EngineHost.RunSeconds(1);
        Assert.Equal(Localization.Get("NoConnection"), PopupText);
        Assert.Equal(Localization.Get("Retry"), Kit.Get<UILabel>(Popup, "posBtnText").text);

        GSBackend.Offline = false;
        Kit.Click(Kit.Get<UIButton>(Popup, "posBtn"));
        Assert.True(EngineHost.RunUntil(() => Scene == "MainScreen", 30));
    }

    [Fact]
    public void APlayerDataErrorShowsRetryAndRetryLoadsTheData()
    {
        // ToTapStart creates an account in this folder first, so the relaunch signs in to an
        // existing player. The backend goes offline only after authentication, so the failure hits
        // the player data load rather than the sign-in.
        GameStart.ToTapStart(folder);
        GameStart.Launch(folder);
        EngineHost.LoadScene("Loading");
        Assert.True(EngineHost.RunUntil(() => GameSparks.Core.GS.Authenticated, 5));
        GSBackend.Offline = true;
        EngineHost.RunSeconds(1);
        Assert.Equal(Localization.Get("NoConnection"), PopupText);

        GSBackend.Offline = false;
        Kit.Click(Kit.Get<UIButton>(Popup, "posBtn"));
        Assert.True(EngineHost.RunUntil(() => Scene == "MainScreen", 30));
        Assert.Equal(6, LocalGameData.HeroData.AllHeroes.Length);
    }

    [Fact]
    public void AnOutdatedBuildShowsAPopupThatCannotCloseAndUpdateOpensTheStore()
    {
        GameStart.Launch(folder);
        EngineHost.LoadScene("Loading");
        // The loading screen's private version field is forced to -1 through Kit.Set, and the test
        // expects this to make the build count as outdated.
        Kit.Set(Kit.Get<GameVersion>(Kit.Find<LoadingScreen>(), "gameVersion"), "version", -1);
        Assert.True(EngineHost.RunUntil(() => Singleton<Modals>.Instance.isPopupOpen, 30));
        Assert.Equal(Localization.Get("GameOutdated"), PopupText);
        Assert.True(Popup.CanBlockClose);
        // Escape is held for five seconds of frames. The popup staying active and the scene
        // staying on Loading show that this popup cannot be dismissed.
        EngineHost.KeysDown.Add(KeyCode.Escape);
        EngineHost.RunSeconds(5);
        Assert.True(Popup.gameObject.activeSelf);
        Assert.Equal("Loading", Scene);

        Kit.Click(Kit.Get<UIButton>(Popup, "posBtn"));
        // The positive button opens only the game's store URL and nothing else.
        Assert.Equal(new[] { BatlURL.gameURL }, EngineHost.OpenedUrls);
    }

    [Fact]
    public void FirstPlayStartsTheTutorialInATutorialRoomBeforeTheSceneOpens()
    {
        GameStart.ToMainScreen(folder);
        Assert.True(Kit.Find<TutorialManager>());
        Assert.True(LocalSaveData.TutorialData.IsTutorialActive);
        Assert.Equal(0, LocalSaveData.TutorialData.TutorialPart);
        Assert.NotNull(PhotonNetwork.room);
        Assert.Contains(EngineHost.Log, l => l == "HAS ROOM - SHOULD ACTIVATE SCENE");
    }

    [Fact]
    public void SceneLoaderGoesThroughLoadingAndPassesStraightThroughOnceSignedIn()
    {
        GameStart.ToMainScreen(folder);
        SceneLoader.Load("Loading");
        // Once signed in, the Loading scene appears for one frame and then passes on to MainScreen
        // within three seconds.
        EngineHost.Step();
        Assert.Equal("Loading", Scene);
        Assert.True(EngineHost.RunUntil(() => Scene == "MainScreen", 3));
    }

    [Fact]
    public void TapToStartOpensTheLoginPanelWithoutANameAndChoosingANameOpensTheMenu()
    {
        GameStart.Launch(folder);
        EngineHost.LoadScene("Loading");
        Assert.True(EngineHost.RunUntil(() => Scene == "MainScreen", 30));
        GameObject loginPanel = Kit.Get<GameObject>(View, "loginPanel");
        UIButton tap = View.transform.Find("TapToStart").GetComponent<UIButton>();
        // While the intro label does not read TapStart the tap does not open the login panel;
        // setting that text by hand lets the next tap through.
        Kit.Click(tap);
        Assert.False(loginPanel.activeSelf);

        GameStart.Intro().text = Localization.Get("TapStart");
        Kit.Click(tap);
        Assert.True(loginPanel.activeSelf);
        Kit.Click(Kit.Get<GameObject>(View, "loginBox").transform.Find("BtnGuest"));
        UIButton login = Kit.Get<GameObject>(View, "chooseNameBox").transform.Find("BtnLogin").GetComponent<UIButton>();
        // Logging in with an empty name raises the PleaseChooseNick popup instead of closing the
        // panel.
        Kit.Click(login);
        Assert.Equal(Localization.Get("PleaseChooseNick"), PopupText);

        // Once a name is typed, the same login button closes the panel and the name box, saves the
        // player name and hides the title.
        Kit.Get<UIInput>(View, "nameInput").value = "Ana";
        Kit.Click(login);
        EngineHost.RunSeconds(1);
        Assert.False(loginPanel.activeSelf || Kit.Get<GameObject>(View, "chooseNameBox").activeInHierarchy);
        Assert.Equal("Ana", LocalGameData.PersonalData.PlayerName);
        Assert.False(Kit.Get<GameObject>(View, "titleContainer").activeSelf);
    }

    [Fact]
    public void TapToStartWithASavedNameSlidesTheTitleAwayAndTheSceneButtonsOpenTheirScenes()
    {
        GameStart.ToMainScreen(folder);
        // The display name is set on the backend between the two ToMainScreen calls, so the second
        // start loads a player who already has a name and skips the login panel.
        new GameSparks.Api.Requests.ChangeUserDetailsRequest().SetDisplayName("Ana").Send(null);
        GameStart.ToMainScreen(folder);
        Kit.Click(View.transform.Find("TapToStart"));
        EngineHost.RunSeconds(1);
        Assert.False(Kit.Get<GameObject>(View, "loginPanel").activeSelf);
        Assert.False(Kit.Get<GameObject>(View, "titleContainer").activeSelf);

        Kit.Click(View.transform.Find("BtnTavern"));
        EngineHost.Step();
        Assert.Equal("Tavern", Scene);
        GameStart.ToMainScreen(folder);
        // Gameplay is reached by way of the Loading scene, which is active one frame after the
        // click.
        Kit.Click(View.transform.Find("BtnGameplay"));
        EngineHost.Step();
        Assert.Equal("Loading", Scene);
        Assert.True(EngineHost.RunUntil(() => Scene == "Gameplay", 5));
    }
}
