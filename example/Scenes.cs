// The scenes the start goes through, holding the objects and fields the game's scripts look up.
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
        GameObject gameSparks = Kit.Go("GameSparks");
        gameSparks.AddComponent<GameSparksConnection>();
        gameSparks.AddComponent<DontDestroyOnLoad>();
        Kit.Go("Photon").AddComponent<ConnectAndJoinRandom>();
        // The objects kept across loads come with the first Loading scene only.
        if (Object.FindObjectOfType<SoundManager>() == null)
        {
            SoundManager sound = Kit.Add<SoundManager>("SoundManager");
            sound.gameObject.AddComponent<DontDestroyOnLoad>();
            Kit.Set(sound, "musicSource", sound.gameObject.AddComponent<AudioSource>());
            Kit.Set(sound, "sfxSource", sound.gameObject.AddComponent<AudioSource>());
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
        // The buttons the scene itself wires: a tap on the title, and the nickname's confirm button.
        EventDelegate.Set(Kit.Add<UIButton>("TapToStart", view).onClick, new EventDelegate(view, "ActivateLoginPanel"));
        Kit.Wire(view);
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
        // Saved hidden: the login panel, the settings popups and the Google Play buttons shown after sign-in.
        foreach (GameObject hidden in new[] { Kit.Get<GameObject>(view, "loginPanel"), Kit.Get<GameObject>(view, "chooseNameBox"),
            config.ConfigPopup, config.CreditsPopup, config.ChangeNamePopup, config.CloseOverlay,
            Kit.Get<UIButton>(view, "btnLeaderboard").gameObject, Kit.Get<UIButton>(view, "btnAchievements").gameObject })
        {
            hidden.SetActive(false);
        }
        HeadingUI heading = Kit.Add<HeadingUI>("HeadingUI", root);
        Kit.Set(heading, "btnBackCallback", new EventDelegate(null, null));
        Kit.Label("Label", Kit.Get<UIButton>(heading, "btnStore"), Localization.Get("Store"));
    }
}
