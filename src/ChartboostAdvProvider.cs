/*
 * Adapts the static Chartboost SDK to IAdvProvider, always at the default location. Rewarded video
 * results come from SDK events subscribed in the constructor. The completion event marks the video
 * as watched. The dismiss event passes that flag to the callback stored by ShowRewardedVideo and
 * then clears the callback, so it fires only once per show.
 */
using System;
using ChartboostSDK;

public class ChartboostAdvProvider : IAdvProvider
{
	private Action<bool> rewardedVideoDelegate;
	private bool rewardedVideoDidDisplay;

	public ChartboostAdvProvider()
	{
		SubscribeToChartboostRewardedVideo();
	}

	#region IADVProvider implementation

	public bool IsInterstitialAvailable {
		get {
            // This is logged on every query, and AdvService asks on each ShowAds pass.
            var result = Chartboost.hasInterstitial(CBLocation.Default);
            UnityEngine.Debug.Log("Chartboost has  Interstitial: " + result);
			return result;
        }
	}

	public bool IsRewardedVideoAvailable {
		get {
			return Chartboost.hasRewardedVideo(CBLocation.Default);
		}
	}

	public void CacheInterstitial ()
	{
        UnityEngine.Debug.Log("Chartboost Cache Interstitial");
		Chartboost.cacheInterstitial (CBLocation.Default);
    }

	public void CacheRewardedVideo ()
	{
        UnityEngine.Debug.Log("Chartboost Cache Video");
        Chartboost.cacheRewardedVideo (CBLocation.Default);
	}

	public void ShowInterstitial ()
	{
        Chartboost.showInterstitial (CBLocation.Default);
	}

	public void ShowRewardedVideo (Action<bool> callback)
	{
		// Reset before each show so that a completion from an earlier video does not count for
		// this one.
		rewardedVideoDidDisplay = false;
		rewardedVideoDelegate = callback;
		Chartboost.showRewardedVideo (CBLocation.Default);
	}

	#endregion

	void SubscribeToChartboostRewardedVideo()
	{
		Chartboost.didCompleteRewardedVideo += delegate {
			rewardedVideoDidDisplay = true;
		};

		Chartboost.didDismissRewardedVideo += delegate {
			UnityEngine.Debug.Log("Chartboost: Closed rewarded video");
			if (rewardedVideoDelegate != null) {
				rewardedVideoDelegate(rewardedVideoDidDisplay);
				rewardedVideoDelegate = null;
			}
		};

		// A load failure clears the flag, so a later dismiss reports false.
		Chartboost.didFailToLoadRewardedVideo += delegate {
			UnityEngine.Debug.Log("Chartboost: Failed to load rewarded video");
			rewardedVideoDidDisplay = false;
		};
	}
}
