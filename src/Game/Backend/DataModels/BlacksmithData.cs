/*
 * Holds the player's forges as the backend reports them. Refresh sends a REQUEST_PLAYER_DATA event
 * with "adress" set to "blacksmith", and a response without errors goes to FromGSData, which
 * rebuilds ForgeList. Each ForgeData stores only its flags, booster type and purchase time. Its
 * duration and finish time are worked out on every read from the forge booster metadata in
 * LocalGameData, so that metadata must be loaded before either is read.
 */
using GameSparks.Api.Requests;
using System;
using System.Linq;

namespace Game.Backend.DataModels
{
    /// <summary>
    /// Blacksmith Data of any User.
    /// </summary>
    [Serializable]
    public class BlacksmithData
    {
        /// <summary>
        /// Each forge has a data.
        /// </summary>
        [Serializable]
        public class ForgeData
        {
            /// <summary> Is Forge active. </summary>
            public bool IsActive { get; private set; }

            /// <summary> Forge Type </summary>
            public int BoosterType { get; private set; }

            /// <summary> Purchase time </summary>
            public DateTime PurchaseTime { get; private set; }

            /// <summary> Booster Duration </summary>
            public TimeSpan BoosterDuration
            {
                // BoosterType is used as an array index, so it must lie within
                // ForgeBoostersMetadata, and the value follows the latest metadata refresh.
                get { return LocalGameData.MetaData.ForgeBoostersMetadata[this.BoosterType].Interval; }
            }

            /// <summary> Finish Job time </summary>
            public DateTime FinishJobTime
            {
                // A purchase at 10:00 UTC with a 3600-second booster interval gives 11:00 UTC.
                get { return this.PurchaseTime.Add(this.BoosterDuration); }
            }

            /// <summary> Is Forge unlocked by cloud. </summary>
            public bool IsUnlocked { get; private set; }

            /// <summary>  Constructor </summary>
            public ForgeData(bool canCollect, int boosterType, DateTime purchaseTime, bool isUnlocked)
            {
                this.IsActive = canCollect;
                this.BoosterType = boosterType;
                this.PurchaseTime = purchaseTime;
                this.IsUnlocked = isUnlocked;
            }
        }

        /// <summary> Forges of blacksmith. </summary>
        public ForgeData[] ForgeList;

        /// <summary> Re-Fetch forge information from the cloud. </summary>
        public void Refresh(Action OnRefresh = null)
        {
            new LogEventRequest()
                .SetEventKey("REQUEST_PLAYER_DATA")
                .SetEventAttribute("adress", "blacksmith")
                .Send(x =>
                {
                    // On error the old ForgeList stays and OnRefresh is not called.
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
        /// <param name="scriptData"> The GS Data object. </param>
        public void FromGSData(string key, GameSparks.Core.GSData scriptData)
        {
            var forgeData = scriptData.GetGSData(key).GetGSDataList("forges");
            // The array is replaced, not merged, so its length matches the latest forges list.
            this.ForgeList = new ForgeData[forgeData.Count];

            for (int i = 0; i < this.ForgeList.Length; i++)
            {
                // Reading .Value throws if canCollect, boosterType or isUnlocked is missing. The
                // purchase time is converted to UTC, so FinishJobTime is in UTC too.
                this.ForgeList[i] = new ForgeData(forgeData[i].GetBoolean("canCollect").Value,
                                                    forgeData[i].GetInt("boosterType").Value,
                                                    DateTime.Parse(forgeData[i].GetString("boosterPurchaseTime")).ToUniversalTime(),
                                                    forgeData[i].GetBoolean("isUnlocked").Value);
            }
        }
    }
}
