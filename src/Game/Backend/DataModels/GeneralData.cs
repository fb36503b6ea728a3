/*
 * Keeps the player's general profile: two identifiers set once by the game, plus the first-play
 * flag and battle rewards state loaded from the backend. Refresh asks for player data with
 * "adress" set to "general" and passes a response without errors to FromGSData. FromGSData
 * overwrites the flag and reward fields but never the identifiers.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using System;
using System.Linq;

namespace Game.Backend.DataModels
{
    /// <summary>
    /// General Data of any User.
    /// </summary>
    [Serializable]
    public class GeneralData
    {
        /// <summary> The FBID of an user. </summary>
        public string FBID { get; private set; }

        /// <summary> The universal ID of an user. </summary>
        public string UserID { get; private set; }

        /// <summary> The amount of reward wins. </summary>
        public int RewardsWin { get; private set; }

        /// <summary> The resources of rewards on battle </summary>
        public MetaData.Currency[] RewardsResources { get; private set; }

        /// <summary> The time of wins rewards </summary>
        public DateTime RewardsTime { get; private set; }

        /// <summary> First Time that the user plays. </summary>
        public bool FirstPlay;

        /// <summary> Sets the facebook identifier. Must be set only one time. </summary>
        /// <param name="userID"> The FBID of user. </param>
        public void SetFBUserID(string userID)
        {
            // Only the first non-null id is kept. Later ids, even different ones, are ignored.
            if (this.FBID == null)
            {
                this.FBID = userID;
            }
        }

        /// <summary> Sets the user identifier. Must be set only one time. </summary>
        /// <param name="userID"> The generated UserID of the game. </param>
        public void SetUserID(string userID)
        {
            // Same write-once rule as SetFBUserID.
            if (this.UserID == null)
            {
                this.UserID = userID;
            }
        }

        /// <summary> Re-Fetch General information from the cloud. </summary>
        /// <param name="OnRefresh"> The callback after data refresh. </param>
        public void Refresh(Action OnRefresh = null)
        {
            new LogEventRequest()
                .SetEventKey("REQUEST_PLAYER_DATA")
                .SetEventAttribute("adress", "general")
                .Send(x =>
                {
                    // On error the previous values stay and OnRefresh is not called.
                    if (x.HasErrors) return;
                    this.FromGSData("data", x.ScriptData);

                    if (OnRefresh != null)
                    {
                        OnRefresh();
                    }
                });
        }

        /// <summary> Fetch data from GS Data property. </summary>
        /// <param name="key"> The Data key name. </param>
        /// <param name="gsData"> The GS Data object. </param>
        public void FromGSData(string key, GSData gsData)
        {
            // Convert.ToBoolean accepts a stored bool or a number, where 0 gives false.
            this.FirstPlay = Convert.ToBoolean(gsData.GetGSData(key).BaseData["firstPlay"]);
            this.RewardsWin = Convert.ToInt32(gsData.GetGSData(key).BaseData["rewardsWin"]);
            this.RewardsTime = DateTime.Parse(gsData.GetGSData(key).GetString("rewardsLastRefresh")).ToUniversalTime();
            // Each reward entry becomes a gold and diamond pair. The array replaces the old one
            // and keeps the response order.
            this.RewardsResources = gsData.GetGSData(key).GetGSDataList("rewards").Select(x => new MetaData.Currency(Convert.ToInt32(x.BaseData["gold"]), Convert.ToInt32(x.BaseData["diamond"]))).ToArray();
        }
    }
}
