/*
 * Sets up and runs a reusable dialog: each public setup method writes the labels, stores up to two
 * actions in callback1 and callback2, and rebinds the buttons with EventDelegate.Set, which
 * replaces earlier handlers. A click goes through ConfirmCallback1 or ConfirmCallback2, which
 * plays a sound, closes the dialog and then runs the stored action. Closing clears Modals' shared
 * isPopupOpen flag unless CanBlockClose is set. Modals calls one setup method each time it shows
 * the instance.
 */
using System;
using UnityEngine;

public class PopupModal : MonoBehaviour {
    #region FIELDS
    [SerializeField] AudioClip confirmSound = null;
    [SerializeField] AudioClip clickSound = null;
    [SerializeField] UILabel bodyText = null;
    [SerializeField] UILabel posBtnText = null;
    [SerializeField] UILabel negBtnText = null;
    [SerializeField] UILabel diamondCostText = null;
    [SerializeField] GameObject[] diamondGOs = null;
    [SerializeField] UILabel goldCostText = null;
    [SerializeField] GameObject[] goldGOs = null;
    [SerializeField] UIButton posBtn = null;
    [SerializeField] UIButton negBtn = null;
    [SerializeField] UIButton closeBtn = null;
    [SerializeField] UISprite kingSprite = null;
    /// <summary>
    /// Run by the positive button; most setups replace a caller's null with ClosePopup, so the
    /// button just closes.
    /// </summary>
    Action callback1;
    Action callback2;
    #endregion

    #region GET_&_SET_METHODS
    /// <summary>
    /// While true, ClosePopup does nothing, so neither the buttons nor Escape close the dialog,
    /// though button callbacks still run.
    /// </summary>
    public bool CanBlockClose { get; set; }
    #endregion

    private void Start()
    {
		// The close button is optional; without it the dialog closes only through its other
		// buttons or Escape.
		if(closeBtn)
		{
			EventDelegate.Set(closeBtn.onClick, delegate() { ClosePopup(); });
		}
    }

    public void Warning(Action confirmCallback, string bodyText, string posBtnText)
    {
        this.bodyText.text = bodyText;
        this.posBtnText.text = posBtnText;
        if(confirmCallback != null)
            callback1 = confirmCallback;
        else
            callback1 = ClosePopup;
        EventDelegate.Set(posBtn.onClick, delegate() { ConfirmCallback1(false); });
    }

    /// <summary>
    /// Shows the icons for the chosen currency and hides the other's; a currency other than Gold or
    /// Diamond keeps the icon states from this instance's previous use.
    /// </summary>
    public void Payment(int cost, Currency currency, Action confirmCallback, string bodyText, string posBtnText, string negBtnText)
    {
        this.bodyText.text = bodyText;
        this.posBtnText.text = posBtnText;
        this.negBtnText.text = negBtnText;

        if (currency == Currency.Gold)
        {
            for (int i = 0; i < goldGOs.Length; i++)
            {
                goldGOs[i].SetActive(true);
            }
            for (int i = 0; i < diamondGOs.Length; i++)
            {
                diamondGOs[i].SetActive(false);
            }
            goldCostText.text = cost.ToString();
        }
        else if (currency == Currency.Diamond)
        {
            for (int i = 0; i < diamondGOs.Length; i++)
            {
                diamondGOs[i].SetActive(true);
            }
            for (int i = 0; i < goldGOs.Length; i++)
            {
                goldGOs[i].SetActive(false);
            }
            diamondCostText.text = cost.ToString();
        }

        callback1 = confirmCallback;
        // Binds CheckPayment by name through reflection, with cost and currency stored as its two
        // parameters in order, so renaming the method or reordering its parameters breaks the
        // positive button.
        var positiveBtn = new EventDelegate(this, "CheckPayment");
        positiveBtn.parameters[0].value = cost;
        positiveBtn.parameters[1].value = currency;
        EventDelegate.Set(posBtn.onClick, positiveBtn);

        EventDelegate.Set(negBtn.onClick, delegate () { ConfirmCallback2(); });
        callback2 = ClosePopup;
    }

    /// <summary>
    /// Checks the balance at click time, not when the popup opened. Example: a cost of 50 gold with
    /// 30 owned closes this popup and opens the no-gold popup; with exactly 50 the less-than test
    /// fails, so the purchase callback runs with the confirm sound.
    /// </summary>
    void CheckPayment(int cost, Currency currency)
    {
        if (currency == Currency.Gold)
        {
            if (LocalGameData.CurrencyData.Gold < cost)
            {
                ClosePopup();
                Modals.ShowNoMoneyPopup(LangKeys.NoGold);
                return;
            }
        }
        else if (currency == Currency.Diamond)
        {
            if (LocalGameData.CurrencyData.Diamond < cost)
            {
                ClosePopup();
                Modals.ShowNoMoneyPopup(LangKeys.NoDiamond);
                return;
            }
        }
        ConfirmCallback1(true);
    }

    public void NoMoney(string bodyText, string posBtnText, string storeBtnText)
    {
        this.bodyText.text = bodyText;
        this.posBtnText.text = posBtnText;
        this.negBtnText.text = storeBtnText;

        EventDelegate.Set(posBtn.onClick, delegate() { ConfirmCallback1(false); });
        callback1 = ClosePopup;

        // The negative button doubles as the store button: it closes this dialog first, so opening
        // the store sets isPopupOpen back to true.
        EventDelegate.Set(negBtn.onClick, delegate () { ClosePopup();
            Modals.ShowStorePopup(true); });
    }

    public void CoinVideo(int coinCost, Currency currency, Action videoCallback, Action coinCallback, string bodyText)
    {
        this.bodyText.text = bodyText;
        // The coin cost goes on the negative button's label, which is the button that runs
        // coinCallback.
        negBtnText.text = coinCost.ToString();

        if (currency == Currency.Gold)
        {
            for (int i = 0; i < goldGOs.Length; i++)
            {
                goldGOs[i].SetActive(true);
            }
            for (int i = 0; i < diamondGOs.Length; i++)
            {
                diamondGOs[i].SetActive(false);
            }
        }
        else if (currency == Currency.Diamond)
        {
            for (int i = 0; i < diamondGOs.Length; i++)
            {
                diamondGOs[i].SetActive(true);
            }
            for (int i = 0; i < goldGOs.Length; i++)
            {
                goldGOs[i].SetActive(false);
            }
        }

        if(videoCallback != null)
            callback1 = videoCallback;
        else
            callback1 = ClosePopup;
        if (coinCallback != null)
            callback2 = coinCallback;
        else
            callback2 = ClosePopup;
        EventDelegate.Set(posBtn.onClick, delegate() { ConfirmCallback1(false); });
        EventDelegate.Set(negBtn.onClick, delegate () { ConfirmCallback2(); });
    }

    public void Question(Action posCallback, Action negCallback, string bodyText, string posBtnText, string negBtnText)
    {
        this.bodyText.text = bodyText;
        this.posBtnText.text = posBtnText;
        this.negBtnText.text = negBtnText;
        if(posCallback != null)
            callback1 = posCallback;
        else
            callback1 = ClosePopup;
        if(negCallback != null)
            callback2 = negCallback;
        else
            callback2 = ClosePopup;
        EventDelegate.Set(posBtn.onClick, delegate() { ConfirmCallback1(false); });
        EventDelegate.Set(negBtn.onClick, delegate() { ConfirmCallback2(); });
    }

    public void WatchVideo(Action confirmCallback, int reward)
    {
        // The reward amount reuses the gold cost label.
        goldCostText.text = reward.ToString();
        if (confirmCallback != null)
            callback1 = confirmCallback;
        else
            callback1 = ClosePopup;
        EventDelegate.Set(posBtn.onClick, delegate () { ConfirmCallback1(false); });
    }

    public void Tutorial(Action confirmCallback, King kingMood, string bodyText, string posBtnText)
    {
        this.bodyText.text = bodyText;
        this.posBtnText.text = posBtnText;

        // A mood other than these three keeps the sprite from the previous use.
        if (kingMood == King.Happy)
            kingSprite.spriteName = "rei2";
        else if (kingMood == King.Sad)
            kingSprite.spriteName = "rei3";
        else if (kingMood == King.Surprised)
            kingSprite.spriteName = "rei1";

        if (confirmCallback != null)
            callback1 = confirmCallback;
        else
            callback1 = ClosePopup;
        EventDelegate.Set(posBtn.onClick, delegate () { ConfirmCallback1(false); });
    }

    public void SetTexts(string newBodyText, string newBtnText)
    {
        bodyText.text = newBodyText;
        posBtnText.text = newBtnText;
    }
    public void SetBodyText(string newBodyText)
    {
        bodyText.text = newBodyText;
    }
    public string GetBodyText()
    {
        return bodyText.text;
    }

    /// <summary>
    /// Closing before invoking lets the callback open another popup, even this same cached one,
    /// without having it hidden or unflagged straight after.
    /// </summary>
    void ConfirmCallback1(bool _confirmPayment)
    {
        if (_confirmPayment)
            SoundManager.Instance.PlaySound(confirmSound, 3);
        else SoundManager.Instance.PlaySound(clickSound);
        ClosePopup();
        callback1();
    }
    void ConfirmCallback2()
    {
        SoundManager.Instance.PlaySound(clickSound);
        ClosePopup();
        callback2();
    }
    public void ClosePopup()
    {
        if (!CanBlockClose)
        {
            Modals.Instance.isPopupOpen = false;
            gameObject.SetActive(false);
        }
    }
    public void ToggleButton(bool enabled)
    {
        posBtn.GetComponent<UIButton>().isEnabled = enabled;
    }

    private void Update()
    {
        // Each active dialog reacts to the same key press, so one Escape closes every open popup
        // not held by CanBlockClose outside the tutorial.
        if (Input.GetKeyDown(KeyCode.Escape) && !LocalSaveData.TutorialData.IsTutorialActive)
        {
			ClosePopup();
        }
    }
}
