/*
 * Holds the player's hero roster, chosen faction and selected hero slots, all read from GameSparks
 * data. FromGSData reads one nested object under the given key. Refresh and Update send log events
 * and, on success, reload from the reply's "data" object. When a reply has errors, nothing
 * changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

namespace Game.Backend.DataModels {
	[Serializable]
	public class HeroData {

		public int[] SelectedIndexes { get { return selectedIndexes; } }
		public PlayerHero[] AllHeroes { get { return allHeroes; } }
		/// <summary>
		/// Yields, lazily, each index of allHeroes that is absent from selectedIndexes. For
		/// example, with 4 heroes and selection {0, 2, -1, ...} it yields 1 and 3. Enumerating
		/// before FromGSData has set allHeroes hits a null array.
		/// </summary>
		public IEnumerable<int> NotSelectedIndexes { get { for (int i = 0; i < allHeroes.Length; i++) {
					if (!selectedIndexes.Contains (i)) {
						yield return i;
					}
				}
			} }
		public Faction ChosenFaction { get; private set; }

		public HeroData () {}

		/// <summary>
		/// Six slots start at -1, which matches no index of allHeroes.
		/// </summary>
		private int[] selectedIndexes = new int[] { -1, -1, -1, -1, -1, -1 };
		private PlayerHero[] allHeroes;

		public void FromGSData (string key, GSData gsData) {
			// Enum.Parse throws if the stored text is not a Faction name.
			ChosenFaction = (Faction) Enum.Parse (typeof (Faction), gsData.GetGSData (key).GetString ("chosenFaction"));
			// Numbers arrive as doubles, and the cast to int drops any fraction.
			selectedIndexes = gsData.GetGSData (key).GetDoubleList ("selectedIndexes").Select (y => (int) y).ToArray ();
			allHeroes = gsData.GetGSData (key).GetGSDataList ("allHeroes").Select (h => new PlayerHero((int)h.GetDouble("heroID"))).ToArray ();
		}

		public void Refresh () {
			new LogEventRequest ().SetEventKey ("REQUEST_PLAYER_DATA").SetEventAttribute ("adress", "heroes").Send ((x) => {
				if (x.HasErrors) {
					return;
				}
				FromGSData ("data", x.ScriptData);
			});
		}

		internal void Update(int[] selectedIndexes, Faction chosenFaction) {
			// Local state changes only from the server's reply, not from the arguments passed in.
			new LogEventRequest ().SetEventKey ("CHANGE_TEAM").SetEventAttribute ("selected", new List<int>(selectedIndexes)).SetEventAttribute ("faction", chosenFaction.ToString ()).Send ((x) => {
				if (x.HasErrors) {
					return;
				}
				FromGSData ("data", x.ScriptData);
			});
		}

		public class PlayerHero {
			public int HeroID {
				get {
					return heroId;
				}
				set {
					heroId = value;
					// Setting the ID also looks up the stats in the cached heroes, so HeroStats
					// always matches the current ID.
					HeroStats = CachedResources.GetCachedHeroes () [heroId];
				}
			}
			public HeroStats HeroStats { get; private set; }

			private int heroId;
			public PlayerHero (int id) {
				HeroID = id;
			}
		}
	}
}
