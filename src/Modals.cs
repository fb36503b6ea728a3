/*
 * Gives one entry point for every modal: the static Show methods turn LangKeys into text through
 * LocalizationManager and forward it to the singleton Instance. Each private method loads its
 * prefab from Resources on first use, adds it under the first UIRoot, caches the GameObject, and
 * on later calls only reactivates it. So each popup kind has one instance, and each new show
 * overwrites its texts and callbacks. All of them set isPopupOpen, which PopupModal and
 * ShowCardDescription clear on close and HeadingUI reads to block Escape.
 */
using System;
using UnityEngine;

public class Modals : com.zaltelio.standards.Singleton<Modals>
{
    #region FIELDS
    /// <summary>
    /// Last PopupModal configured; showing the store or a card description leaves it unchanged.
    /// </summary>
    public PopupModal currentPopupModal;
    /// <summary>
    /// A single flag, not a count: closing any one popup clears it even if another is still active.
    /// </summary>
    public bool isPopupOpen = false;
    GameObject warningPopup;
    GameObject confirmationPopup;
    GameObject coinVideoPopup;
    GameObject storePopup;
    GameObject questionPopup;
    GameObject cardDescriptionPopup;
    GameObject watchVideoPopup;
    GameObject tutorialPopup;
    GameObject noMoneyPopup;
    #endregion

    /// <summary>
    /// bodyText defaults to LangKeys.None and the button to Ok; a null callback makes the button
    /// only close the popup.
    /// </summary>
    public static void ShowWarning(Action confirmCallback = null, LangKeys bodyText = LangKeys.None, LangKeys positiveBtnText = LangKeys.Ok)
    {
        Instance.WarningPopup(confirmCallback, LocalizationManager.GetKeys(bodyText), LocalizationManager.GetKeys(positiveBtnText));
    }

    /// <summary>
    /// PopupModal.CheckPayment shows this when the balance is too low; its store button opens the
    /// store popup.
    /// </summary>
    public static void ShowNoMoneyPopup(LangKeys bodyText = LangKeys.None, LangKeys positiveBtnText = LangKeys.Ok, LangKeys storeBtn = LangKeys.Shop)
    {
        Instance.NoMoneyPopup(LocalizationManager.GetKeys(bodyText), LocalizationManager.GetKeys(positiveBtnText), LocalizationManager.GetKeys(storeBtn));
    }

    /// <summary>
    /// Cost and currency are only shown and passed on here; the balance check happens when the
    /// player confirms, in PopupModal.CheckPayment.
    /// </summary>
    public static void ShowPaymentConfirmation(int cost, Currency currency, Action confirmCallback, LangKeys bodyText = LangKeys.ConfirmPayment,
        LangKeys positiveBtnText = LangKeys.Yes, LangKeys negativeBtnText = LangKeys.No)
    {
        Instance.PaymentConfirmation(cost, currency, confirmCallback, LocalizationManager.GetKeys(bodyText),
            LocalizationManager.GetKeys(positiveBtnText), LocalizationManager.GetKeys(negativeBtnText));
    }

    /// <summary>
    /// The cost appears on the negative button, which runs coinCallback; the positive button runs
    /// videoCallback.
    /// </summary>
    public static void ShowCoinVideoPopup(int coinCost, Currency currency, Action videoCallback = null, Action coinCallback = null,
        LangKeys bodyText = LangKeys.Or)
    {
        Instance.CoinVideoPopup(coinCost, currency, videoCallback, coinCallback, LocalizationManager.GetKeys(bodyText));
    }

    /// <summary>
    /// Either callback may be null, and then that button only closes the popup.
    /// </summary>
    public static void ShowQuestionPopup(Action positiveCallback = null, Action negativeCallback = null, LangKeys bodyText = LangKeys.None,
        LangKeys positiveBtnText = LangKeys.Yes, LangKeys negativeBtnText = LangKeys.No)
    {
        Instance.QuestionPopup(positiveCallback, negativeCallback, LocalizationManager.GetKeys(bodyText),
            LocalizationManager.GetKeys(positiveBtnText), LocalizationManager.GetKeys(negativeBtnText));
    }

    /// <summary>
    /// Passing false builds the store hidden without logging an opening in analytics, which
    /// HeadingUI uses to preload promo packs.
    /// </summary>
    public static void ShowStorePopup(bool _active = true)
    {
        Instance.StorePopup(_active);

        if (_active)
            AnalyticsController.Instance.TrackOpenStore();
    }

    /// <summary>
    /// Every value is a string, mana included, and the sprite values are sprite names assigned as
    /// given.
    /// </summary>
    public static void ShowCardDescription(string cardName, string cardDesc, string cardSprite, string frameSprite, string mana, string weaponSprite)
    {
        Instance.CardDescription(cardName, cardDesc, cardSprite, frameSprite, mana, weaponSprite);
    }

    public static void ShowWatchVideo(Action confirmCallback, int reward)
    {
        Instance.WatchVideo(confirmCallback, reward);
    }

    public static void ShowTutorialPopup(Action confirmCallback = null, King kingMood = King.Happy, LangKeys bodyText = LangKeys.None, LangKeys positiveBtnText = LangKeys.Ok)
    {
        Instance.TutorialPopup(confirmCallback, kingMood, LocalizationManager.GetKeys(bodyText), LocalizationManager.GetKeys(positiveBtnText));
    }

    #region COMMAND_METHODS
    #region GET_METHODS
    public GameObject CardDescriptionPopup { get { return cardDescriptionPopup; } }
    /// <summary>
    /// Null until the store has been shown or preloaded once.
    /// </summary>
    public GameObject StorePopupGO { get { return storePopup; } }
    #endregion

    /// <summary>
    /// Later calls reuse the cached popup, so a warning shown while another warning is open
    /// replaces its text and callback.
    /// </summary>
    void WarningPopup(Action confirmCallback, string bodyText, string posBtnText)
    {
        isPopupOpen = true;
        if (warningPopup != null)
            warningPopup.SetActive(true);
        else
        {
            var prefab = Resources.Load("PopupModals/ShowWarningPopup") as GameObject;
            // NGUITools.AddChild instantiates the prefab as a child of the first UIRoot, placing
            // it in that UI hierarchy.
            warningPopup = NGUITools.AddChild(UIRoot.list[0].gameObject, prefab);
        }
        currentPopupModal = warningPopup.GetComponent<PopupModal>();
        currentPopupModal.Warning(confirmCallback, bodyText, posBtnText);
    }

    /// <summary>
    /// Reached after CheckPayment has already closed the payment popup, so isPopupOpen is set again
    /// here.
    /// </summary>
    void NoMoneyPopup(string _bodyText, string _posBtnText, string _storeBtnText)
    {
        isPopupOpen = true;
        if (noMoneyPopup != null)
            noMoneyPopup.SetActive(true);
        else
        {
            var prefab = Resources.Load("PopupModals/ShowNoMoneyPopup") as GameObject;
            noMoneyPopup = NGUITools.AddChild(UIRoot.list[0].gameObject, prefab);
        }
        currentPopupModal = noMoneyPopup.GetComponent<PopupModal>();
        currentPopupModal.NoMoney(_bodyText, _posBtnText, _storeBtnText);
    }

    void PaymentConfirmation(int cost, Currency currency, Action confirmCallback, string bodyText, string posBtnText, string negBtnText)
    {
        isPopupOpen = true;
        if (confirmationPopup != null)
            confirmationPopup.SetActive(true);
        else
        {
            var prefab = Resources.Load("PopupModals/ShowPaymentConfirmation") as GameObject;
            confirmationPopup = NGUITools.AddChild(UIRoot.list[0].gameObject, prefab);
        }
        currentPopupModal = confirmationPopup.GetComponent<PopupModal>();
        currentPopupModal.Payment(cost, currency, confirmCallback, bodyText, posBtnText, negBtnText);
    }

    void CoinVideoPopup(int coinCost, Currency currency, Action videoCallback, Action coinCallback, string bodyText)
    {
        isPopupOpen = true;
        if (coinVideoPopup != null)
            coinVideoPopup.SetActive(true);
        else
        {
            var prefab = Resources.Load("PopupModals/ShowCoinVideoPopup") as GameObject;
            coinVideoPopup = NGUITools.AddChild(UIRoot.list[0].gameObject, prefab);
        }
        currentPopupModal = coinVideoPopup.GetComponent<PopupModal>();
        currentPopupModal.CoinVideo(coinCost, currency, videoCallback, coinCallback, bodyText);
    }

    /// <summary>
    /// Unlike the others, this configures no PopupModal and leaves currentPopupModal as it was.
    /// </summary>
    void StorePopup(bool _active)
    {
        isPopupOpen = true;
        if (storePopup != null)
            storePopup.SetActive(true);
        else
        {
            var prefab = Resources.Load("PopupModals/Store/ShowStorePopup") as GameObject;
            storePopup = NGUITools.AddChild(UIRoot.list[0].gameObject, prefab);
        }

        if(!_active)
        {
            // Undoes the flag set above, since a hidden preload must not block HeadingUI's Escape
            // handling.
            isPopupOpen = false;
            storePopup.SetActive(false);
        }
    }

    void QuestionPopup(Action posCallback, Action negCallback, string bodyText, string posBtnText, string negBtnText)
    {
        isPopupOpen = true;
        if (questionPopup != null)
            questionPopup.SetActive(true);
        else
        {
            var prefab = Resources.Load("PopupModals/ShowQuestionPopup") as GameObject;
            questionPopup = NGUITools.AddChild(UIRoot.list[0].gameObject, prefab);
        }
        currentPopupModal = questionPopup.GetComponent<PopupModal>();
        currentPopupModal.Question(posCallback, negCallback, bodyText, posBtnText, negBtnText);
    }

    /// <summary>
    /// Uses ShowCardDescription rather than PopupModal; that component hides itself and clears
    /// isPopupOpen in its own Update.
    /// </summary>
    void CardDescription(string _cardName, string _cardDesc, string _cardSprite, string _frameSprite, string _mana, string _weaponSprite)
    {
        isPopupOpen = true;
        if (cardDescriptionPopup != null)
            cardDescriptionPopup.SetActive(true);
        else
        {
            var prefab = Resources.Load("PopupModals/ShowCardDescription") as GameObject;
            cardDescriptionPopup = NGUITools.AddChild(UIRoot.list[0].gameObject, prefab);
        }
        cardDescriptionPopup.GetComponent<ShowCardDescription>().Show(_cardName, _cardDesc, _cardSprite,
            _frameSprite, _mana, _weaponSprite);
    }

    /// <summary>
    /// The popup's confirm button closes it and then runs _confirmCallback, which for HeadingUI
    /// starts the ad.
    /// </summary>
    void WatchVideo(Action _confirmCallback, int _reward)
    {
        isPopupOpen = true;
        if (watchVideoPopup != null)
            watchVideoPopup.SetActive(true);
        else
        {
            var prefab = Resources.Load("PopupModals/ShowWatchVideo") as GameObject;
            watchVideoPopup = NGUITools.AddChild(UIRoot.list[0].gameObject, prefab);
        }
        currentPopupModal = watchVideoPopup.GetComponent<PopupModal>();
        currentPopupModal.WatchVideo(_confirmCallback, _reward);
    }

    /// <summary>
    /// kingMood chooses the character sprite inside PopupModal.Tutorial.
    /// </summary>
    void TutorialPopup(Action confirmCallback, King kingMood, string bodyText, string posBtnText)
    {
        isPopupOpen = true;
        if (tutorialPopup != null)
            tutorialPopup.SetActive(true);
        else
        {
            var prefab = Resources.Load("PopupModals/ShowTutorialPopup") as GameObject;
            tutorialPopup = NGUITools.AddChild(UIRoot.list[0].gameObject, prefab);
        }
        currentPopupModal = tutorialPopup.GetComponent<PopupModal>();
        currentPopupModal.Tutorial(confirmCallback, kingMood, bodyText, posBtnText);
    }
    #endregion
}
