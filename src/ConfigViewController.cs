/*
 * Runs the main screen's settings panel: sound and music through SoundManager, a battery saver
 * that sets the frame rate, shadows, language cycling, a Facebook link indicator, name changes and
 * a credits popup. StartConfigurations caches the toggle and panel components, wires every button,
 * subscribes to the Facebook connection event and then syncs the toggles from saved data, so it
 * has to run before any click or credits scroll. The openedPanel value is shared with Update: 1
 * after the config popup opens, 2 after credits opens, and only 2 starts the automatic credits
 * scroll until the player drags the list.
 */
using UnityEngine;
using System;
using com.zaltelio.standards;

public class ConfigViewController : MainScreenElement
{
    [SerializeField] GameObject configPopup, creditsPopup, changeNamePopup;
    public GameObject ConfigPopup { get { return configPopup; } }
    public GameObject CreditsPopup { get { return creditsPopup; } }
    public GameObject ChangeNamePopup { get { return changeNamePopup; } }

    [SerializeField] UIButton btnConfig, btnConfigClose, btnSound, btnMusic, btnBattery, btnShadow, btnFB;
    [SerializeField] GameObject fbOn;

    [SerializeField] UIButton btnLanguage, btnCredits;
    [SerializeField] UIScrollView creditsSV;
    /// <summary>
    /// Auto-scroll continues while the panel's clip offset y is above -textMaxOffset. scrollSpeed
    /// is a rate per second, so at 60 fps each frame scrolls by about -0.4/60 ≈ -0.0067.
    /// </summary>
    [SerializeField] float textMaxOffset = 1450, scrollSpeed = -0.4f;
    public GameObject CloseOverlay { get { return btnConfigClose.gameObject; } }
    UIPanel svPanel;
    /// <summary>
    /// Only OnDraggedSV sets this, and nothing in this class clears it, so after the first drag
    /// automatic scrolling stays off for the life of this component.
    /// </summary>
    bool hasDraggedSV;

    int openedPanel = 0;
    /// <summary>
    /// Besides the two click handlers, other code can read or reset this through the public setter.
    /// </summary>
    public int OpenedPanel { get { return openedPanel; } set { openedPanel = value; } }

    UIToggle toggleMusic, toggleSound, toggleBattery, toggleShadows;

    /// <summary>
    /// Ranges over 0–3 and is used as an index into Localization.knownLanguages.
    /// </summary>
    int selectedLanguage = 0;

    #region Init
    void OnDisable()
    {
        // Balances the += on the credits scroll view in StartConfigurations.
        creditsSV.onDragStarted -= OnDraggedSV;
    }

    public void StartConfigurations()
    {
        // These are cached first because CheckConfigurations, called at the end, writes to the
        // toggles.
        svPanel = creditsSV.GetComponent<UIPanel>();
        toggleBattery = btnBattery.GetComponent<UIToggle>();
        toggleShadows = btnShadow.GetComponent<UIToggle>();
        toggleMusic = btnMusic.GetComponent<UIToggle>();
        toggleSound = btnSound.GetComponent<UIToggle>();

        creditsSV.onDragStarted += OnDraggedSV;

        // CheckFacebook runs whenever a Facebook login is reported, so the fbOn marker updates
        // even while the popup is closed.
        manager.model.GameSparksConnection.OnFacebookConnected += CheckFacebook;

        EventDelegate.Set(btnConfig.onClick, delegate { OnClickedConfig(); });
        // The close overlay does not close anything in this class; the main view controller's exit
        // handler does.
        EventDelegate.Set(btnConfigClose.onClick, new EventDelegate.Callback(() => { manager.mainViewController.OnClickedExit(); }));
        EventDelegate.Set(btnSound.onClick, delegate { OnClickedSound(); });
        EventDelegate.Set(btnMusic.onClick, delegate { OnClickedMusic(); });
        EventDelegate.Set(btnBattery.onClick, delegate { OnClickBattery(); });
        EventDelegate.Set(btnShadow.onClick, delegate { OnClickedShadow(); });
        EventDelegate.Set(btnCredits.onClick, delegate { OnClickedCredits(); });
        EventDelegate.Set(btnFB.onClick, delegate { manager.model.GameSparksConnection.ConnectWithFacebook(); });
        EventDelegate.Set(btnLanguage.onClick, delegate { OnClickedLanguage(); });

        CheckConfigurations();
    }

    /// <summary>
    /// Pulls saved battery and shadow flags into the toggles and maps the saved language name to an
    /// index. A name that is not one of the four leaves selectedLanguage as it was, which is 0 on
    /// the first run. For example, "Russian" gives 3, and the next language click wraps to 0.
    /// </summary>
    void CheckConfigurations()
    {
        toggleBattery.value = LocalSaveData.LocalData.CanSaveBattery;
        toggleShadows.value = LocalSaveData.LocalData.CanShowShadows;

        string _language = LocalSaveData.LocalData.ChosenLanguage;
        if (_language.Equals("English"))
        {
            selectedLanguage = 0;
        }
        else if (_language.Equals("Portuguese-BR"))
        {
            selectedLanguage = 1;
        }
        else if (_language.Equals("Espanol-ES"))
        {
            selectedLanguage = 2;
        }
        else if (_language.Equals("Russian"))
        {
            selectedLanguage = 3;
        }
        CheckAudioVisuals();
        // The battery flag is applied to the frame rate at startup, not only when clicked.
        CheckBattery();
    }
    #endregion

    void Update()
    {
        if (openedPanel == 2)
        {
            if (!hasDraggedSV)
            {
                if (svPanel.clipOffset.y > -textMaxOffset)
                {
                    // Scaling by deltaTime keeps the speed per second the same in 30 fps battery
                    // mode, where each step is twice as large.
                    creditsSV.Scroll(Time.deltaTime * scrollSpeed);
                }
                else
                {
                    // Past the limit, a zero delta is passed instead of moving further.
                    creditsSV.Scroll(0);
                }
            }
        }
    }

    #region Configurations
    void OnClickedConfig()
    {
        configPopup.SetActive(true);
        btnConfigClose.gameObject.SetActive(true);
        openedPanel = 1;

        CheckFacebook();
    }

    void OnClickedSound()
    {
        Singleton<SoundManager>.Instance.ToggleSFX();
        // The state is read back from SoundManager after the toggle, so the UI shows the manager's
        // actual state rather than assuming a flip.
        CheckAudioVisuals();
    }

    void OnClickedMusic()
    {
        Singleton<SoundManager>.Instance.ToggleMusic();
        CheckAudioVisuals();
    }

    void CheckAudioVisuals()
    {
        toggleMusic.value = Singleton<SoundManager>.Instance.IsMusicActive;
        toggleSound.value = Singleton<SoundManager>.Instance.IsSFXActive;
    }

    void OnClickBattery()
    {
        // Copies the toggle's value at click time into saved data, then applies it to the frame
        // rate.
        if (toggleBattery.value)
        {
            LocalSaveData.LocalData.CanSaveBattery = true;
        }
        else
        {
            LocalSaveData.LocalData.CanSaveBattery = false;
        }

        CheckBattery();
    }

    /// <summary>
    /// Toggle on sets 30 fps; toggle off sets 60 fps.
    /// </summary>
    void CheckBattery()
    {
        if (toggleBattery.value)
        {
            Application.targetFrameRate = 30;
        }
        else
        {
            Application.targetFrameRate = 60;
        }
    }

    void OnClickedShadow()
    {
        // Only the saved flag changes here; no rendering setting is applied in this class.
        if (toggleShadows.value)
        {
            LocalSaveData.LocalData.CanShowShadows = true;
        }
        else
        {
            LocalSaveData.LocalData.CanShowShadows = false;
        }
    }

    void CheckFacebook()
    {
        var _isLogged = manager.model.GameSparksConnection.IsFacebookLoggedIn();

        fbOn.SetActive(_isLogged);
        Debug.Log("Facebook: " + _isLogged);
    }

    public void OnClickedChangeName(UIInput _input)
    {
        // Prefills the input with the current stored player name.
        _input.value = LocalGameData.PersonalData.PlayerName;
    }

    /// <summary>
    /// An empty input shows a warning and sends nothing. Otherwise the GameSparks display name
    /// request is sent, and only a reply without errors stores the name locally and hides _go. On
    /// error nothing changes. The input value is read again inside the callback, so the stored name
    /// is whatever the field holds when the reply arrives.
    /// </summary>
    public void OnConfirmChangeName(UIInput _input, GameObject _go)
    {
        if (_input.value != string.Empty)
        {
            new GameSparks.Api.Requests.ChangeUserDetailsRequest().SetDisplayName(_input.value).Send((response) =>
            {
                if (!response.HasErrors)
                {
                    LocalGameData.PersonalData.PlayerName = _input.value;
                    _go.SetActive(false);
                }
            });
        }
        else
        {
            Modals.ShowWarning(null, LangKeys.PleaseChooseNick, LangKeys.Ok);
        }
    }

    void OnClickedCredits()
    {
        creditsPopup.SetActive(true);
        // Setting 2 is what starts the auto-scroll in Update.
        openedPanel = 2;
    }

    /// <summary>
    /// Cycles 0 → 1 → 2 → 3 → 0 and applies the language at once.
    /// </summary>
    void OnClickedLanguage()
    {
        selectedLanguage++;

        if (selectedLanguage > 3)
        {
            selectedLanguage = 0;
        }
        OnChangeLanguage(selectedLanguage);
    }

    void OnChangeLanguage(int _i)
    {
        // Sets the runtime language and saves the same name, so CheckConfigurations maps it back
        // on the next start.
        string _language = Localization.knownLanguages[_i];
        Localization.language = _language;
        LocalSaveData.LocalData.ChosenLanguage = _language;
    }

    #endregion

    void OnDraggedSV()
    {
        hasDraggedSV = true;
    }
}
