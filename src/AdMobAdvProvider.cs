/*
 * Wraps the Google Mobile Ads interstitial and reward-based video APIs behind IAdvProvider, using
 * the two ad unit ids passed to the constructor. Interstitials use one InterstitialAd object kept
 * in a field, which is destroyed and replaced on each new load. Rewarded video goes through the
 * SDK's shared RewardBasedVideoAd instance, which is fetched lazily. ShowRewardedVideo stores the
 * caller's callback, and the event handlers in SubscribeToAdMobRewardedVideo call it once and then
 * clear it.
 */
using System;
using GoogleMobileAds.Api;

public class AdMobAdvProvider : IAdvProvider
{
	private string interstitialUnitId;
	private string rewardedVideoUnitId;

	private InterstitialAd interstitial;
	private RewardBasedVideoAd rewardedVideo;

	private Action<bool> rewardedVideoDelegate;

	public AdMobAdvProvider (string interstitialUnitId, string rewardedVideoUnitId)
	{
		this.interstitialUnitId = interstitialUnitId;
		this.rewardedVideoUnitId = rewardedVideoUnitId;
	}

	#region IADVProvider implementation

	public bool IsInterstitialAvailable {
		get {
			// True only when an ad object exists and the SDK reports it loaded; this is false
			// before the first CacheInterstitial.
			return interstitial != null && interstitial.IsLoaded ();
		}
	}

	public bool IsRewardedVideoAvailable {
		get {
			// Reports no rewarded video whatever has been loaded.
			return false;
		}
	}

	public void CacheInterstitial ()
	{
		UnityEngine.Debug.Log("Admob Cache Interstitial");
		// While a loaded ad is waiting, no new request is made; otherwise any earlier ad object is
		// destroyed before a new one is created and loaded with a default request.
		if (!IsInterstitialAvailable) {
			UnityEngine.Debug.Log ("Admob !IsInterstitialAvailable - try cache");
			if (interstitial != null)
				interstitial.Destroy ();
			interstitial = new InterstitialAd (interstitialUnitId);
			AdRequest request = new AdRequest.Builder ().Build ();
			interstitial.LoadAd (request);
		}
	}

	public void CacheRewardedVideo ()
	{
		AdRequest request = new AdRequest.Builder ().Build ();
		RewardedVideo.LoadAd (request, rewardedVideoUnitId);

	}

	public void ShowInterstitial ()
	{
		if (IsInterstitialAvailable) {
			interstitial.Show ();
			interstitial.Destroy ();
		}
	}

	public void ShowRewardedVideo (Action<bool> callback)
	{
		rewardedVideoDelegate = callback;
		RewardedVideo.Show ();
	}

	#endregion

	/// <summary>
	/// Fetches the SDK's shared instance on first use and keeps it in the field.
	/// </summary>
	private RewardBasedVideoAd RewardedVideo {
		get {
			if (rewardedVideo == null) {
				rewardedVideo = RewardBasedVideoAd.Instance;
			}
			return rewardedVideo;
		}
	}

	void SubscribeToAdMobRewardedVideo() {
		// Whichever event arrives first uses up the stored callback: a reward reports true and a
		// close reports false, and clearing the field makes the later event do nothing.
		RewardedVideo.OnAdRewarded += (a, b) => 
		{
			if (rewardedVideoDelegate != null) {
				rewardedVideoDelegate (true);
				rewardedVideoDelegate = null;
			}
		};

		RewardedVideo.OnAdClosed += delegate(object sender, EventArgs args)
		{
			if (rewardedVideoDelegate != null) {
				rewardedVideoDelegate (false);
				rewardedVideoDelegate = null;
			}
		};
	}
}
