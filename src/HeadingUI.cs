/*
 * Runs a screen's top bar: gold and diamond counts, a back button, a store button with a promo
 * alert, and a rewarded-video chest on a cooldown. The money labels follow LocalGameData's change
 * event while the object is enabled. The video path goes from the chest button through Modals'
 * watch-video popup to AdsController, whose success callback pays the reward and restarts the
 * cooldown kept in LocalSaveData. During the tutorial the buttons are greyed and money reads zero.
 */
using UnityEngine;
using System;

public class HeadingUI : MonoBehaviour {
	[SerializeField]  private UIButton btnBack;
    [SerializeField]  private EventDelegate btnBackCallback;
    [SerializeField]  private UIButton btnStore;
    [SerializeField]  private GameObject alertIcon;
    [SerializeField]  private UIButton btnVideo;
    [SerializeField]  private GameObject alertVideo;
    [SerializeField]  private UISprite chestVideo;
    [SerializeField]  private UILabel gold;
    [SerializeField]  private UILabel diamond;
    [SerializeField]  private int videoReward = 30;

    public GameObject AlertIcon { get { return alertIcon; } }

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps one handler per enable, so
        // re-enabling the bar does not double the label updates.
        LocalGameData.CurrencyData.OnChangeMoney += RefreshMoneyDisplay;
        RefreshMoneyDisplay(LocalGameData.CurrencyData.Gold,LocalGameData.CurrencyData.Diamond);

        //TUTORIAL DATA
        if (LocalSaveData.TutorialData.IsTutorialActive)
        {
            btnVideo.isEnabled = false;
            chestVideo.color = Color.gray;
            ActivateButtons(false);
            // Overwrites the real balance shown just above; the next OnChangeMoney call replaces
            // these zeros.
            RefreshMoneyDisplay(0, 0);
        }
    }
    private void OnDisable()
    {
        LocalGameData.CurrencyData.OnChangeMoney -= RefreshMoneyDisplay;
    }
	private void Start()
	{
		EventDelegate.Set(btnBack.onClick, delegate() { OnClickedBack(); });
        EventDelegate.Set(btnStore.onClick, delegate () { OnClickedStore(); });
        EventDelegate.Set(btnVideo.onClick, delegate() { OnClickedVideo(); });
        // Start runs after the first OnEnable, so in the tutorial the video button disabled there
        // stays disabled, because this check skips its tutorial branch.
        CheckVideoRewardTime();

        // Builds the store popup hidden on first use so its promo packs are filled before the
        // player opens it.
        if (Modals.Instance.StorePopupGO == null)
        {
            Modals.ShowStorePopup(false);
            Modals.Instance.StorePopupGO.GetComponent<StoreModal>().PopulatePromoPacks();
        }
    }
    /// <summary>
    /// An unset time (MinValue) starts a first wait of ten minutes. Example: a reward time five
    /// minutes ahead, checked three minutes later, leaves 120 seconds, so the chest stays grey; at
    /// zero or below it turns white and the alert shows. This runs only from Start and GiveReward.
    /// </summary>
    private void CheckVideoRewardTime()
    {
        if (LocalSaveData.LocalData.VideoRewardTime == DateTime.MinValue)
        {
            LocalSaveData.LocalData.VideoRewardTime = DateTime.UtcNow.AddMinutes(10);
        }

        if (!LocalSaveData.TutorialData.IsTutorialActive)
        {
            var span = (LocalSaveData.LocalData.VideoRewardTime - DateTime.UtcNow);
            if (span.TotalSeconds <= 0)
            {
                btnVideo.isEnabled = true;
                chestVideo.color = Color.white;
                alertVideo.SetActive(true);
            }
            else
            {
                btnVideo.isEnabled = false;
                chestVideo.color = Color.gray;
                alertVideo.SetActive(false);
            }
        }
    }
    public void RefreshMoneyDisplay(int _gold, int _diamond)
    {
        gold.text = _gold.ToString();
        diamond.text = _diamond.ToString();
    }

    public void ActivateButtons(bool _active = true) {
        btnBack.isEnabled = _active;
        btnStore.isEnabled = _active;

        var textColor = _active ? Color.white : Color.gray;
        btnStore.GetComponentInChildren<UILabel>().color = textColor;
        foreach (var spr in btnStore.GetComponentsInChildren<UISprite>()) {
            spr.color = textColor;
        }
    }

    void OnClickedBack()
    {
        // A callback set in the inspector replaces the default of loading the main screen.
        if (btnBackCallback.isValid)
        {
            btnBackCallback.Execute();
        }
        else
        {
            SceneLoader.Load("MainScreen");
        }
    }

    private void OnClickedStore()
    {
        Modals.ShowStorePopup(true);
        // The promo alert clears once: the flag is saved as false and both this icon and the
        // store's icon are hidden.
        if (LocalSaveData.LocalData.CanShowPromoAlert)
        {
            LocalSaveData.LocalData.CanShowPromoAlert = false;
            alertIcon.SetActive(false);
            Modals.Instance.StorePopupGO.GetComponent<StoreModal>().AlertIcon.SetActive(false);
        }
    }

    private void OnClickedVideo()
    {
       Modals.ShowWatchVideo(ShowVideo, videoReward);
    }

    private void ShowVideo()
    {
        // GiveReward is passed as the success callback.
        AdsController.Instance.WatchRewardedVideo(GiveReward, null, true);
    }

    private void GiveReward()
    {
        Modals.ShowWarning(null,LangKeys.VideoCongratulations);
        LocalGameData.CurrencyData.AddGold(videoReward);
        // Starts a five-minute cooldown; the check that follows greys the chest at once, since the
        // span is positive.
        LocalSaveData.LocalData.VideoRewardTime = DateTime.UtcNow.AddMinutes(5);
        CheckVideoRewardTime();
        AnalyticsController.Instance.TrackWatchVideoReward();
    }

    private void Update()
    {
        // Escape acts as Back only outside the tutorial and while no modal is flagged open.
        if (Input.GetKeyDown(KeyCode.Escape) && !LocalSaveData.TutorialData.IsTutorialActive && !Modals.Instance.isPopupOpen)
        {
            OnClickedBack();
        }
    }

    private void ExitConfirm()
    {
        Application.Quit();
    }
}
