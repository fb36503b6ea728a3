/*
 * Holds the player's owned cards and decks as sent by the backend. FromGSData fills TotalCardsList
 * with one CardData per owned card, plus the broken-card counts and the decks. A deck refers to
 * cards by their index in TotalCardsList, with -1 marking an empty place. The query methods
 * translate between deck places, list indexes and card ids. FromGSData must run before any getter
 * or query, because the arrays start unset.
 */
using GameSparks.Api.Requests;
using GameSparks.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Backend.DataModels
{
    /// <summary>
    /// Deck Data of any User.
    /// </summary>
    [Serializable]
    public class DeckData
    {
        /// <summary> Your cards available. </summary>
        public class CardsBroken
        {
            /// <summary> The Card ID. </summary>
            public int cardID = -1;

            /// <summary> The amount card is broken. </summary>
            public int nBroken;

            /// <summary> Constructor. </summary>
            public CardsBroken(int id, int amount)
            {
                this.cardID = id;
                this.nBroken = amount;
            }
        }

        /// <summary> Your Decks available. </summary>
        [Serializable]
        public class Deck
        {
            /// <summary> Deck name. </summary>
            public string name;

            /// <summary> All Index available. </summary>
            public int[] cardsIndex = new int[9] { -1, -1, -1, -1, -1, -1, -1, -1, -1 };

            /// <summary> Constructor. </summary>
            public Deck(string name, int[] cardsIndex)
            {
                this.name = name;
                this.cardsIndex = cardsIndex;
            }
        }

        /// <summary> Decks the data. </summary>
        private Deck[] decks { get; set; }

        /// <summary> The index selected. </summary>
        public int SelectedDeck { get; private set; }

        /// <summary> The Break resources. </summary>
        private CardsBroken[] brokenAmounts { get; set; }

        /// <summary> Gets all cards. </summary>
        public CardData[] TotalCardsList { get; private set; }

        /// <summary> Gets A Deck Selected. </summary>
        public Deck CurrentDeck
        {
            // SelectedDeck is used as an index, so it must lie within the decks of the latest
            // data.
            get { return this.decks[this.SelectedDeck]; }
        }

        /// <summary> Gets your current Broken amount. Is necesary to restore before read </summary>
        public CardsBroken[] BrokenAmounts
        {
            get { return this.brokenAmounts; }
        }

        /// <summary> Gets all index not in current deck. </summary>
        public IEnumerable<int> AllIndexesNotInDeck(int deck)
        {
            // With four cards and a deck of {0, 2, -1, ...}, this yields 1 and 3. The -1 entries
            // never match, because indexes start at 0.
            for (int i = 0; i < this.TotalCardsList.Length; i++)
            {
                if (Array.IndexOf(this.Decks[deck].cardsIndex, i) == -1)
                {
                    yield return i;
                }
            }
        }

        /// <summary> Return all available cards with the id. </summary>
        public IEnumerable<int> CardsIndexesById(int id)
        {
            // Several owned cards can share an id. If cards 0 and 3 are both id 7, this yields 0
            // and 3.
            for (int i = 0; i < this.TotalCardsList.Length; i++)
            {
                if (this.TotalCardsList[i].CardID == id)
                {
                    yield return i;
                }
            }
        }

        /// <summary> Gets your decks configured. </summary>
        public Deck[] Decks
        {
            get { return this.decks; }
        }

        /// <summary> Gets all cards or a specific deck. </summary>
        /// <param name="i"> The Index of decks. </param>
        public IEnumerable<CardData> DeckCards(int i)
        {
            // Empty places are skipped before the lookup, so a deck of {4, -1, 1} gives the cards
            // at indexes 4 and 1, in that order. The query is lazy and reads TotalCardsList only
            // when enumerated.
            return this.Decks[i].cardsIndex.Where(x => x != -1).Select(x => this.TotalCardsList[x]);
        }

        /// <summary> Fetch data from GS Data property. </summary>
        /// <param name="key"> The Data key name. </param>
        /// <param name="gsData"> The GS Data object. </param>
        public void FromGSData(string key, GSData gsData)
        {
            this.SelectedDeck = Convert.ToInt32(gsData.GetGSData(key).BaseData["selectedDeck"]);
            // The order of allCards fixes the indexes that decks refer to.
            this.TotalCardsList = gsData.GetGSData(key).GetGSDataList("allCards").Select(x => new CardData(Convert.ToInt32(x.GetDouble("cardID")))).ToArray();
            this.brokenAmounts = gsData.GetGSData(key).GetGSDataList("brokenAmounts").Select(x => new CardsBroken(Convert.ToInt32(x.GetDouble("cardID")), Convert.ToInt32(x.GetDouble("nBroken")))).ToArray();
            // Each deck keeps the order and length of its cardData list.
            this.decks = gsData.GetGSData(key).GetGSDataList("decks").Select(x => new Deck(x.GetString("name"), x.GetIntList("cardData").ToArray())).ToArray();
        }
    }
}
