/*
 * Builds a shuffled list of card prefabs from the tutorial arena or the saved selected deck, then
 * deals them into the hand slots. Drawing never removes a prefab from that list, so draws cycle
 * through it. A card is drawn by tapping an empty slot, which costs one whole action point, or by
 * a timer that draws for free. If the hand was full, the timer draw is retried once a card is
 * used. Each hand card listens to action point changes until it is used or discarded. Used cards
 * are sent to the other players over a Photon RPC and animate into a history grid using pooled
 * visuals.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class DeckManager : MonoBehaviour
{
    public ActionPointsHandler apHandler;
    public Action OnCardUsed;

    [SerializeField]
    private float autoDrawDelay = 10;
    [SerializeField]
    private UISprite nextCardSprite;

    [SerializeField]
    private GameObject[] cardsSlots;

    [SerializeField]
    private GameObject cardVisual;
    [SerializeField]
    private GameObject cardsContainer;
    [SerializeField]
    private GameObject cardHistory;
    [SerializeField]
    private UIGrid historyGrid;

    [SerializeField]
    private GameObject descriptionBox;
    [SerializeField]
    private UILabel cardTitle;
    [SerializeField]
    private UILabel cardDesc;

    [SerializeField]
    private UISprite nextCardProgressSprite;

    private List<GameObject> deckCards = new List<GameObject>();
    /// <summary>
    /// Hand cards stored by each slot's sibling index; null marks an empty slot.
    /// </summary>
    private GameObject[] handCards = new GameObject[5];
    private GameObject curSelectedCard;
    private GameObject[] cardsPool;

    /// <summary>
    /// Starts at -1 so the first increment gives index 0; reaching the deck size wraps to 0, so
    /// with 6 cards a value of 5 incremented becomes 0.
    /// </summary>
    private int mCardCount = -1;
    public int CardCount
    {
        get
        {
            return mCardCount;
        }
        set
        {
            mCardCount = value;
            if (mCardCount >= deckCards.Count)
            {
                mCardCount = 0;
            }
        }
    }
    private int historyCount = 0;

    private bool autoDrawCall = false;
    private float timeToDraw = 0;

    void OnDisable()
    {
        // AutoDraw is started by name, which is what lets it be stopped by name here.
        StopCoroutine("AutoDraw");
    }

    void OnEnable()
    {
        // StartDeck begins the automatic draw; it begins again each time the deck is enabled again.
        if (cardsPool != null)
            StartCoroutine("AutoDraw", autoDrawDelay);
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.1f);

        photonView = GetComponent<PhotonView>();
        // In the tutorial the deck starts here only at tutorial part 4, and other parts start
        // nothing from this method; outside the tutorial the deck waits for the pre-match event.
        if (LocalSaveData.TutorialData.IsTutorialActive)
        {
            if (TutorialManager.Instance.controller.CurrentTutorialPart == 4)
            {
                StartDeck();
            }
        }
        else
        {
            FindObjectOfType<MatchFSM>().onPreMatch += StartDeck;
        }
    }

    PhotonView photonView;

    void StartDeck()
    {

        if(LocalSaveData.TutorialData.IsTutorialActive)
        {
            foreach (int _card in TutorialManager.Instance.controller.tutorialArena.initialCards)
            {
                GameObject card = Resources.Load("Cards/Card" + _card) as GameObject;
                deckCards.Add(card);
            }
        } else
        {
            foreach(CardData _card in LocalGameData.DeckData.DeckCards(LocalGameData.DeckData.SelectedDeck))
            {
                GameObject card = Resources.Load("Cards/Card" + _card.CardID) as GameObject;
                deckCards.Add(card);
            }
        }

        ShuffleList.Shuffle(deckCards);
        // Each slot gets its click handler and a card. deckCards needs at least one entry because
        // CreateCardGO indexes it, and with fewer cards than slots the cycle wraps and repeats
        // prefabs.
        for (int i = 0; i < cardsSlots.Length; i++)
        {
            EventDelegate.Set(cardsSlots[i].GetComponent<UIButton>().onClick, () => { OnClickedCardSlot(); });
            CreateCardGO(cardsSlots[i]);
            if (i == cardsSlots.Length - 1)
                CheckNextCard();
        }

        // Assigning cardsPool also marks the deck as started, which OnEnable checks before
        // restarting the draw timer.
        cardsPool = new GameObject[CachedResources.GetCachedCards().Count];
        StartCoroutine("AutoDraw", autoDrawDelay);
    }

    public void AddCardToDeck(int cardID)
    {
        GameObject card = Resources.Load("Cards/Card" + cardID) as GameObject;
        deckCards.Add(card);
        // The whole list is reshuffled while CardCount keeps its position, so the upcoming card
        // changes and the preview is refreshed.
        ShuffleList.Shuffle(deckCards);
        CheckNextCard();
    }
    void Update()
    {
        // Any finished first touch hides the description box.
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                descriptionBox.SetActive(false);
            }
        }
    }

    public void ChangeCardAPCost(int amount, int cardID = -1)
    {
        int index = 0;
        CardModel randomCardModel = null;
        // With an ID, the hand is searched for the first card carrying it; reaching the fifth slot
        // without a match logs and returns. A match in the fifth slot breaks out before that
        // check.
        if (cardID > -1)
        {
            for (int i = 0; i < 5; i++)
            {
                if (handCards[i] != null)
                {
                    CardModel cardModel = handCards[i].GetComponent<CardModel>();
                    if (cardModel.CardID == cardID)
                    {
                        index = i;
                        break;
                    }
                }
                if (i == 4)
                {
                    Debug.Log("CARD NOT FOUND...");
                    return;
                }
            }
        }
        else
        {
            List<CardModel> cards = new List<CardModel>();
            for (int i = 0; i < 5; i++)
            {
                if (handCards[i] != null)
                {
                    CardModel cardModel = handCards[i].GetComponent<CardModel>();
                    cards.Add(cardModel);
                }
            }
            // With an empty hand no card is chosen, and the change falls through to "CARD NOT FOUND".
            if (cards.Count > 0)
                randomCardModel = cards[UnityEngine.Random.Range(0, cards.Count)];
        }
        
        // In the ID path randomCardModel stays null and the found index is used. The amount is
        // subtracted, so an amount of 2 turns a cost of 5 into 3.
        if (randomCardModel == null)
        {
            if (handCards[index] != null)
            {
                randomCardModel = handCards[index].GetComponent<CardModel>();
                randomCardModel.apCost -= amount;
            }
            else
            {
                Debug.Log("CARD NOT FOUND...");
            }
        }
        else
        {
            randomCardModel.apCost -= amount;
        }
    }

    public void ChangeAllHandAPCost(int amount)
    {
        for (int i = 0; i < 5; i++)
        {
            if (handCards[i] != null)
            {
                handCards[i].GetComponent<CardModel>().apCost -= amount;
            }
        }
    }

    private void OnSelectedCard(CardModel _cardModel, CardViewController _card)
    {
        descriptionBox.SetActive(true);
        cardTitle.text = _cardModel.cardName;
        cardDesc.text = _cardModel.cardDescription;

        // Choosing a different card lowers the previous one back to its resting position and
        // raises the clicked one by 50 units; clicking the selected card again only refreshes the
        // text.
        if (_card.gameObject != curSelectedCard)
        {
            if (curSelectedCard)
            {
                TweenPosition.Begin(curSelectedCard, 0.1f, Vector3.zero, false);
                curSelectedCard.GetComponent<CardViewController>().IsClicked = false;
            }
            if (_card.IsClicked)
            {
                Vector3 newPos = new Vector3(_card.transform.localPosition.x, _card.transform.localPosition.y + 50, _card.transform.localPosition.z);
                TweenPosition.Begin(_card.gameObject, 0.2f, newPos, false);
                Debug.Log("Tween Card " + newPos);
                curSelectedCard = _card.gameObject;
            }
        }
    }

    private void OnUsedCard(int _cardID, int _index)
    {
        // Unsubscribes before the slot is cleared, since the card is reached through
        // handCards[_index].
        apHandler.OnAPGained -= handCards[_index].GetComponent<CardViewController>().CheckAPCost;
        handCards[_index] = null;
        ShowCardToOponent(_cardID);
        if (OnCardUsed != null)
            OnCardUsed();
        // A timer draw that found the hand full was remembered in autoDrawCall and is made now,
        // without cost, into the slot just freed.
        if (autoDrawCall)
        {
            autoDrawCall = false;
            timeToDraw = 0;
            DrawNextCard(-1, false, null, true);
        }
    }

    private void OnClickedCardSlot()
    {
        // Only an empty slot draws; tapping a slot that holds a card does nothing here.
        if (UIButton.current.transform.childCount == 0)
        {
            DrawNextCard(-1, true, UIButton.current.gameObject);
        }
    }

    IEnumerator AutoDraw(float _t)
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            // The timer counts in half-second ticks. With autoDrawDelay 10 the fill rises by 0.05
            // per tick and a draw is tried on the 20th. A successful draw resets timeToDraw;
            // otherwise the timer keeps growing and the draw is retried every tick.
            timeToDraw += 0.5f;
            nextCardProgressSprite.fillAmount = timeToDraw / autoDrawDelay;
            if (timeToDraw >= autoDrawDelay)
            {
                DrawNextCard(-1, false, null, true);
            }
        }
    }

    public void DrawNextCard(int _cardID = -1, bool _canReduceAP = true, GameObject _slot = null, bool _autoDrawCall = false)
    {
        // actionPoints reads in whole points, so a tapped draw needs at least one; timer draws
        // skip this check.
        if (ActionPointsHandler.instance.actionPoints < 1 && !_autoDrawCall)
        {
            return;
        }
        else
        {
            bool freeSlot = Array.Exists(handCards, x => x == null);
            if (deckCards.Count > 0 && freeSlot)
            {
                if (_slot == null)
                {
                    _slot = GetNextEmptySlot();
                }
                // A named card is taken from the deck by ID without moving CardCount, resetting
                // the timer or charging points. An ID not in the deck logs and returns before the
                // preview update.
                if (_cardID > -1)
                {
                    for (int i = 0; i < deckCards.Count; i++)
                    {
                        CardModel _card = deckCards[i].GetComponent<CardModel>();
                        if (_card.CardID == _cardID)
                        {
                            CreateCardGO(_slot, deckCards[i]);
                            break;
                        }
                        else if (i == deckCards.Count - 1)
                        {
                            Debug.Log("CARD NOT FOUND...");
                            return;
                        }
                    }
                }
                else
                {
                    CreateCardGO(_slot);
                    timeToDraw = 0;
                    // Tapped draws pass true and pay one whole point through AddAP(-1); timer
                    // draws pass false.
                    if (_canReduceAP)
                    {
                        apHandler.AddAP(-1);
                    }
                }
                CheckNextCard();
            }
            else
            {
                // With no free slot or an empty deck, only timer draws are remembered for
                // OnUsedCard.
                if (_autoDrawCall)
                {
                    autoDrawCall = true;
                }
            }
        }
    }

    public void DiscardCard(bool _removeFromHand = false, int _cardID = -1)
    {
        // cardsInHand is a new list, so removals from it leave the handCards array itself
        // unchanged.
        var result = from x in handCards where x != null select x;
        var cardsInHand = result.ToList();
        if (_removeFromHand)
        {
            if (_cardID == -1)
            {
                _cardID = GetRandomCardID(cardsInHand);
            }
            DiscardingCard(cardsInHand, _cardID);
        }
        else
        {
            // Without removeFromHand, a random deck card ID is taken; that ID is discarded from
            // the hand and dropped from the deck list.
            if (_cardID == -1)
            {
                _cardID = GetRandomCardID(deckCards);
            }
            DiscardingCard(cardsInHand, _cardID);
            DiscardingCard(deckCards, _cardID);
        }
    }

    private int GetRandomCardID(List<GameObject> _list)
    {
        // An empty list gives no ID, so nothing is discarded.
        if (_list.Count == 0)
            return -1;
        int _index = UnityEngine.Random.Range(0, _list.Count);
        return _list[_index].GetComponent<CardModel>().CardID;
    }

    private void DiscardingCard(List<GameObject> _list, int _cardID)
    {
        // Walks from the end so removing entries does not shift the ones still to visit.
        for (int i = _list.Count - 1; i >= 0; i--)
        {
            GameObject _card = _list[i];
            CardModel _model = _card.GetComponent<CardModel>();
            if (_model.CardID == _cardID)
            {
                _list.Remove(_card);
                // Deck entries are prefab assets and not in any scene hierarchy, so they are only
                // dropped from the list; instantiated hand cards are also unsubscribed and
                // destroyed.
                if (_card.activeInHierarchy)
                {
                    apHandler.OnAPGained -= _card.GetComponent<CardViewController>().CheckAPCost;
                    Destroy(_card);
                }
            }
        }
    }

    private void CheckNextCard()
    {
        if (deckCards.Count > 0)
        {
            nextCardSprite.enabled = true;
            // Mirrors CardCount's wrap: with 6 cards and CardCount 5 the preview shows index 0,
            // the card the next CreateCardGO will take.
            int _index = CardCount + 1;
            if (_index >= deckCards.Count)
            {
                _index = 0;
            }
            nextCardSprite.spriteName = deckCards[_index].GetComponent<CardModel>().SpriteName;
        }
        else
        {
            nextCardSprite.enabled = false;
        }
    }

    private void CreateCardGO(GameObject _slot, GameObject _card = null)
    {
        if (_card == null)
        {
            CardCount++;
            _card = deckCards[CardCount];
        }
        // CreateCardGO stores by sibling index while GetNextEmptySlot scans by array position, so
        // the two agree only when each slot's sibling index equals its position in cardsSlots.
        int _index = _slot.transform.GetSiblingIndex();
        GameObject card = NGUITools.AddChild(_slot, _card);
        CardModel model = card.GetComponent<CardModel>();

        model.OnCardUsed += OnUsedCard;
        model.OnClicked += OnSelectedCard;
        model.SlotIndex = _index;
        // Every card subscribes to AP changes so it can update its own affordability, until it is
        // used or discarded.
        apHandler.OnAPGained += card.GetComponent<CardViewController>().CheckAPCost;

        handCards[_index] = card;
    }

    private GameObject GetNextEmptySlot()
    {
        GameObject slot = null;
        for (int i = 0; i < cardsSlots.Length; i++)
        {
            if (handCards[i] == null)
            {
                slot = cardsSlots[i];
                break;
            }
        }
        return slot;
    }

    private void ShowCardToOponent(int _cardID)
    {
        // Sent to the other clients only, so the player who used the card does not see this
        // animation.
        photonView.RPC("RpcShowCardToOponent", PhotonTargets.Others, _cardID);
    }

    [PunRPC]
    public void RpcShowCardToOponent(int _cardID)
    {
        StartCoroutine(ShowUsedCard(_cardID));
    }

    IEnumerator ShowUsedCard(int _cardID)
    {
        // The pool slot is the card ID minus one, and CheckCardPool adds the one back for the
        // cached lookup, so ID 3 uses pool slot 2 and cached entry 3.
        GameObject card = CheckCardPool(_cardID-1);
        TweenScale scaleCard = TweenScale.Begin(card, 0.3f, new Vector3(0.45f, 0.45f, 0.45f));
        scaleCard.delay = 0.5f;
        scaleCard.method = UITweener.Method.EaseOut;
        // Scale and move both wait 0.5 seconds and take 0.3, so the 0.8 second wait ends as they
        // finish. The card lands 320 units below the grid's grandparent.
        Vector3 newPos = historyGrid.transform.parent.parent.localPosition;
        newPos.y -= 320;
        TweenPosition moveCard = TweenPosition.Begin(card, 0.3f, newPos);
        moveCard.delay = 0.5f;
        moveCard.method = UITweener.Method.EaseOut;

        yield return new WaitForSeconds(0.8f);
        CardTweenFinished(card);
    }
    private void CardTweenFinished(GameObject _card)
    {
        // Hidden rather than destroyed so CheckCardPool can reuse it.
        _card.SetActive(false);
        GameObject newCardHistory = NGUITools.AddChild(historyGrid.gameObject, cardHistory);
        // Zero-padded counter: 7 becomes "0007".
        newCardHistory.name = historyCount.ToString("D4");
        historyCount++;
        newCardHistory.GetComponent<UISprite>().spriteName = _card.GetComponent<UISprite>().spriteName;
        historyGrid.Reposition();
        // Past 10 entries the first five listed are destroyed. Destroy is deferred to the end of
        // the frame, so rereading the child list each pass still sees the same first five; 11
        // entries leave 6.
        if (historyGrid.GetChildList().Count > 10)
        {
            for (int i = 0; i < 5; i++)
            {
                Destroy(historyGrid.GetChildList()[i].gameObject);
            }
        }
    }

    private GameObject CheckCardPool(int _index)
    {
        // First use creates the visual; later uses reset the anchor, position and scale left over
        // from the last animation.
        if (cardsPool[_index] == null)
        {
            GameObject newCard = NGUITools.AddChild(cardsContainer, cardVisual);
            newCard.GetComponent<CardVisual>().SetVisuals(CachedResources.GetCachedCards()[_index + 1]);
            cardsPool[_index] = newCard;
            return cardsPool[_index];
        }
        else
        {
            cardsPool[_index].SetActive(true);
            cardsPool[_index].GetComponent<UIWidget>().SetAnchor(null);
            cardsPool[_index].transform.localPosition = Vector3.zero;
            cardsPool[_index].transform.localScale = Vector3.one;
            return cardsPool[_index];
        }
    }

}
