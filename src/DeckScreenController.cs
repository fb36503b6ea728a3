/*
 * Runs the deck editing screen. StartController, called from the model's Start, builds up to four
 * DeckCard objects per owned card ID, wires the slot buttons and deck tabs, and selects the saved
 * deck. Clicking a card places it in the first empty slot. When every slot is full,
 * canAllocateCard turns on and a slot click swaps the selected card in. Each slot's sibling index
 * is its position in Decks[curDeck].cardsIndex, where -1 marks an empty entry. ExitCheck saves and
 * leaves only when all ten slots are filled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.zaltelio.standards;

public class DeckScreenController : DeckScreenElement
{
    [SerializeField] List<Transform> slots = new List<Transform>();
    public List<Transform> Slots { get { return slots; } }

    List<DeckCard> mAllDeckCards = new List<DeckCard>();
    public List<DeckCard> AllDeckCards { get { return mAllDeckCards; } }

    List<DeckCard> mSelectedCards = new List<DeckCard>();
    public List<DeckCard> SelectedCards { get { return mSelectedCards; } }

    List<UIButton> slotsBtn = new List<UIButton>();
    [SerializeField] UIButton editBtn;
    [SerializeField] UIToggle[] tabs;

    /// <summary>
    /// This is the tab index and also the index into DeckData.Decks for every edit.
    /// </summary>
    int curDeck = 0;
    /// <summary>
    /// True while the selection grid is shown, which is the only time slot clicks swap cards.
    /// </summary>
    bool canAllocateCard = false;

    /// <summary>
    /// Saved in OnClickedCard and restored by SViewPreviousPosition.
    /// </summary>
    float sViewLocalY, sViewOffsetY;

    #region Initialize
    public void StartController()
    {
        InitLoadAllCards();

        EventDelegate.Set(editBtn.onClick, delegate { OnClickedEditName(); });
        EventDelegate.Set(manager.view.DeckNameInput.onSubmit, delegate { OnDeckNameSubmitted(); });

        for (int i = 0; i < slots.Count; i++)
        {
            UIButton _b = slots[i].GetComponent<UIButton>();
            // The delegate is bound by method name, with the slot index i as its argument. Slots
            // start disabled.
            EventDelegate _ed = new EventDelegate(this, "OnClickedSlot");
            _ed.parameters[0] = new EventDelegate.Parameter(i);
            EventDelegate.Set(_b.onClick, _ed);

            _b.isEnabled = false;
            slotsBtn.Add(_b);
        }

        for (int i = 0; i < tabs.Length; i++)
        {
            EventDelegate _ed = new EventDelegate(this, "OnTabChange");
            // onChange fires on both check and uncheck, so OnTabChange acts only when the toggle
            // is on.
            _ed.parameters[0].value = tabs[i];
            _ed.parameters[1].value = i;
            EventDelegate.Set(tabs[i].onChange, _ed);
        }
    }
    #endregion

    void InitLoadAllCards()
    {
        // Groups all owned card entries by CardID, and the first entry's Quantity sets the number
        // of copies. For example, a quantity of 6 builds objects for g = 0..3, and g = 4 breaks,
        // so at most four appear.
        var _groups = LocalGameData.DeckData.TotalCardsList.GroupBy(x => x.CardID).Select(grp => new GroupPair<int, List<CardData>>(grp.Key, grp.ToList())).ToList();
        foreach (GroupPair<int, List<CardData>> _item in _groups)
        {
            int _limit = _item.CardsList[0].Quantity;
            for (int g = 0; g < _limit; g++)
            {
                if (g < 4)
                {
                    GameObject _cardObject = manager.view.CreateCard(_item.CardID);
                    DeckCard _deckCard = _cardObject.GetComponent<DeckCard>();
                    _deckCard.CardID = _item.CardID;
                    _deckCard.onClickedCard = OnClickedCard;
                    _cardObject.name = "DeckCard" + _deckCard.CardID.ToString("00");
                    mAllDeckCards.Add(_deckCard);

                    #region New Cards
                    // Marks the card as new if its ID is listed. ClearNewCards runs only after
                    // every card has been checked.
                    foreach (int _i in LocalSaveData.LocalData.NewCardsID)
                    {
                        if (_deckCard.CardID == _i)
                        {
                            _deckCard.NewText.SetActive(true);
                        }
                    }
                    #endregion
                }
                else
                {
                    break;
                }
            }
        }

        LocalSaveData.LocalData.ClearNewCards();
        int _deck = manager.model.LoadedCurSelectedDeck;
        tabs[_deck].value = true;
        // Called directly as well as setting the toggle, so curDeck and the view are set for the
        // saved deck.
        OnTabChange(tabs[_deck], _deck);
    }

    void OnClickedEditName()
    {
        manager.view.DeckNameInput.isSelected = true;
        manager.view.DeckNameInput.value = manager.view.DeckNameInput.label.text;
    }

    /// <summary>
    /// An empty name is ignored. The local deck name is updated only inside the reply, using _deck
    /// captured before sending, so a tab change while waiting does not rename the wrong deck.
    /// </summary>
    void OnDeckNameSubmitted()
    {
        if (manager.view.DeckNameInput.value != string.Empty)
        {
            string _name = manager.view.DeckNameInput.value;
            manager.view.DeckNameInput.label.text = _name;
            manager.view.DeckNameInput.isSelected = false;

            // The deck label is updated right away; the local deck name follows the server's reply
            // only on success, leaving unsaved card edits as they are.
            int _deck = curDeck;
            new GameSparks.Api.Requests.LogEventRequest().SetEventKey("SET_DECK_NAME").SetEventAttribute("deckIndex", curDeck).SetEventAttribute("name", _name).Send((x) =>
            {
                if (!x.HasErrors)
                {
                    LocalGameData.DeckData.Decks[_deck].name = _name;
                }
            });
        }
    }

    /// <summary>
    /// Returns the first slot without a child, or null when all slots are filled.
    /// </summary>
    Transform GetNextEmptySlot()
    {
        Transform _slot = null;
        for (int i = 0; i < slots.Count; i++)
        {
            if(slots[i].childCount == 0)
            {
                _slot = slots[i];
                break;
            }
        }

        return _slot;
    }

    #region Clicked on Card
    /// <summary>
    /// With a free slot the card goes straight in. The scroll position is saved first so it can be
    /// restored once the card is placed or selection ends.
    /// </summary>
    void OnClickedCard(DeckCard _card)
    {
        var _slot = GetNextEmptySlot();
        sViewLocalY = manager.view.SView.transform.localPosition.y;
        sViewOffsetY = manager.view.SView.panel.clipOffset.y;

        if (_slot == null)
        {
            ShowSelectedCards(_card.CardID);
        }
        else
        {
            PlaceCard(_card, _slot);
        }
    }

    void ShowSelectedCards(int _cardID)
    {
        manager.view.SetSlotsView(slotsBtn, true);
        manager.view.ShowSelectedGrid(_cardID);
        canAllocateCard = true;
    }

    /// <summary>
    /// Acts only in selection mode. A slot that already holds the same card ID is left alone. A
    /// different card is sent back to the cards grid and its entry is set to -1 before the selected
    /// card takes the slot.
    /// </summary>
    void OnClickedSlot(int slotIndex)
    {
        if (mSelectedCards.Count > 0)
        {
            if (UIButton.current.transform.childCount > 0)
            {
                DeckCard _currentCard = UIButton.current.transform.GetChild(0).GetComponent<DeckCard>();
                if (_currentCard.CardID != mSelectedCards[0].CardID)
                {
                    _currentCard.GetComponent<Animator>().enabled = false;
                    manager.view.SetCardsView(_currentCard, manager.view.CardsGrid.transform, false, true);
                    LocalGameData.DeckData.Decks[curDeck].cardsIndex[slotIndex] = -1;
                }
                else
                    return;
            }
            PlaceCard(mSelectedCards[0], UIButton.current.transform);
        }
    }

    /// <summary>
    /// The slot's sibling index is used as the array position, so slot order in the hierarchy must
    /// match the deck array. The first owned index not already in the deck is stored. When none is
    /// free, the entry is left unchanged but the card is still moved into the slot.
    /// </summary>
    void PlaceCard(DeckCard _newCard, Transform _newParent)
    {
        var _index = _newParent.GetSiblingIndex();
        var _freeIndexes = _newCard.CardsIndexesNotInDeck(curDeck);

        if (_freeIndexes.Count() > 0)
        {
            LocalGameData.DeckData.Decks[curDeck].cardsIndex[_index] = _newCard.CardsIndexesNotInDeck(curDeck).First();
        }

        manager.view.SetCardsView(_newCard, _newParent, true, false, true);

        _newCard.UpdateAmount();

        if (mSelectedCards.Count > 0)
        {
            mSelectedCards.Remove(_newCard);
            manager.view.SelectedGrid.Reposition();
            manager.view.UpdateDeckInfos(curDeck);
        }

        // A direct placement never fills the selected list, so it also ends here, and the saved
        // scroll position is restored.
        if(mSelectedCards.Count == 0)
        {
            ResetToMain();
            SViewPreviousPosition();
        }
    }

    void OnTabChange(UIToggle toggle, int i)
    {
        if (toggle.value)
        {
            curDeck = i;

            // Leaving selection mode first sends any selected cards back before the new deck is
            // shown.
            if (canAllocateCard)
            {
                ResetSelectedGrid();
            }
            manager.view.ChangeDeck(curDeck);
            manager.view.cardDescriptionHandler.ShowInfoButton(null, true);
        }
    }
    #endregion

    #region Reset
    /// <summary>
    /// Returns each card in the selected grid to the cards grid and hides its info icon, then
    /// empties the selection.
    /// </summary>
    void ResetSelectedGrid()
    {
        canAllocateCard = false;
        manager.view.SetSlotsView(slotsBtn, false);

        foreach (Transform card in manager.view.SelectedGrid.GetChildList())
        {
            DeckCard _deckCard = card.GetComponent<DeckCard>();

            if (_deckCard != null)
            {
                _deckCard.GetComponentInChildren<CardVisual>().InfoIcon.SetActive(false);
                manager.view.SetCardsView(_deckCard, manager.view.CardsGrid.transform, false, true);
            }
        }

        mSelectedCards.Clear();
        manager.view.HideSelectedGrid();
    }

    void ResetToMain()
    {
        ResetSelectedGrid();
        manager.view.ChangeDeck(curDeck);
    }

    void SViewPreviousPosition()
    {
        Vector3 _localPosition = manager.view.SView.transform.localPosition;
        _localPosition.y = sViewLocalY;
        manager.view.SView.transform.localPosition = _localPosition;

        Vector2 _clipOffset = manager.view.SView.panel.clipOffset;
        _clipOffset.y = sViewOffsetY;
        manager.view.SView.panel.clipOffset = _clipOffset;

        manager.view.SView.GetComponentInChildren<UITable>().Reposition();
    }
    #endregion

    #region Check Deck in Exit
    /// <summary>
    /// A click outside cancels selection mode only; it does nothing otherwise.
    /// </summary>
    public void OnClickedOutside()
    {
        if (canAllocateCard)
        {
            ResetToMain();
            SViewPreviousPosition();
        }
    }

    /// <summary>
    /// Counts filled slots, and saving requires exactly ten. The arena return flag is cleared
    /// before loading Gameplay, so it works only once.
    /// </summary>
    public void ExitCheck()
    {
        int _currentDeckCount = 0;
        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].childCount > 0)
                _currentDeckCount++;
        }

        if (_currentDeckCount == 10)
        {
            manager.model.SaveDatas(curDeck);

            if (Singleton<SceneHandler>.Instance.CanReturnToArena)
            {
                Singleton<SceneHandler>.Instance.CanReturnToArena = false;
                SceneLoader.Load("Gameplay");
            }
            else
            {
                SceneLoader.Load("MainScreen");
            }
        }
        else
        {
            Modals.ShowWarning(null, LangKeys.CompleteDeck, LangKeys.Ok);
        }
    }
    #endregion
}
