/*
 * Mirrors the player's gold and diamond balances held by the backend. Add and Remove calls never
 * change the local values directly. They send a durable GIVE_CURRENCY or DEBIT_CURRENCY event, and
 * only a response without errors overwrites both balances and raises OnChangeMoney. Refresh and
 * FromGSData reload through the same path, so subscribers see the latest totals however they
 * changed.
 */
using GameSparks.Api.Requests;
using System;
using UnityEngine;

namespace Game.Backend.DataModels
{
    /// <summary>
    /// Currency Data of any User.
    /// </summary>
    [Serializable]
    public class CurrencyData
    {
        /// <summary> The current Gold of the user. </summary>
        private int gold;

        /// <summary> The current Diamond of the user. </summary>
        private int diamond;

        /// <summary> The current Diamond of the user. </summary>
        public int Diamond
        {
            get { return this.diamond; }
        }

        /// <summary> The current Gold of the user. </summary>
        public int Gold
        {
            get { return this.gold; }
        }

        /// <summary> Remove diamond in cloud. </summary>
        /// <param name="amount"> The amount to be Removed. </param>
        public void RemoveDiamond(int amount)
        {
            this.RemoveCurrency(Currency.Diamond, amount);
        }

        /// <summary> Remove gold in cloud. </summary>
        /// <param name="amount"> The amount to be removed. </param>
        public void RemoveGold(int amount)
        {
            this.RemoveCurrency(Currency.Gold, amount);
        }

        /// <summary> Remove a currency. </summary>
        /// <param name="currency"> The currency to be removed. </param>
        /// <param name="amount"> The amount to be removed. </param>
        private void RemoveCurrency(Currency currency, int amount)
        {
            // A negative amount becomes the opposite operation: RemoveCurrency(Gold, -50) sends a
            // credit of 50. The negated amount is positive, so AddCurrency goes ahead without
            // calling back.
            if (amount < 0)
            {
                this.AddCurrency(currency, -amount);
                return;
            }

            var gService = new LogEventRequest().SetDurable(true).SetEventKey("DEBIT_CURRENCY");

            // Only the attribute for the chosen currency is added to the event.
            if (currency == Currency.Diamond)
            {
                gService.SetEventAttribute("diamond", amount);
            }
            else if (currency == Currency.Gold)
            {
                gService.SetEventAttribute("gold", amount);
            }

            gService.Send(x =>
            {
                if (!x.HasErrors)
                {
                    // Both balances are replaced with the response values, not adjusted by the
                    // amount, so local totals follow the backend after each successful call.
                    this.gold = Convert.ToInt32(x.ScriptData.BaseData["gold"]);
                    this.diamond = Convert.ToInt32(x.ScriptData.BaseData["diamond"]);

                    // Subscribers get gold first, then diamond. On error no event is raised and
                    // the old balances stay.
                    if (this.OnChangeMoney != null)
                    {
                        this.OnChangeMoney(this.Gold, this.Diamond);
                    }
                }
            });
        }

        /// <summary> Add diamond in cloud. </summary>
        /// <param name="amount"> The amount to be added. </param>
        public void AddDiamond(int amount)
        {
            this.AddCurrency(Currency.Diamond, amount);
        }

        /// <summary> Add gold in cloud. </summary>
        /// <param name="amount"> The amount to be added. </param>
        public void AddGold(int amount)
        {
            this.AddCurrency(Currency.Gold, amount);
        }

        /// <summary> Add a currency. </summary>
        /// <param name="currency"> The currency to be added. </param>
        /// <param name="amount"> The amount to be added. </param>
        private void AddCurrency(Currency currency, int amount)
        {
            // Same sign rule as RemoveCurrency: AddCurrency(Diamond, -5) becomes a debit of 5.
            if (amount < 0)
            {
                this.RemoveCurrency(currency, -amount);
                return;
            }

            var gService = new LogEventRequest().SetDurable(true).SetEventKey("GIVE_CURRENCY");

            if (currency == Currency.Diamond)
            {
                gService.SetEventAttribute("diamond", amount);
            }
            else if (currency == Currency.Gold)
            {
                gService.SetEventAttribute("gold", amount);
            }

            gService.Send(x =>
            {
                if (!x.HasErrors)
                {
                    this.gold = Convert.ToInt32(x.ScriptData.BaseData["gold"]);
                    this.diamond = Convert.ToInt32(x.ScriptData.BaseData["diamond"]);

                    if (this.OnChangeMoney != null)
                    {
                        this.OnChangeMoney(this.Gold, this.Diamond);
                    }
                }
            });
        }

        /// <summary> Called when user spends Diamonds and Golds. </summary>
        public delegate void ChangeMoney(int _gold, int _diamond);

        /// <summary> On change money. </summary>
        public event ChangeMoney OnChangeMoney;

        /// <summary> Fetch data from GS Data property. </summary>
        /// <param name="key"> The Data key name. </param>
        /// <param name="gsData"> The GS Data object. </param>
        public void FromGSData(string key, GameSparks.Core.GSData gsData)
        {
            // Values are read raw from BaseData and passed through Convert.ToInt32, so a number
            // sent as a double such as 12.0 becomes 12.
            this.gold = Convert.ToInt32(gsData.GetGSData(key).BaseData["gold"]);
            this.diamond = Convert.ToInt32(gsData.GetGSData(key).BaseData["diamond"]);

            // Raised here too, so a reload notifies listeners just as a credit or debit does.
            if (this.OnChangeMoney != null)
            {
                this.OnChangeMoney(this.Gold, this.Diamond);
            }
        }

        /// <summary> Re-Fetch currency information from the cloud. </summary>
        public void Refresh()
        {
            new LogEventRequest()
                .SetEventKey("REQUEST_PLAYER_DATA")
                .SetEventAttribute("adress", "balance")
                .Send(x =>
                {
                    // There is no completion callback here. Callers learn the new totals through
                    // OnChangeMoney.
                    if (x.HasErrors) return;
                    this.FromGSData("data", x.ScriptData);
                });
        }
    }
}
