/*
 * Runs a computer-controlled player as a small state machine. Start spawns a networked guild
 * player, hooks into action point gains and match start and end, and launches Act, which after a
 * random pause each time starts the coroutine named after the current state. Each state coroutine
 * inspects the board through TargetManager, may swap heroes or play a card, and sets the next
 * state. Setting CARD_SETUP draws a card and moves on to CHECKING_CARD_AP.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game.Backend.DataModels;

public class IAController : MonoBehaviour
{
    public GuildPlayer guildPlayer;

    private IAState m_state;
    private ActionPointsHandler APHandler;
    private IAModel IAModel;

    public float minDelay;
    public float maxDelay;
    /// <summary>
    /// Read anew on each use, so each Act pause is a fresh float between minDelay and maxDelay,
    /// both ends included.
    /// </summary>
    private float respondeDelay{
        get{
            return Random.Range (this.minDelay, this.maxDelay);
        }
    }
    
    public IAState state {
        get { return m_state; }
        set { InternalSetState(value); }
    }
    /// <summary>
    /// Action points gained from ActionPointsHandler events and spent when a card is played; AddAP
    /// caps them at maxAPValue.
    /// </summary>
    public int APValue;
    const int maxAPValue = 11;

    private int randomConfiguration;
    public List<CardViewController> cards;
    public CardViewController nextCardToUse;
    private int nextCardManaCost = 0;

    private List<HeroModel> heroToSwap;
    private List<HeroModel> heroToRetreat;

    private bool deckSet = false;

    public DeckManager deckManager;

    public Equipment[] equipmentModifier;

    // Use this for initialization
    void Start ()
    {
        // randomConfiguration is read below, after IAModel's Awake has chosen it, since Unity runs
        // Awake before any Start.
        GameObject guild = PhotonNetwork.Instantiate("GuildPlayer", new Vector3(0,0,0), Quaternion.identity, 0);
        guildPlayer = guild.GetComponent<GuildPlayer>();
        IAModel = GetComponent<IAModel>();
        guildPlayer.SetupAsIA(IAModel);
        guild.GetComponent<GuildPlayer>().OnlinePlayerAllocation(2);
        APHandler = FindObjectOfType<ActionPointsHandler>();
        APHandler.OnApAdded += AddAP;
        FindObjectOfType<MatchFSM>().onStartMatch += StartIA;
        FindObjectOfType<MatchFSM>().onEndMatch += EndIA;
        randomConfiguration = IAModel.randomConfiguration;
        StartCoroutine(Act());
        heroToSwap = new List<HeroModel>();
        heroToRetreat = new List<HeroModel>();
        transform.position = new Vector3 (10000, 10000);
        deckManager = FindObjectOfType<DeckManager>();
    }

    void EndIA()
    {
        this.state = IAState.GAME_ENDED;
    }

    void StartIA()
    {
        // Applies every configured equipment to every hero slot on this side before the first card
        // setup.
        foreach(Equipment eq in equipmentModifier)
            foreach(Slot s in TargetManager.GetIATeam())
                s.heroController.InsertEquipment(eq.name);
        this.state = IAState.CARD_SETUP;
    }
    
    void DrawAndInstantiateCards ()
    {
        if (!deckSet)
        {
            // Deck entry i is placed under the parent of cardSlots[i], so cardSlots needs at least
            // as many entries as the chosen deck.
            for (int i = 0; i < IAModel.configuration[randomConfiguration].deck.Length; i++)
            {
                GameObject card = Instantiate (
                    this.IAModel.configuration [randomConfiguration].deck [i],
                    this.IAModel.cardSlots [i].transform.parent);
                cards.Add(card.GetComponent<CardViewController>());
                CardModel cm = card.GetComponent<CardModel>();
                cm.isHuman = false;
                card.transform.localPosition = Vector3.zero;
            }
            
            foreach (CardViewController c in cards)
                c.model = c.gameObject.GetComponent<CardModel> ();
            if(cards.Count > 0)
                deckSet = true;
            else
                deckSet = false;
        }
        
        // A random card is picked on every call, even when the deck is already built; the int form
        // of Random.Range excludes its upper bound, so any index from 0 to Count - 1 can come up.
        if (cards.Count > 0)
        {
            nextCardToUse = cards[Random.Range(0, cards.Count)];
            nextCardManaCost = nextCardToUse.model.apCost;   
        }
    }

    private void InternalSetState(IAState state)
    {
        // CARD_SETUP is never stored: the draw happens now and the state becomes CHECKING_CARD_AP,
        // so the next Act tick checks the new card's cost.
        if (state == IAState.CARD_SETUP)
        {
            DrawAndInstantiateCards();
            state = IAState.CHECKING_CARD_AP;
        }
        m_state = state;
    }

    /// <summary>
    /// Present so that StartCoroutine by name finds a method for this state; it waits one frame and
    /// does nothing.
    /// </summary>
    IEnumerator CARD_SETUP()
    {
        yield return null;
    }
    
    IEnumerator CHECKING_FRONT_ROW_TARGETS()
    {
        foreach (Slot h in TargetManager.GetIATeam())
        {
            // Leaves for the hero check as soon as a slot with ID under 3 has both its own hero
            // and its frontSlot hero alive.
            if (h.SlotID < 3)
            if (!h.frontSlot.heroModel.isDead)
                if (!h.heroModel.isDead)
                {
                    state = IAState.CHECKING_HERO_CONDITIONS;
                    yield break;
                }
            
            // Otherwise collects columns 0 to 2 on the other side whose hero is alive but whose
            // frontSlot hero is dead, then does the same below for this side; either list being
            // empty ends the move.
            List<int> teamDeadHeroSlots = new List<int>();
            for (int i = 0; i < 3; i ++)
                if (!TargetManager.GetAllies()[i].heroModel.isDead)
                    if (TargetManager.GetAllies()[i].frontSlot.heroModel.isDead)
                        teamDeadHeroSlots.Add(i);
            
            if (teamDeadHeroSlots.Count <= 0)
            {
                state = IAState.CHECKING_HERO_CONDITIONS;
                yield break;
            }
            
            int targetSlotID = teamDeadHeroSlots[Random.Range(0, teamDeadHeroSlots.Count)];
            List<int> enemyDeadHeroSlots = new List<int>();
            
            for (int i = 0; i < 3; i ++)
                if (!TargetManager.GetIATeam()[i].heroModel.isDead)
                    if (TargetManager.GetIATeam()[i].frontSlot.heroModel.isDead)
                        enemyDeadHeroSlots.Add(i);
            
            if (enemyDeadHeroSlots.Count <= 0)
            {
                state = IAState.CHECKING_HERO_CONDITIONS;
                yield break;
            }
            
            Slot blocker = TargetManager.GetIATeam() [enemyDeadHeroSlots[Random.Range(0, enemyDeadHeroSlots.Count)]];
            Slot target = TargetManager.GetAllies() [targetSlotID];

            // When the chosen blocker column is next to the target column, for example 1 and 2,
            // the blocker hero is swapped with the target's frontSlot hero.
            if (Mathf.Abs(blocker.SlotID - targetSlotID) == 1) 
            {
                SwapManager.instance.SwapHero(blocker.heroModel, target.frontSlot.heroModel);
                state = IAState.CHECKING_HERO_CONDITIONS;
                yield break;
            }
            else 
            {
                // Otherwise the blocker moves one column, right or left at random, falling back to
                // the other side at an edge; blocker 0 with target 2 always moves to column 1.
                int rand = Random.Range (0, 2);
                
                if (rand == 0)
                {
                    if (blocker.SlotID + 1 < 3)
                    {
                        SwapManager.instance.SwapHero(blocker.heroModel,
                        TargetManager.GetIATeam()[blocker.SlotID + 1].heroModel);
                        state = IAState.CHECKING_HERO_CONDITIONS;
                        yield break;
                    }
                    else if (blocker.SlotID - 1 >= 0)
                    {
                        SwapManager.instance.SwapHero(blocker.heroModel,
                        TargetManager.GetIATeam()[blocker.SlotID - 1].heroModel);
                        state = IAState.CHECKING_HERO_CONDITIONS;
                        yield break;
                    }
                }
                else
                {
                    if (blocker.SlotID - 1 >= 0)
                    {
                        SwapManager.instance.SwapHero(blocker.heroModel,
                        TargetManager.GetIATeam()[blocker.SlotID - 1].heroModel);
                        state = IAState.CHECKING_HERO_CONDITIONS;
                        yield break;
                    }
                    else if (blocker.SlotID + 1 < 3)
                    {
                        SwapManager.instance.SwapHero(blocker.heroModel,
                        TargetManager.GetIATeam()[blocker.SlotID + 1].heroModel);
                        state = IAState.CHECKING_HERO_CONDITIONS;
                        yield break;
                    }
                }
            }  
        }
        yield return null;
    }

    IEnumerator GAME_ENDED()
    {
        // Once the match ends the state stays here, so Act keeps ticking without acting.
        yield return null;
    }

    IEnumerator CHECKING_CARD_AP()
    {
        // A card is played only when APValue is strictly above its cost; with a cost of 5 and 5 AP
        // it is not played.
        if (nextCardToUse != null)
            if (this.APValue > nextCardManaCost)
            {
                state = IAState.USING_CARD;
                yield break;
            }
            else
            {
                // When the card costs 6 or more above current AP, 2 in 10 ticks (a roll of 8 or 9)
                // draw a new card; a cost of 9 with 2 AP gives a gap of 7, so this can happen.
                if (nextCardToUse.model.apCost - this.APValue >= 6 && Random.Range(0, 10) > 7)
                    state = IAState.CARD_SETUP;
                else
                    state = IAState.CHECKING_FRONT_ROW_TARGETS;
            }
        else
        {
            state = IAState.CHECKING_FRONT_ROW_TARGETS;
        }
        yield return null;
    }
    IEnumerator SWAP()
    {
        // Heroes flagged for swapping take priority; retreats are tried only when the swap list is
        // empty.
        if (heroToSwap.Count > 0)
        {
            int r = Random.Range(0, heroToSwap.Count);
            // Takes the first listed slot whose hero is alive and can swap; if the chosen hero is
            // dead, none qualify and the list is still cleared.
            foreach (int slotPossibleSwipeID in heroToSwap[r].slot.possibleSwipeID)
            {
                if (TargetManager.GetIATeam()[slotPossibleSwipeID].heroModel.isDead)
                    continue;
                else if (!TargetManager.GetIATeam()[slotPossibleSwipeID].heroModel.CanSwap)
                    continue;

                if (heroToSwap[r].isDead)
                    continue;
                else
                {
                    SwapManager.instance.SwapHeroByID(heroToSwap[r], slotPossibleSwipeID);
                    heroToSwap.Clear();
                    state = IAState.CHECKING_CARD_AP;
                    yield break;
                }
            }
            heroToSwap.Clear();
            state = IAState.CHECKING_CARD_AP;
            yield break;
        }
        else
        {
            if (heroToRetreat.Count > 0)
            {
                int r = Random.Range(0, heroToRetreat.Count);
                foreach (int slotPossibleSwipeID in heroToRetreat[r].slot.possibleSwipeID)
                {
                    // A retreat only targets the back slot of the hero's own column, for example
                    // slot 1 retreats into slot 4.
                    if (slotPossibleSwipeID == (heroToRetreat[r].SlotID + 3))
                    {
                        if (TargetManager.GetIATeam()[slotPossibleSwipeID].heroModel.isDead)
                            continue;
                        else if (!TargetManager.GetIATeam()[slotPossibleSwipeID].heroModel.CanSwap)
                            continue;

                        if (heroToRetreat[r].isDead)
                            continue;
                        else
                        {
                            SwapManager.instance.SwapHeroByID(heroToRetreat[r], slotPossibleSwipeID);
                            heroToRetreat.Clear();
                            state = IAState.CHECKING_CARD_AP;
                            yield break;
                        }
                    }
                    else
                        continue;
                }
                heroToRetreat.Clear();
                state = IAState.CHECKING_CARD_AP;
                yield break;
            }
            else
            {
                state = IAState.CHECKING_CARD_AP;
            }
        }

        yield return null;
    }

    IEnumerator CHECKING_HERO_CONDITIONS()
    {
        foreach (Slot h in TargetManager.GetIATeam())
        {
            if (!h.heroModel.isDead)
            {
                // A hero gets one swap entry per matching condition, so several matches weight it
                // more in SWAP's random pick.
                foreach (Condition c in h.heroModel.conditions)
                {
                    if (c.conditionTypeID == 3)
                        heroToSwap.Add(h.heroModel);
                }

                // Front slots (ID 0 to 2) retreat when hp is at or below a roll from 500 to 999; a
                // hero at 700 hp retreats on 300 of the 500 rolls, 60 percent.
                if (h.heroModel.SlotID <= 2)
                    if (h.heroModel.hp <= Random.Range(500, 1000))
                        heroToRetreat.Add(h.heroModel);
            }
        }

        if (heroToRetreat.Count > 0 || heroToSwap.Count > 0)
            state = IAState.SWAP;
        else
            state = IAState.CHECKING_CARD_AP;
        
        yield return null;
    }

    IEnumerator CHECKING_NEXT_ACTION()
    {
        yield return null;
    }

    IEnumerator USING_CARD()
    {
        // Possible targets are refreshed right before use; with none, no card is played and no AP
        // is spent, but a new card is still drawn.
        nextCardToUse.SetPossibleTargets();
        
        if (nextCardToUse.model.possibleTargets.Count > 0)
        {
            nextCardToUse.DoAction(nextCardToUse.model.possibleTargets[Random.Range(0,nextCardToUse.model.possibleTargets.Count)]);
            this.deckManager.RpcShowCardToOponent(this.nextCardToUse.model.CardID);
            this.APValue -= this.nextCardToUse.model.apCost;
        }   
        state = IAState.CARD_SETUP;
        yield return null;
    }

    IEnumerator Act ()
    {
        while(true)
        {
			yield return new WaitForSeconds (this.respondeDelay);
			
            // Each tick starts the coroutine named by the current state's ToString, so every
            // IAState value needs a same-named IEnumerator method here.
            StartCoroutine(state.ToString());
        }

    }
    
    void AddAP ()
    {
        // APValue stops at maxAPValue.
        if (APValue < maxAPValue)
            this.APValue++;
    }
    
}
