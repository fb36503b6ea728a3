/*
 * Holds ranked-play stats read from GameSparks: star total, whether the last match was won, and
 * matches won. Ranking is derived from the star total using requiredStars.
 */
using System;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

namespace Game.Backend.DataModels {
	[Serializable]
	public class RankingData {

		public int Stars { get; private set; }
        /// <summary>
        /// Walks the tiers from index 1, spending each tier's stars; e.g. 7 stars: 7 &gt; 3 leaves
        /// 4, 4 &gt; 3 leaves 1, 1 &lt;= 3 returns 3. Index 0 is never spent, and running past the
        /// last tier gives the top tier.
        /// </summary>
        public int Ranking
        {
            get
            {
                int stars = Stars;
                for (int i = 1; i < requiredStars.Length; i++)
                {
                    if (stars > requiredStars[i])
                    {
                        stars -= requiredStars[i];
                    }
                    else
                    {
                        return i;
                    }
                }
                return requiredStars.Length - 1;
            }
        }

        public bool WinCheck { get; private set; }

        public int MatchesWon { get; private set; }


        /// <summary>
        /// Stars needed per tier: ten tiers each at 3, 4, 5 and 6, then eleven at 7. That gives a
        /// Length of 51, so Ranking runs from 1 to 50, and zero stars gives tier 1. The array is
        /// public and writable, so changing it changes every later Ranking.
        /// </summary>
        public int[] requiredStars = new int[] {3, 3, 3, 3, 3, 3, 3, 3, 3, 3,
                                            4, 4, 4, 4, 4, 4, 4, 4, 4, 4,
                                            5, 5, 5, 5, 5, 5, 5, 5, 5, 5,
                                            6, 6, 6, 6, 6, 6, 6, 6, 6, 6,
                                            7, 7, 7, 7, 7, 7, 7, 7, 7, 7, 7
        };
               

        public RankingData () {}

		internal void FromGSData(string key, GSData scriptData) {
            // Values come from the nested object's BaseData through Convert, which accepts
            // whatever numeric or boolean type the parsed value holds. If a star count is stored
            // as a double, a fraction is rounded to the nearest whole number, not truncated.
            Stars = Convert.ToInt32(scriptData.GetGSData(key).BaseData["stars"]);
            WinCheck = Convert.ToBoolean(scriptData.GetGSData(key).BaseData["lastWin"]);
            MatchesWon =Convert.ToInt32(scriptData.GetGSData(key).BaseData["matchesWon"]);
        }
	}
}
