// Stands in for the Heyzap ads SDK (HeyzapAds, HZIncentivizedAd and its display listener): a fetched
// rewarded video is available and, when shown, plays to its end on the next frame.
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public static void Start(string publisherId, int options)
        {
            Debug.Log("HeyzapAds.Start " + publisherId);
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        private static bool available;
        private static AdDisplayListener listener;

        public static void Fetch()
        {
            available = true;
        }

        public static bool IsAvailable()
        {
            return available;
        }

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static void Show()
        {
            if (!available)
            {
                Report("failed");
                return;
            }
            available = false;
            Report("show");
            Report("incentivized_result_complete");
            Report("hide");
            // A new video is fetched once one has been shown.
            EngineHost.NextFrame(() => available = true);
        }

        private static void Report(string state)
        {
            AdDisplayListener current = listener;
            EngineHost.NextFrame(() =>
            {
                if (current != null)
                {
                    current(state, string.Empty);
                }
            });
        }
    }
}
