/*
 * Wraps a card ID and derives its stats from shared game data: the broken count from the deck
 * data, the model from the card cache, and the rank, remaining count and reward from the
 * break-cards tier table.
 */
using UnityEngine;
using Game.Backend.DataModels;
using System.Linq;

[System.Serializable]
public class CardData
{
    public int cardID = -1;

    public CardData(int id)
    {
        this.cardID = id;
    }

    public int CardID
    {
        get { return cardID; }
    }
    
    public int NumberOfCardsBroken
    {
        get
        {
            Game.Backend.DataModels.DeckData.CardsBroken c = LocalGameData.DeckData.BrokenAmounts.FirstOrDefault(x => x.cardID == this.cardID);
            if (c != null)
                return c.nBroken;
            return 0;
        }
    }

    public CardModel Model
    {
        get
        {
            return CachedResources.GetCachedCards()[cardID];
        }
    }

    public int Rank
    {
        get
        {   
            // Rank is the index of the first tier that needs more breaks than have been done: with
            // tiers of 10, 30 and 60 and 12 broken, Rank is 1 and AmountNeeded is 30 - 12 = 18.
            // First throws once every tier is reached.
            Game.Backend.DataModels.MetaData.BreakCards tier = LocalGameData.MetaData.BreakCardsMetadata.First(x => x.AmountNeeded > NumberOfCardsBroken);
            return  System.Array.IndexOf(LocalGameData.MetaData.BreakCardsMetadata, tier);
        }
    }

    public int AmountNeeded
    {
        get
        {
            return LocalGameData.MetaData.BreakCardsMetadata[Rank].AmountNeeded - this.NumberOfCardsBroken;
        }
    }
    
    public Game.Backend.DataModels.MetaData.Currency Reward
    {
        get
        {
            return LocalGameData.MetaData.BreakCardsMetadata[Rank].Reward;
        }
    }

    public int Quantity {
        get
        {
            return LocalGameData.DeckData.TotalCardsList.Count(x => x.CardID == CardID);
        }
    }
}
