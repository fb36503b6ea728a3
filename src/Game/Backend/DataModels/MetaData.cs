/*
 * Holds game-wide settings read from the GENERAL_METADATA backend property, with small structs for
 * currency amounts, forge boosters and card-break rewards. Refresh fetches the property and, on
 * success, replaces every value before calling onRefresh. Until then the arrays are null and the
 * intervals zero. Other models read these values on demand, so forge durations and the caravan's
 * remaining time follow the latest successful refresh.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using System;
using System.Linq;

namespace Game.Backend.DataModels
{
    /// <summary>
    /// Metadata of the game.
    /// </summary>
    public class MetaData
    {
        /// <summary>
        /// Data for a Currency.
        /// </summary>
        public struct Currency
        {
            /// <summary> The amount of gold for this amount </summary>
            public int Gold { get; private set; }
            /// <summary> The amount of diamond for this amount </summary>
            public int Diamond { get; private set; }

            /// <summary>
            /// Pairs the two amounts; the same struct serves for prices and for rewards.
            /// </summary>
            public Currency(int gold, int diamond)
            {
                this.Gold = gold;
                this.Diamond = diamond;
            }
        }

        /// <summary>
        /// Forge Booster Data.
        /// </summary>
        public struct ForgeBooster
        {
            /// <summary> The forge timespan </summary>
            public TimeSpan Interval { get; private set; }
            /// <summary> Cost Speedup Forge </summary>
            public Currency Price { get; private set; }

            /// <summary>
            /// The interval arrives in seconds: 5400 gives one and a half hours. The gold and
            /// diamond form its Price.
            /// </summary>
            public ForgeBooster(int intervalInSeconds, int gold, int diamond)
            {
                this.Interval = TimeSpan.FromSeconds(intervalInSeconds);
                this.Price = new Currency(gold, diamond);
            }
        }

        /// <summary>
        /// Data for the reward of burning resources.
        /// </summary>
        public struct BreakCards
        {
            /// <summary> Amount to get reward </summary>
            public int AmountNeeded { get; private set; }
            /// <summary> Quantity of gold and diamond </summary>
            public Currency Reward { get; private set; }

            /// <summary>
            /// The gold and diamond are grouped into one Currency reward.
            /// </summary>
            public BreakCards(int amount, int gold, int diamond)
            {
                this.AmountNeeded = amount;
                this.Reward = new Currency(gold, diamond);
            }
        }

        /// <summary> Re-Fetch meta data information from the cloud </summary>
        public void Refresh(Action onRefresh = null)
        {
            new GetPropertyRequest()
                .SetPropertyShortCode("GENERAL_METADATA")
                .Send((response) =>
                {
                    // On error nothing changes and onRefresh is not called.
                    if (response.HasErrors)
                    {
                        return;
                    }

                    this.CaravanRushPricePerHour = Convert.ToSingle(response.Property.BaseData["caravanRushHourPrice"]);
                    this.ForgeRushPricePerHour = Convert.ToSingle(response.Property.BaseData["forgeRushHourPrice"]);
                    // Sent in seconds, so 3600 gives one hour.
                    this.CaravanRefreshInterval = TimeSpan.FromSeconds(Convert.ToDouble(response.Property.BaseData["caravanRefreshInterval"]));
                    // This interval is sent in days, so 0.5 gives 12 hours.
                    this.BattleRewardsRefreshInterval = TimeSpan.FromDays(Convert.ToDouble(response.Property.BaseData["battleRewardsRefreshInterval"]));
                    this.GameVersion = Convert.ToInt32(response.Property.BaseData["gameVersion"]);
                    // Each entry reads amountNeeded and a nested reward object, and the response
                    // order is kept.
                    this.BreakCardsMetadata = response.Property.GetGSDataList("breakCards").Select(x => new BreakCards(Convert.ToInt32(x.BaseData["amountNeeded"]), Convert.ToInt32(x.GetGSData("reward").BaseData["gold"]), Convert.ToInt32(x.GetGSData("reward").BaseData["diamond"]))).ToArray();
                    // The order matters, because ForgeData uses its BoosterType as an index into
                    // this array.
                    this.ForgeBoostersMetadata = response.Property.GetGSDataList("forgeBoosters").Select(x => new ForgeBooster(Convert.ToInt32(x.BaseData["interval"]), Convert.ToInt32(x.GetGSData("price").BaseData["gold"]), Convert.ToInt32(x.GetGSData("price").BaseData["diamond"]))).ToArray();

                    if (onRefresh != null)
                    {
                        onRefresh();
                    }
                });
        }

        /// <summary> Forge Booster Data </summary>
        public ForgeBooster[] ForgeBoostersMetadata { get; private set; }

        /// <summary> Break Cards Data </summary>
        public BreakCards[] BreakCardsMetadata { get; private set; }

        /// <summary> Interval for refresh to a new Caravan </summary>
        public TimeSpan CaravanRefreshInterval { get; private set; }

        /// <summary> Forge Rush Price Per Hour</summary>
        public float ForgeRushPricePerHour { get; private set; }

        /// <summary> Caravan Rush Price Per Hour</summary>
        public float CaravanRushPricePerHour { get; private set; }

        /// <summary> Battle Rewards refresh interval</summary>
        public TimeSpan BattleRewardsRefreshInterval { get; private set; }

        /// <summary> Game Version</summary>
        public int GameVersion { get; private set; }
    }
}
