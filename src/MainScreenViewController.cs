/*
 * Main menu controller. It shows "Connecting" until GameSparks is authenticated, Photon is
 * connected and Facebook is initialized, then switches to the tap-to-start prompt. A tap goes
 * straight into the menu when a name already exists, or opens a login panel where a display name
 * is chosen and saved. It also wires the scene, leaderboard, achievement and Facebook buttons,
 * tracks game-services sign-in in PlayerPrefs, spins the mills and handles the back/exit button.
 */
using UnityEngine;
using System.Collections;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using Facebook.Unity;
using com.zaltelio.standards;
public class MainScreenViewController : MainScreenElement
{
    public ConfigViewController configController;

    [SerializeField]
    private UIButton[] sceneBtns;

    [SerializeField]
    private Transform[] mills;

    [SerializeField]
    private float[] millSpeed;
    /// <summary>
    /// Screen references
    /// </summary>
    [SerializeField]
    private GameObject titleContainer, dummyContainer;

    [SerializeField]
    private GameObject blockPanel;

    [SerializeField]
    private UITable table;
    [SerializeField]
    private UIButton btnServicesLogin, btnLeaderboard, btnAchievements;

    [SerializeField]
    private GameObject panelRank;

    [SerializeField]
    private UILabel introTextLabel;

    [SerializeField]
    private GameObject loginPanel, loginBox, chooseNameBox;
    [SerializeField]
    private UIInput nameInput;
    [SerializeField]
    private UIButton btnFB;

    /// <summary>
    /// Makes Update switch the prompt only once per enable. OnEnable resets it.
    /// </summary>
    private bool connected = false;

    /// <summary>
    /// Static, so it survives scene reloads. Once IntroAnim has run, Awake hides the title and
    /// block panel on later visits.
    /// </summary>
    public static bool canShowIntro = true;

    void OnEnable()
    {
        connected = false;
        introTextLabel.text = Localization.Get("Connecting");
        // The handler is subscribed before the isSignedIn check, and called directly if the player
        // is already signed in, in case the sign-in happened before this subscription. OnDisable
        // removes it so re-enabling does not add a second handler.
        GamePlatform.Instance.GamePlatformInitialized += OnGamePlatformSigned;
        if (GamePlatform.isSignedIn())
        {
            OnGamePlatformSigned(true);
        }
        InitIAP.Instance.Init();
    }

    void OnDisable()
    {
        GamePlatform.Instance.GamePlatformInitialized -= OnGamePlatformSigned;
    }

    /// <summary>
    /// Can be run from the inspector context menu. It logs a NEW_PLAYER_CREATE event with no
    /// response handler, cancels local notifications and quits.
    /// </summary>
    [ContextMenu("Clear")]
    public void ClearData()
    {
        new LogEventRequest().SetEventKey("NEW_PLAYER_CREATE").Send(null);
        AndroidNotificationManager.Instance.CancelAllLocalNotifications();
        Application.Quit();
    }

    void FacebookConnected()
    {
        AnalyticsController.Instance.TrackLoginFB();
        DeactivateLoginPanel();
    }

    public void ActivateLoginPanel()
    {
        // The label text serves as the ready flag, because Update sets it to TapStart only after
        // all three services are up. A tap before then does nothing.
        if (introTextLabel.text == Localization.Get("TapStart"))
        {
            if (GS.Authenticated && !string.IsNullOrEmpty(LocalGameData.PersonalData.PlayerName))
            {
                ScrollDown();
            }
            else
            {
                loginPanel.SetActive(true);
            }
        }
    }

    public void DeactivateLoginPanel()
    {
        // Without authentication the login box stays. With it, the name box replaces the login box
        // and the input gets focus.
        if (GS.Authenticated)
        {
            chooseNameBox.SetActive(true);
            OnClickedEditName(nameInput);
            loginBox.SetActive(false);
        }
    }

    public void OnClickedEditName(UIInput _input)
    {
        _input.isSelected = true;
    }

    public void OnClickedLogin()
    {
        // An empty name only shows a warning. On a failed request nothing changes and the panel
        // stays open. On success the name is saved locally and the menu opens.
        if (nameInput.value != string.Empty)
        {
            new ChangeUserDetailsRequest()
                .SetDisplayName(nameInput.value)
                .Send((response) => 
                {
                    if (!response.HasErrors)
                    {
                        LocalGameData.PersonalData.PlayerName = nameInput.value;
                        loginPanel.SetActive(false);
                        ScrollDown();
                        FirebaseAnalytics.SetUserId(LocalGameData.GeneralData.UserID);
                    }
                });
        }
        else
        {
            Modals.ShowWarning(null, LangKeys.PleaseChooseNick, LangKeys.Ok);
        }
    }

    public void ScrollDown()
    {
        // Does nothing until GameSparks is authenticated.
        if (!GS.Authenticated )
        {
            return;
        }
        StartCoroutine(IntroAnim());
        InitGame();
        AnalyticsController.Instance.TrackStartGame();
    }

    private void Awake()
    {
        // When the intro was already shown this run, the title and block panel are hidden before
        // the first frame instead of animating.
        if (!canShowIntro)
        {
            blockPanel.SetActive(false);
            titleContainer.SetActive(false);
        }
        table.Reposition();
        AdsController.Init();
    }
    #region Unity_Methods

    /// <summary>
    /// Must run for the buttons to work. Auto-init happens only when game services are not signed
    /// in but the GPSigned pref shows an earlier sign-in.
    /// </summary>
    public void StartMainScreen()
    {
        manager.model.GameSparksConnection.OnFacebookConnected += FacebookConnected;
        
        configController.StartConfigurations();
        if (!GamePlatform.isSignedIn() && PlayerPrefs.GetInt("GPSigned") == 1)
        {
            GamePlatform.AutoInit();   
        }

        for (int i = 0; i < sceneBtns.Length; i++)
        {
            // The delegate calls ChangeScene by name. Its first parameter is filled with that
            // button's LoadScene.sceneToLoad, and Set replaces any onClick handlers already
            // present.
            EventDelegate ev = new EventDelegate(this, "ChangeScene");
            ev.parameters[0].value = sceneBtns[i].GetComponent<LoadScene>().sceneToLoad;
            EventDelegate.Set(sceneBtns[i].onClick, ev);
        }
        EventDelegate.Set(btnServicesLogin.onClick, () => OnClickedServicesLogin());
        EventDelegate.Set(btnLeaderboard.onClick, () => OnClickedLeaderboard());
        EventDelegate.Set(btnAchievements.onClick, () => OnClickedAchievements());
        EventDelegate.Set(btnFB.onClick, () => manager.model.GameSparksConnection.ConnectWithFacebook());
        StartCoroutine(RotateMills());
    }

    void InitGame()
    {
        LocalGameData.CurrencyData.Refresh();
    }

    IEnumerator IntroAnim()
    {
        canShowIntro = false;
        // Moves the title up by its own height. For example, height 200 at y 50 gives a target y
        // of 250.
        float newY = titleContainer.GetComponent<UIWidget>().height + titleContainer.transform.localPosition.y;
        TweenPosition titleTween = TweenPosition.Begin(titleContainer, 0.5f, new Vector3(0f, newY, 0f));
        titleTween.method = UITweener.Method.EaseOut;

        TweenPosition dummyTween = TweenPosition.Begin(dummyContainer, 0.5f, Vector3.zero);
        dummyTween.method = UITweener.Method.EaseOut;
        // Waits the tween's 0.5 s in real time, then hides the title and block panel.
        yield return new WaitForSecondsRealtime(0.5f);
        blockPanel.SetActive(false);
        titleContainer.SetActive(false);
    }

    void Update()
    {
        // Requires all three services at once. If one is not ready, the check repeats on every
        // frame.
        if (GS.Authenticated && PhotonNetwork.connected && FB.IsInitialized&& !connected)
        {
            connected = true;
            introTextLabel.text = Localization.Get("TapStart");
        }
    }

    IEnumerator RotateMills()
    {
        while (true)
        {
            for (int i = 0; i < mills.Length; i++)
            {
                // Each step turns by the 0.1s it waits, so mills turn millSpeed degrees per second.
                mills[i].transform.Rotate(new Vector3(0f, 0f, millSpeed[i] * 0.1f));
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    void ChangeScene(string sceneName)
    {
        // Gameplay is loaded through SceneLoader. Every other scene is loaded directly.
        if (sceneName.Equals("Gameplay"))
        {
            SceneLoader.Load("Gameplay");
            return;
        }
        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
    }

    void OnGamePlatformSigned(bool _isSigned)
    {
        if (_isSigned)
        {
            btnServicesLogin.gameObject.SetActive(false);
            btnLeaderboard.gameObject.SetActive(true);
            btnAchievements.gameObject.SetActive(true);
            // The login is tracked only the first time, before the pref is set to 1.
            if (PlayerPrefs.GetInt("GPSigned") != 1)
            {
                AnalyticsController.Instance.TrackLoginGP();
            }
            PlayerPrefs.SetInt("GPSigned", 1);
        }
    }

    void OnClickedServicesLogin()
    {
        GamePlatform.Init("GAME_SERVICES_APP_ID");
    }

    void OnClickedLeaderboard()
    {
        GamePlatform.ShowLeaderboards();
    }

    void OnClickedAchievements()
    {
        GamePlatform.ShowAchievements();
    }

    #endregion Unity_Methods

    public void OnClickedExit()
    {
        // The back button closes the topmost layer first: credits (OpenedPanel goes from 2 to 1),
        // then the name popup, then the config popup with its overlay. Only when none is open does
        // it ask to quit.
        if (configController.OpenedPanel == 2)
        {
            configController.CreditsPopup.SetActive(false);
            configController.OpenedPanel--;
        }
        else if (configController.ChangeNamePopup.activeSelf)
        {
            configController.ChangeNamePopup.SetActive(false);
        }
        else if (configController.ConfigPopup.activeSelf)
        {
            configController.ConfigPopup.SetActive(false);
            configController.CloseOverlay.SetActive(false);
        }
        else
        {
            Modals.ShowQuestionPopup(ExitConfirm, null, LangKeys.ConfirmExit, LangKeys.Yes, LangKeys.No);
        }
    }

    void ExitConfirm()
    {
        Application.Quit();
    }

    public void LocalNotificationTest()
    {
        // Schedules a notification with delay 15, which the message reports as seconds, then shows
        // how many are pending.
        AndroidNotificationBuilder notif = new AndroidNotificationBuilder(SA.Common.Util.IdFactory.NextId, "Title Test", "This is local notification", 15);
        AndroidNotificationManager.Instance.ScheduleLocalNotification(notif);
        var notifs = AndroidNotificationManager.Instance.LoadPendingNotifications();
        AN_PoupsProxy.showMessage("Title", notifs.Count + " scheduled 15s");
    }
}
