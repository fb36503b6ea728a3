// The scenes the start goes through, holding the objects and fields the game's scripts look up.
using System.Linq;
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        GamePrefabs.Register();
        EngineHost.RegisterScene("Loading", Loading);
        EngineHost.RegisterScene("MainScreen", MainScreen);
        DeckScreen.Register();
        Tavern.Register();
        Blacksmith.Register();
        Caravan.Register();
        Gameplay.Register();
    }

    /// <summary>
    /// The NGUI root every popup is created under.
    /// </summary>
    public static UIRoot Root() => Kit.Go("UI Root").AddComponent<UIRoot>();

    /// <summary>
    /// The top bar of a menu screen, its back button bound to the screen's own exit.
    /// </summary>
    public static HeadingUI Heading(UIRoot root, MonoBehaviour screen, string exit)
    {
        HeadingUI heading = Kit.Add<HeadingUI>("HeadingUI", root);
        Kit.Set(heading, "btnBackCallback", new EventDelegate(screen, exit));
        Kit.Label("Label", Kit.Get<UIButton>(heading, "btnStore"), Localization.Get("Store"));
        return heading;
    }

    static void Loading()
    {
        UIRoot root = Root();
        LoadingScreen screen = Kit.Add<LoadingScreen>("LoadingScreen", root);
        screen.progressBar = Kit.Go("ProgressBar", root).AddComponent<UIProgressBar>();
        Kit.Go("Photon").AddComponent<ConnectAndJoinRandom>();
        // The objects kept across loads come with the first Loading scene only.
        if (Object.FindObjectOfType<SoundManager>() == null)
        {
            GameObject gameSparks = Kit.Go("GameSparks");
            gameSparks.AddComponent<GameSparksConnection>();
            gameSparks.AddComponent<DontDestroyOnLoad>();
            // Google Play signs in from the main screen: by a tap, or by itself once a sign-in is remembered.
            GameObject platform = Kit.Go("GamePlatform");
            platform.AddComponent<com.zaltelio.standards.GamePlatform>().autoInit = false;
            platform.AddComponent<DontDestroyOnLoad>();
            SoundManager sound = Kit.Add<SoundManager>("SoundManager");
            sound.gameObject.AddComponent<DontDestroyOnLoad>();
            Kit.Set(sound, "musicSource", sound.gameObject.AddComponent<AudioSource>());
            Kit.Set(sound, "sfxSource", sound.gameObject.AddComponent<AudioSource>());
            // Placeholder clips, named and with no sound data.
            foreach (string clip in new[] { "musicMenu", "musicBattle", "soundVictory", "soundDefeat", "matchmakingMusic", "coinSound" })
            {
                Kit.Set(sound, clip, new AudioClip { name = clip });
            }
        }
    }

    static void MainScreen()
    {
        UIRoot root = Root();
        MainScreenManager manager = Kit.Go("MainScreenManager").AddComponent<MainScreenManager>();
        MainScreenViewController view = Kit.Go("MainView", root).AddComponent<MainScreenViewController>();
        ConfigViewController config = Kit.Go("Config", root).AddComponent<ConfigViewController>();
        view.configController = config;
        manager.mainViewController = view;
        manager.model = Kit.Go("MainModel").AddComponent<MainScreenModel>();
        Kit.Set(view, "titleContainer", Kit.Go("Title", view).AddComponent<UIWidget>().gameObject);
        string[] scenes = { "Tavern", "DeckScreen", "Blacksmith", "Caravan", "Gameplay" };
        UIButton[] buttons = new UIButton[scenes.Length];
        for (int i = 0; i < scenes.Length; i++)
        {
            buttons[i] = Kit.Add<UIButton>("Btn" + scenes[i], view);
            buttons[i].gameObject.AddComponent<LoadScene>().sceneToLoad = scenes[i];
        }
        Kit.Set(view, "sceneBtns", buttons);
        // The building alerts sit on the caravan's and the blacksmith's buttons.
        MainScreenAlertController alerts = Kit.Go("Alerts", view).AddComponent<MainScreenAlertController>();
        Kit.Set(alerts, "caravanAlertIcon", Kit.Go("Alert", buttons[3]));
        Kit.Set(alerts, "blacksmithAlertIcon", Kit.Go("Alert", buttons[2]));
        // The sign-in box and the name box (with its input) are inside the login panel.
        GameObject loginPanel = Kit.Go("loginPanel", view);
        GameObject chooseNameBox = Kit.Go("chooseNameBox", loginPanel.transform);
        Kit.Set(view, "loginPanel", loginPanel);
        Kit.Set(view, "loginBox", Kit.Go("loginBox", loginPanel.transform));
        Kit.Set(view, "chooseNameBox", chooseNameBox);
        Kit.Set(view, "nameInput", Kit.Go("nameInput", chooseNameBox.transform).AddComponent<UIInput>());
        // The buttons the scene itself wires: a tap on the title, and the nickname's confirm button.
        EventDelegate.Set(Kit.Add<UIButton>("TapToStart", view).onClick, new EventDelegate(view, "ActivateLoginPanel"));
        Kit.Wire(view);
        Ranking(Kit.Get<GameObject>(view, "panelRank"));
        Rewards(Kit.Add<RewardsHandler>("Rewards", view));
        EventDelegate.Set(Kit.Add<UIButton>("BtnGuest", Kit.Get<GameObject>(view, "loginBox").transform).onClick, new EventDelegate(view, "DeactivateLoginPanel"));
        EventDelegate.Set(Kit.Add<UIButton>("BtnLogin", Kit.Get<GameObject>(view, "chooseNameBox").transform).onClick, new EventDelegate(view, "OnClickedLogin"));
        Kit.Get<GameObject>(view, "loginPanel").SetActive(false);
        Kit.Get<GameObject>(view, "chooseNameBox").SetActive(false);
        foreach (string toggle in new[] { "btnSound", "btnMusic", "btnBattery", "btnShadow" })
        {
            Kit.Set(config, toggle, Kit.Go(toggle, config).AddComponent<UIToggle>().gameObject.AddComponent<UIButton>());
        }
        Kit.Set(config, "creditsSV", Kit.Go("Credits", config).AddComponent<UIScrollView>());
        Kit.Get<UIScrollView>(config, "creditsSV").gameObject.AddComponent<UIPanel>();
        Kit.Wire(config);
        // The settings' change-name button opens its popup with the name filled in; the popup's confirm
        // button sends the input's name. The studio links sit beside them.
        UIInput nameInput = Kit.Go("NameInput", config.ChangeNamePopup.transform).AddComponent<UIInput>();
        UIButton changeName = Kit.Add<UIButton>("BtnChangeName", config.ConfigPopup.transform);
        ActivateDeactivateGOButton opens = changeName.gameObject.AddComponent<ActivateDeactivateGOButton>();
        opens.activate = new[] { config.ChangeNamePopup };
        opens.deactivate = new GameObject[0];
        EventDelegate open = new EventDelegate(config, "OnClickedChangeName");
        open.parameters[0].value = nameInput;
        EventDelegate.Set(changeName.onClick, open);
        EventDelegate confirm = new EventDelegate(config, "OnConfirmChangeName");
        confirm.parameters[0].value = nameInput;
        confirm.parameters[1].value = config.ChangeNamePopup;
        EventDelegate.Set(Kit.Add<UIButton>("BtnConfirm", config.ChangeNamePopup.transform).onClick, confirm);
        foreach (OpenZalteLioLink.LinkType link in new[] { OpenZalteLioLink.LinkType.MoreGames, OpenZalteLioLink.LinkType.Facebook, OpenZalteLioLink.LinkType.Twitter })
        {
            Kit.Go("Link" + link, config.ConfigPopup.transform).AddComponent<OpenZalteLioLink>().linkType = link;
        }
        // Saved hidden: the login panel, the settings popups, the Google Play buttons shown after sign-in
        // and the building alerts.
        foreach (GameObject hidden in new[] { Kit.Get<GameObject>(view, "loginPanel"), Kit.Get<GameObject>(view, "chooseNameBox"),
            config.ConfigPopup, config.CreditsPopup, config.ChangeNamePopup, config.CloseOverlay,
            Kit.Get<UIButton>(view, "btnLeaderboard").gameObject, Kit.Get<UIButton>(view, "btnAchievements").gameObject,
            Kit.Get<GameObject>(alerts, "caravanAlertIcon"), Kit.Get<GameObject>(alerts, "blacksmithAlertIcon") })
        {
            hidden.SetActive(false);
        }
        Heading(root, view, "OnClickedExit");
    }

    /// <summary>
    /// The rank panel: ten rank badges, and the star strips of the five rank bands (3 to 7 stars).
    /// </summary>
    static void Ranking(GameObject panel)
    {
        Kit.Set(panel.AddComponent<RankingHandler>(), "ranks", Enumerable.Range(0, 10).Select(i => Kit.Label("Badge" + i, panel.transform).gameObject).ToArray());
        RankingStars stars = panel.AddComponent<RankingStars>();
        Kit.Set(stars, "starsGroup", Enumerable.Range(0, 5).Select(g =>
        {
            GameObject group = Kit.Go("Group" + g, stars);
            for (int i = 0; i < 3 + g; i++)
            {
                Kit.Go("Star" + i, group.transform).AddComponent<UISprite>();
            }
            return group;
        }).ToArray());
    }

    /// <summary>
    /// The daily reward track: eight slots, each with its amount, icon and a done mark saved hidden.
    /// </summary>
    static void Rewards(RewardsHandler rewards)
    {
        GameObject[] slots = new GameObject[8], done = new GameObject[8];
        UILabel[] labels = new UILabel[8];
        for (int i = 0; i < 8; i++)
        {
            slots[i] = Kit.Go("Slot" + i, rewards);
            labels[i] = Kit.Label("Amount", slots[i].transform);
            Kit.Go("Icon", slots[i].transform).AddComponent<UISprite>();
            done[i] = Kit.Go("Done", slots[i].transform);
            done[i].SetActive(false);
        }
        Kit.Set(rewards, "rewards", slots);
        Kit.Set(rewards, "doneSprites", done);
        Kit.Set(rewards, "rewardsLabels", labels);
    }
}
