/*
 * Keeps the caravan state fetched from the backend: the last refresh time, the video cooldown and
 * flag, and three hero slots. Refresh asks for player data with "adress" set to "caravan" and
 * passes a response without errors to FromGSData, which replaces every field. Setting a slot's
 * HeroID also looks up its HeroStats in the cached heroes, so that cache must be filled before
 * data is loaded. RemainingTime depends on the caravan refresh interval from LocalGameData
 * metadata.
 */
using GameSparks.Api.Requests;
using System;

namespace Game.Backend.DataModels
{
    /// <summary>
    /// Caravan Data of any User.
    /// </summary>
    [Serializable]
    public class CaravanData
    {
        /// <summary>
        /// Each slot has a data.
        /// </summary>
        [Serializable]
        public class CaravanSlot
        {
            /// <summary>
            /// Starts at -1 with HeroStats unset. The HeroID setter is the only place HeroStats is
            /// assigned.
            /// </summary>
            private int heroId = -1;

            /// <summary> Slot is Activated. </summary>
            public bool isActive = true;

            /// <summary> Id of selected hero. </summary>
            public int HeroID
            {
                get => heroId;
                set
                {
                    this.heroId = value;
                    // The id is the lookup key into the cached heroes, so it must be present
                    // there.
                    this.HeroStats = CachedResources.GetCachedHeroes()[this.heroId];
                }
            }

            /// <summary> Hero stats . </summary>
            public HeroStats HeroStats { get; private set; }
        }

        /// <summary> Remaining time to refresh caravan. </summary>
        public TimeSpan RemainingTime
        {
            // With CaravanTime at 12:00 UTC, a 4-hour interval and the time now 14:30 UTC, the
            // result is 1.5 hours. It goes negative once the refresh is due.
            get { return this.CaravanTime + LocalGameData.MetaData.CaravanRefreshInterval - DateTime.UtcNow; }
        }

        /// <summary> Can use free video. </summary>
        public bool CanUseVideo { get; private set; }

        /// <summary> Last caravan time. </summary>
        public DateTime CaravanTime;

        /// <summary> Last video time cooldown. </summary>
        public DateTime VideoCooldown;

        /// <summary> Slots of caravan. </summary>
        public CaravanSlot[] caravanSlots = new CaravanSlot[] { new CaravanSlot(), new CaravanSlot(), new CaravanSlot() };

        /// <summary> Fetch data from GS Data property. </summary>
        /// <param name="key"> The Data key name. </param>
        /// <param name="scriptData"> The GS Data object. </param>
        public void FromGSData(string key, GameSparks.Core.GSData scriptData)
        {
            // Both times are converted to UTC to match the DateTime.UtcNow used by RemainingTime.
            this.CaravanTime = DateTime.Parse(scriptData.GetGSData(key).GetString("refreshedTime")).ToUniversalTime();
            this.VideoCooldown = DateTime.Parse(scriptData.GetGSData(key).GetString("videoWatchedAt")).ToUniversalTime();
            this.CanUseVideo = scriptData.GetGSData(key).GetBoolean("canUseVideo").Value;

            // The list must hold at least three entries. Only the first three are read.
            var caravanList = scriptData.GetGSData(key).GetGSDataList("slots");

            this.caravanSlots = new CaravanSlot[]
            {
                new CaravanSlot()
                {
                    // heroID arrives as a double and is cast to int. Assigning HeroID here runs
                    // its setter, which fills HeroStats.
                    HeroID = (int)caravanList[0].GetDouble("heroID").Value,
                    isActive = caravanList[0].GetBoolean("isActive").Value
                },
                 new CaravanSlot()
                 {
                     HeroID = (int)caravanList[1].GetDouble("heroID").Value,
                     isActive = caravanList[1].GetBoolean("isActive").Value
                 },
                  new CaravanSlot()
                  {
                      HeroID = (int)caravanList[2].GetDouble("heroID").Value,
                      isActive = caravanList[2].GetBoolean("isActive").Value
                  }
            };
        }

        /// <summary> Re-Fetch Caravan information from the cloud. </summary>
        /// <param name="OnRefresh"> The callback after data refresh. </param>
        public void Refresh(Action OnRefresh = null)
        {
            new LogEventRequest()
                .SetEventKey("REQUEST_PLAYER_DATA")
                .SetEventAttribute("adress", "caravan")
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
    }
}
