/*
 * Runs one deck or action-point operation chosen by type, with cardID and value as its parameters,
 * and raises onActionEnd in the same frame. Awake finds the DeckManager, and finds the
 * ActionPointsHandler only for AP_FREQUENCY, so type must already be set when Awake runs.
 */
using UnityEngine;
using System.Collections;

public class ActionDeck : BaseAction
{

    public enum DeckActionType {
        DRAW, DISCARD, DRAW_CHOOSE, REDUCE_AP_COST_ALL, REDUCE_AP_CHOOSE, CHANGE_AP_VALUE,
        STOP_AP, AP_FREQUENCY, ADD_CARD_TO_DECK
    }

    private DeckManager deckManager;
    
    public override void Awake()
    {
        onActionStart += DoAction;
        deckManager = FindObjectOfType<DeckManager>();

        if(type == DeckActionType.AP_FREQUENCY)
        {
            // Only AP_FREQUENCY reads apHandler; for every other type it stays null.
            apHandler = FindObjectOfType<ActionPointsHandler>();
        }

        base.Awake();
    }

    public DeckActionType type;
    public int cardID = -1;
    public float value;
    private ActionPointsHandler apHandler;

    /// <summary>
    /// No branch of DoDeckAction reads targetSlot, so the slot defaults to null.
    /// </summary>
    public void DoAction(Slot slot = null)
    {
        targetSlot = slot;
        StartCoroutine(DoDeckAction());
    }

    public IEnumerator DoDeckAction()
    {
        switch (type)
        {
            case DeckActionType.DISCARD:
                deckManager.DiscardCard();
            break;

            case DeckActionType.DRAW:
                deckManager.DrawNextCard();
            break;

            case DeckActionType.DRAW_CHOOSE:
                deckManager.DrawNextCard(cardID);
            break;

            case DeckActionType.REDUCE_AP_CHOOSE:
                // Integer operations floor value: 2.7 becomes 2, and -1.5 becomes -2.
                deckManager.ChangeCardAPCost(Mathf.FloorToInt(value), cardID);
            break;

            case DeckActionType.REDUCE_AP_COST_ALL:
                deckManager.ChangeAllHandAPCost(Mathf.FloorToInt(value));
                break;

            case DeckActionType.CHANGE_AP_VALUE:
                // Uses the DeckManager's own apHandler, not the one cached in Awake.
                deckManager.apHandler.AddAP(Mathf.FloorToInt(value));
                break;
            case DeckActionType.STOP_AP:
                break;

            case DeckActionType.AP_FREQUENCY:
                // The frequency modifier takes value without flooring it.
                apHandler.apGainFrequencyModifier = value;
                break;
            case DeckActionType.ADD_CARD_TO_DECK:
                deckManager.AddCardToDeck(Mathf.FloorToInt(value));
                break;
            default:
                break;
        }

        if (onActionEnd != null) onActionEnd();

        yield return null;            
    }    
}
