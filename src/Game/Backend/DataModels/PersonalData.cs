/*
 * Serializable holder of player and guild names; sign-in code sets PlayerName.
 */
using System;
using UnityEngine;

namespace Game.Backend.DataModels {
	[Serializable]
	public class PersonalData {
		public string PlayerName;
        public string GuildName;
    }
}
