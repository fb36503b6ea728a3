// Stands in for the Heyzap ads SDK (HeyzapAds, HZIncentivizedAd and its display listener): a fetched
// rewarded video is available and, when shown, plays to its end on the next frame, unless a test has
// taken the fill away or cut the next video short.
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
        private static bool cutShort;

        // Test-only: no video to show until the next one is fetched.
        public static void TestNoFill()
        {
            available = false;
        }

        // Test-only: the next video is closed before its end.
        public static void TestCutShortNextVideo()
        {
            cutShort = true;
        }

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
            Report(cutShort ? "incentivized_result_incomplete" : "incentivized_result_complete");
            cutShort = false;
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
