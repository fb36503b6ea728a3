/*
 * Wraps a rewarded-video ad SDK behind a singleton. Init, or the first WatchRewardedVideo call,
 * starts the SDK once and prefetches an incentivized ad. WatchRewardedVideo then shows the ad if
 * one is ready and routes its outcome to the caller's callbacks or to warning modals.
 */
using System;
using UnityEngine;
using com.zaltelio.standards;

public class AdsController : Singleton<AdsController>
{
	private bool hasInitialized;
	
	public static void Init()
	{
		Instance.InitAds();
	}
	
	public void InitAds()
	{
		// The flag is set before the SDK calls, so repeated calls start and fetch only once.
		if(!hasInitialized)
		{
			hasInitialized = true;
			
			Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);
			
			Heyzap.HZIncentivizedAd.Fetch();
		}
	}
	
	public void WatchRewardedVideo(Action _rewardCallback, Action _interruptedCallback = null, bool canPlayUnityAds = true)
	{
		if(!hasInitialized)
		{
			InitAds();
		}
		
		if(Heyzap.HZIncentivizedAd.IsAvailable())
		{
			// Only the complete state grants the reward. An incomplete view runs the interrupted
			// callback, or shows a warning when none was given.
			Heyzap.HZIncentivizedAd.AdDisplayListener listener = delegate(string adState, string adTag){
				if (adState.Equals("incentivized_result_complete")) 
				{
					// The user has watched the entire video and should be given a reward.
					_rewardCallback();
				}
				
				if (adState.Equals("incentivized_result_incomplete")) 
				{
					// The user did not watch the entire video and should not be given a reward.
					if(_interruptedCallback != null)
					{
						_interruptedCallback();
					} 
					else 
					{
						Modals.ShowWarning(null, LangKeys.VideoInterrupted, LangKeys.Ok);
					}
				}
				
				if(adState.Equals("failed"))
				{
					Modals.ShowWarning(null, LangKeys.VideoNotReady, LangKeys.Ok);
				}
			};
			Heyzap.HZIncentivizedAd.SetDisplayListener(listener);
			Heyzap.HZIncentivizedAd.Show();
		} 
		else 
		{
			Modals.ShowWarning(null, LangKeys.VideoNotReady, LangKeys.Ok);
			
			return;
		}
	}
}
