/*
 * Stores deck state in one file: the selected deck index, the current deck, all owned cards, the
 * deck names and six per-deck ID lists. DeckCards and ForgeData hold their own persistent fields
 * whose keys carry an index, so several records share one file without clashing. Getters supply
 * defaults where nothing is stored; some of those defaults are saved and some are only returned.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Game.Backend.DataModels;

public class DeckData
{    
    private const string fileName = "DeckData.bytes";
    
    private IntPersistentData currentSelectedDeck = new IntPersistentData(fileName, "CurrentSelectedDeck");
    
    private CardListPersistentData currentDeck = new CardListPersistentData(fileName, "CurrentDeck");

    private CardListPersistentData totalCardsList = new CardListPersistentData(fileName, "CardsList");
    
    private StringListPersistentData decksNames = new StringListPersistentData(fileName, "DecksNames");

    private List<DeckCards> deckCardsList = new List<DeckCards> ();

    public DeckData()
    {

    }
    
    public int CurrentSelectedDeck
    {
        get
        {
            // A stored -1 is rewritten as 0 on read, so deck 0 is the fallback selection.
            if (currentSelectedDeck.PersistentData == -1)
                currentSelectedDeck.PersistentData = 0;
            
            return currentSelectedDeck.PersistentData;
        }
        set { currentSelectedDeck.PersistentData = value; }
    }
    
    public List<CardData> CurrentDeck
    {
        get
        {
            // The empty list returned here is not stored; adding cards to it changes nothing
            // lasting unless the list is assigned through the setter.
            if (currentDeck.PersistentData == null)
                return new List<CardData>();
            else
                return this.currentDeck.PersistentData;
        }
        set { currentDeck.PersistentData = value; }
    }

    public List<CardData> TotalCardsList
    {
        get
        {
            if (totalCardsList.PersistentData == null)
                return new List<CardData>();
            else
                return this.totalCardsList.PersistentData;
        }
        set { totalCardsList.PersistentData = value; }
    }
    
    public List<string> DecksNames
    {
        get
        {
            // Unlike the card lists, the six default names are saved on first read, so later reads
            // return the same stored list.
            if (decksNames.PersistentData == null)
            {
                decksNames.PersistentData = new List<string>
                {
                    "DECK 01",
                    "DECK 02",
                    "DECK 03",
                    "DECK 04",
                    "DECK 05",
                    "DECK 06"
                };
            }
            return decksNames.PersistentData;
        }
        set { decksNames.PersistentData = value; }
    }

    public List<DeckCards> DeckCardsList
    {
        get
        {
            // Built lazily once; each DeckCards reads the keys DeckCards0 to DeckCards5 in the
            // same file, matching the six default deck names.
            if (deckCardsList.Count <= 0)
            {
                for (int i = 0; i < 6; i ++)
                {
                    DeckCards deckCards = new DeckCards(fileName, i);
                    this.deckCardsList.Add(deckCards);
                }
            }
            return this.deckCardsList;
        }
    }
}

/// <summary>
/// Holds one deck's card IDs under a key made from the given index.
/// </summary>
public class DeckCards
{
    private IntListPersistentData cards;
        
    public DeckCards(string _fileName, int _index)
    {
        this.cards = new IntListPersistentData(_fileName, "DeckCards" + _index);
    }

    public List<int> CardsID
    {
        get
        {
            // With nothing stored, a fresh empty list is returned and not saved.
            if (this.cards.PersistentData == null)
            {
                return new List<int>();
            }
            else
            {
                return this.cards.PersistentData;
            }
        }
        set { this.cards.PersistentData = value; }
    }
}

/// <summary>
/// One forge slot whose four values are stored under keys ending in the forge index, for example
/// IsActive2 for forge 2.
/// </summary>
public class ForgeData
{
    private BoolPersistentData isUnlocked;
    private BoolPersistentData isActive;
    private IntPersistentData boosterType;
    private DateTimePersistentData purchaseTime;

    /// <summary>
    /// All four keys share the file passed in, so records for different indices sit side by side.
    /// </summary>
    public ForgeData(string fileName, int forgeIndex)
    {
        isActive = new BoolPersistentData(fileName, "IsActive" + forgeIndex);
        boosterType = new IntPersistentData(fileName, "BoostType" + forgeIndex);
        purchaseTime = new DateTimePersistentData(fileName, "PurchaseTime" + forgeIndex);
        isUnlocked = new BoolPersistentData(fileName, "IsUnlocked" + forgeIndex);
    }

    public bool IsUnlocked
    {
        get
        {
            return isUnlocked.PersistentData;
        }
        set
        {
            isUnlocked.PersistentData = value;
        }
    }
    public bool IsActive
    {
        get
        {
            return isActive.PersistentData;
        }
        set
        {
            isActive.PersistentData = value;
        }
    }
    public int BoosterType
    {
        get
        {
            return boosterType.PersistentData;
        }
        set
        {
            boosterType.PersistentData = value;
        }
    }
    public DateTime PurchaseTime
    {
        get
        {
            return purchaseTime.PersistentData;
        }
        set
        {
            purchaseTime.PersistentData = value;
        }
    }
}
