/*
 * Records the saved selected deck in Start and then starts the controller, which reads
 * LoadedCurSelectedDeck while building its tabs. SaveDatas sends the chosen deck and the card
 * index lists of six decks to GameSparks as separate requests, and each successful reply reloads
 * DeckData from the "deck" script data.
 */
using UnityEngine;
using System.Linq;

public class DeckScreenModel : DeckScreenElement
{
    int mLoadedCurSelectedDeck;
    public int LoadedCurSelectedDeck { get { return mLoadedCurSelectedDeck; } }

    #region Initialize
    void Start()
    {
        mLoadedCurSelectedDeck = LocalGameData.DeckData.SelectedDeck;
        manager.controller.StartController();
    }
    #endregion

    #region GameSparks
    public void SaveDatas(int _curDeck)
    {
        // Salva e recupera deck escolhido
        new GameSparks.Api.Requests.LogEventRequest().SetEventKey("UPDATE_SELECTED_DECK").SetEventAttribute("deckIndex", _curDeck).Send((x) =>
        {
            if (!x.HasErrors)
            {
                LocalGameData.DeckData.FromGSData("deck", x.ScriptData);
            }
        });

        // Salva e recupera os decks individuais
        for (int i = 0; i < 6; i++)
        {
            new GameSparks.Api.Requests.LogEventRequest().SetEventKey("UPDATE_DECK_INDEXES").SetEventAttribute("deckIndex", i).SetEventAttribute("newCards", LocalGameData.DeckData.Decks[i].cardsIndex.ToList()).Send((x) =>
            {
                if (!x.HasErrors)
                {
                    LocalGameData.DeckData.FromGSData("deck", x.ScriptData);
                }
            });
        }
    }
    #endregion
}
