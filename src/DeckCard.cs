/*
 * Stands for one card type in the deck-building grid. It counts the player's copies of mCardID
 * from DeckData, and how many of them a given deck does not use yet. A click forwards the card to
 * onClickedCard, plays a sound and hides the "new" marker. Its size can be fitted to a parent
 * widget or put back to the size captured in Awake.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using com.zaltelio.standards;

public class DeckCard : MonoBehaviour
{
    /// <summary>
    /// It is invoked without a null check on every click, so it must be assigned before the card
    /// can be clicked.
    /// </summary>
    public Action<DeckCard> onClickedCard;

    int mCardID;
    public IEnumerable<int> CardsIndexes
    {
        get { return LocalGameData.DeckData.CardsIndexesById(mCardID); }
    }

    public int CardsQuantityTotal
    {
        get { return CardsIndexes.Count(); }
    }

    /// <summary>
    /// Except is a set difference that also drops duplicates. For example, owned indexes {4, 7, 9}
    /// with 7 in the deck give {4, 9}, a count of 2.
    /// </summary>
    public IEnumerable<int> CardsIndexesNotInDeck(int deck)
    {
        return (LocalGameData.DeckData.CardsIndexesById(mCardID)).Except(LocalGameData.DeckData.Decks[deck].cardsIndex);
    }

    public int CardsQuantityNotInDeck(int deck)
    {
        return CardsIndexesNotInDeck(deck).Count();
    }

    [SerializeField] GameObject amountObj;
    [SerializeField] UILabel amountLabel;
    [SerializeField] AudioClip clickSound;
    [SerializeField] GameObject newText;

    public int CardID
    {
        get
        {
            return mCardID;
        }

        set
        {
            mCardID = value;
        }
    }

    public GameObject AmountObj
    {
        get
        {
            return amountObj;
        }
    }

    public GameObject NewText
    {
        get
        {
            return newText;
        }
    }

    UIButton mButton;
    public UIButton ThisButton { get { return mButton; } }

    UIWidget mWidget;

    /// <summary>
    /// Captured in Awake before any resize, so SetWidgetSize with no parent can put the card back
    /// to its starting size.
    /// </summary>
    int originWidth, originHeight;

    #region Initialize
    void Awake()
    {
        mButton = gameObject.GetComponent<UIButton>();
        mWidget = gameObject.GetComponent<UIWidget>();
        originWidth = mWidget.width;
        originHeight = mWidget.height;
    }

    void Start()
    {
        EventDelegate.Set(mButton.onClick, new EventDelegate.Callback(() => { OnClicked(); }));
    }

    /// <summary>
    /// The default -1 shows the total owned; a deck index shows only the copies not used by that
    /// deck.
    /// </summary>
    public void UpdateAmount(int deck = -1)
    {
        if(deck == -1)
        {
            amountLabel.text = CardsQuantityTotal.ToString();
        }
        else
        {
            amountLabel.text = CardsQuantityNotInDeck(deck).ToString();
        }
    }

    void OnClicked()
    {
        onClickedCard(this);
        Singleton<SoundManager>.Instance.PlaySound(clickSound, 2f);

        if(newText.activeSelf)
        {
            newText.SetActive(false);
        }
    }

    /// <summary>
    /// A parent passed in must carry a UIWidget, whose width and height are copied.
    /// </summary>
    public void SetWidgetSize(Transform _parent = null)
    {
        if (_parent)
        {
            mWidget.SetDimensions(_parent.GetComponent<UIWidget>().width, _parent.GetComponent<UIWidget>().height);
        }
        else
        {
            mWidget.SetDimensions(originWidth, originHeight);
        }

        // A spare copy hidden in the grid is inactive, so its visual is looked up among inactive children too.
        if (transform.childCount > 0)
        {
            gameObject.GetComponentInChildren<CardVisual>(true).AnchorToParent();
        }
    }
    #endregion
}
