/*
 * Maps IAdvProvider onto the Unity Ads placements video and rewardedVideo; both cache methods do
 * nothing.
 */
using System;
using UnityEngine.Advertisements;

public class UnityAdvProvider : IAdvProvider
{
	#region IADVProvider implementation

	public bool IsInterstitialAvailable {
		get {
			return Advertisement.IsReady ("video");
		}
	}

	public bool IsRewardedVideoAvailable {
		get {
			return Advertisement.IsReady ("rewardedVideo");
		}
	}

	public void CacheInterstitial ()
	{
	}

	public void CacheRewardedVideo ()
	{
	}

	public void ShowInterstitial ()
	{
		if (IsInterstitialAvailable) {
			Advertisement.Show ("video");
		}
	}

	public void ShowRewardedVideo (Action<bool> callback)
	{
		// If no rewarded video is ready, the callback is never called. Otherwise it gets true only
		// for ShowResult.Finished, so skipped or failed views report false.
		if (IsRewardedVideoAvailable) {
			Advertisement.Show ("rewardedVideo", new ShowOptions{
				resultCallback = result => {
					if(callback != null)
						callback(result == ShowResult.Finished);
				}
			});
		}
	}

	#endregion
}
