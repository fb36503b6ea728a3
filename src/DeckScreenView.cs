/*
 * Drives the deck editor screen. It lays a saved deck's cards into the controller's slots, stacks
 * the leftover cards in the cards grid one entry per card ID, and updates the deck's name, card
 * count and average cost. ChangeDeck is the main entry and ends with UpdateDeckInfos, which
 * resizes the grid background. ShowSelectedGrid and HideSelectedGrid switch between the full cards
 * panel and a grid of one ID's copies, and every card placement goes through SetCardsView.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class DeckScreenView : DeckScreenElement
{
	public CardDescriptionHandler cardDescriptionHandler;

	[SerializeField] private GameObject cardVisual;
	[SerializeField] private UILabel deckName, manaCost, cardsAmount;
	[SerializeField] private GameObject cardPrefab;

	[SerializeField] private UIGrid cardsGrid;
	[SerializeField] private GameObject cardsPanel;
	[SerializeField] private UIWidget cardBg;

    [SerializeField] private UIScrollView sView;

	[SerializeField] private UIGrid selectedGrid;
    public UIGrid SelectedGrid
    {
        get
        {
            return selectedGrid;
        }
    }

	public UIGrid CardsGrid
    {
        get
        {
            return cardsGrid;
        }
    }

    private UIInput deckNameInput;
	public UIInput DeckNameInput{
        get
		{
			return deckNameInput;
		}
	}

	public UIScrollView SView
	{
		get
		{
			return sView;
		}
	}

	void Awake()
	{
        deckNameInput = deckName.GetComponent<UIInput>();
	}

	public void ChangeDeck(int _curDeck)
	{
	    // Works on a copy of every deck card. Each card placed in a slot is removed from the copy
	    // so duplicate IDs get distinct card objects, and whatever remains goes back to the grid.
	    List<DeckCard> cards = new List<DeckCard>(manager.controller.AllDeckCards);

	    // Entry i of cardsIndex holds an index into TotalCardsList for slot i, or -1 for an empty
	    // slot.
	    for (int i = 0; i < LocalGameData.DeckData.Decks[_curDeck].cardsIndex.Length; i++)
	    {
	        int index = LocalGameData.DeckData.Decks[_curDeck].cardsIndex[i];

	        if (index != -1)
	        {
	            int id = LocalGameData.DeckData.TotalCardsList[index].CardID;

	            // Takes the last unused card with the matching ID and stops at the first hit.
	            for (int j = cards.Count - 1; j >= 0; j--)
	            {
	                DeckCard card = cards[j];

	                if (card.CardID == id)
	                {
	                    card.gameObject.SetActive(true);

	                    if (card.NewText.activeSelf)
	                    {
	                        card.NewText.SetActive(false);
	                    }

	                    SetCardsView(card, manager.controller.Slots[i], true, false, true);
	                    cards.Remove(card);
	                    break;
	                }
	            }
	        }
	    }

	    //Return unused
	    ReturnToCardsGrid(cards, _curDeck);

		UpdateDeckInfos(_curDeck);
	}

	private void ReturnToCardsGrid(List<DeckCard> _list, int _curDeck)
	{
	    // Groups the leftovers by CardID: the first card of each group stays visible with its
	    // amount updated for this deck, and extra copies are hidden, so three copies of one ID
	    // show as one entry.
	    List<GroupPair<int, List<DeckCard>>> groups = _list.GroupBy(x => x.CardID)
	        .Select(grp => new GroupPair<int, List<DeckCard>>(grp.Key, grp.ToList()))
	        .ToList();

	    for (int i = 0; i < groups.Count; i++)
	    {
	        GroupPair<int, List<DeckCard>> pair = groups[i];

	        for (int j = 0; j < pair.CardsList.Count; j++)
	        {
	            DeckCard card = pair.CardsList[j];

	            SetCardsView(card, cardsGrid.transform, false, true);

	            if (j == 0)
	            {
	                card.UpdateAmount(_curDeck);
	            }
	            else
	            {
	                card.gameObject.SetActive(false);
	            }
	        }
	    }
	}

	/// <summary>
	/// Reparents a card and resets its local rotation. _isActive toggles both the amount badge and
	/// the button, _setWidgetSize sizes the card to the new parent or passes null, and _resetPos
	/// centres it.
	/// </summary>
	public void SetCardsView(DeckCard _card, Transform _newParent, bool _setWidgetSize, bool _isActive, bool _resetPos = false)
	{
        _card.transform.SetParent(_newParent);
		_card.AmountObj.SetActive(_isActive);
		_card.ThisButton.isEnabled = _isActive;

		_card.transform.localEulerAngles = Vector3.zero;
		
		if (_setWidgetSize)
		{
		    _card.SetWidgetSize(_newParent);
		}
		else
		{
		    _card.SetWidgetSize(null);
		}

		if (_resetPos)
		{
		    _card.transform.localPosition = Vector3.zero;
		}
	}

	public void UpdateDeckInfos(int _curDeck)
	{
	    deckName.text = LocalGameData.DeckData.Decks[_curDeck].name;

	    // Count is filled slots out of 10. Cost is the summed apCost divided by 10 however many
	    // slots are filled, so a total of 34 reads 3.4.
	    int amount = LocalGameData.DeckData.Decks[_curDeck].cardsIndex.Count(x => x != -1);
	    cardsAmount.text = amount + "/" + 10;

	    float totalManaCost = 0;

	    foreach (var data in LocalGameData.DeckData.DeckCards(_curDeck))
	    {
	        totalManaCost += data.Model.apCost;
	    }

	    manaCost.text = (totalManaCost/10).ToString("F1");

		ResizeCardsBG();
	}

	void ResizeCardsBG()
	{
        // Under 9 children the background is 410 high. Otherwise the loop ends on the largest
        // multiple of 4 below the count, so 10 children give (8/4+1)*156+150 = 618.
        if(cardsGrid.GetChildList().Count < 9)
        {
            cardBg.SetDimensions(cardBg.width, 410);
        }
        else
        {
            for (int i = 1; i < cardsGrid.GetChildList().Count; i++)
            {
                if(i% 4 == 0)
                {
                    cardBg.SetDimensions(cardBg.width, (i/4+1)* 156 +150);
                }
            }
        }
        cardsGrid.Reposition();
	}

	public void ShowSelectedGrid(int _cardID)
	{
	    // Includes inactive cards, since extra copies are hidden in the grid.
	    DeckCard[] list = manager.view.CardsGrid.GetComponentsInChildren<DeckCard>(true);

	    for (int i = 0; i < list.Length; i++)
	    {
	        DeckCard item = list[i];
	        
	        if (item != null)
	        {
                if (item.CardID == _cardID)
                {
                    item.gameObject.SetActive(true);
                    item.GetComponentInChildren<CardVisual>().InfoIcon.SetActive(true);
                    item.transform.GetComponentInChildren<CardVisual>().GetComponent<BoxCollider>().enabled = true;

                    // Each matching copy is moved into selectedGrid and recorded in the
                    // controller's SelectedCards; HideSelectedGrid does not move them back.
                    SetCardsView(item, selectedGrid.transform, false, false);
                    manager.controller.SelectedCards.Add(item);
                }
	        }
	    }

	    sView.ResetPosition();
		selectedGrid.gameObject.SetActive(true);
		cardsPanel.SetActive(false);
		selectedGrid.Reposition();
	}

	public void HideSelectedGrid()
	{
		selectedGrid.gameObject.SetActive(false);
		cardsPanel.SetActive(true);
	}

	/// <summary>
	/// Active slots are clickable and shake, with the card's collider off. Inactive slots restore
	/// the card's collider and rotation, and the info icon is hidden in both cases.
	/// </summary>
	public void SetSlotsView(List<UIButton> slots, bool isActive)
	{
	    foreach (UIButton slot in slots)
	    {
            slot.isEnabled = isActive;

	        if (slot.transform.childCount > 0)
	        {
                slot.GetComponentInChildren<Animator>().enabled = isActive;

                slot.GetComponentInChildren<CardVisual>().GetComponent<BoxCollider>().enabled = !isActive;
	            slot.GetComponentInChildren<CardVisual>().InfoIcon.SetActive(false);

	            if (isActive)
		            slot.GetComponentInChildren<Animator>().Play("CardShake");
	            else
					slot.transform.GetChild(0).localEulerAngles = Vector3.zero;
	        }
	    }
	}

	public GameObject CreateCard(int _id)
	{
		// Each card gets a CardVisual child filled from the cached card at _id, and
		// UIDragScrollView lets drags on the card scroll its view.
		GameObject newCard = NGUITools.AddChild(cardsGrid.gameObject, cardPrefab);
		GameObject newCardVisual = NGUITools.AddChild(newCard, cardVisual);

        newCardVisual.GetComponent<CardVisual>().SetVisuals(CachedResources.GetCachedCards()[_id]);
        newCardVisual.GetComponent<CardVisual>().OnShowInfoButton = cardDescriptionHandler.ShowInfoButton;

        newCardVisual.GetComponent<UIWidget>().updateAnchors = UIRect.AnchorUpdate.OnStart;

        newCardVisual.AddComponent<UIDragScrollView>();

		return newCard;
	}
}
