/*
 * Picks ad providers in a fixed priority order and limits how often interstitials appear. A lazily
 * created singleton loads its AdvServiceConfig asset from Resources and builds one AdMob, one
 * Chartboost and one Unity provider. It keeps two ordered lists: interstitials try AdMob, then
 * Chartboost, then Unity; rewarded video tries Chartboost, then Unity. Each show goes to the first
 * provider that reports an ad ready, and providers passed over are asked to cache one.
 */
using System;
using System.Collections.Generic;

public class AdvService 
{
	public const string configtAssetName = "AdvService";

	private AdvServiceConfig config;
	private int skippedInterstitialCount;

	private List<IAdvProvider> interstitialProviders;
	private List<IAdvProvider> rewardedVideoProviders;

	private static AdvService instance;
	AdvService (AdvServiceConfig config)
	{
		this.config = config;
		// Starting the counter at the limit lets the first eligible ShowAds call show an ad at
		// once.
		skippedInterstitialCount = config.LimitsConfig.skipInterstitialCount;

		AdMobAdvProvider adMobAdv =  new AdMobAdvProvider (config.AdMobInterstitialAdUnitId, config.AdMobRewardedVideoUnitId);
		UnityAdvProvider unityAds = new UnityAdvProvider ();
        ChartboostAdvProvider chartboostAds = new ChartboostAdvProvider ();

		interstitialProviders = new List<IAdvProvider>{
			adMobAdv,
			chartboostAds,
			unityAds
		};

		rewardedVideoProviders =  new List<IAdvProvider> {
			chartboostAds,
			unityAds,
		};
	}

	public static AdvService Instance
	{
		get 
		{
			if(instance == null)
			{
				var config = UnityEngine.Resources.Load<AdvServiceConfig>(configtAssetName);
				instance = new AdvService(config);
			}
			return instance;
		}
	}

	public bool IsInterstitialAvailable
	{
		get {
			foreach (var provider in interstitialProviders) {
				if (provider.IsInterstitialAvailable) {
					return true;
				}
			}

			return false;
		}
	}

	public bool IsRewardedVideoAvailable {
		get {
			foreach (var provider in rewardedVideoProviders) {
				if (provider.IsRewardedVideoAvailable) {
					return true;
				}
			}

			return false;
		}
	}
	/// <summary>
	/// Shows an ad only when the player's advertisement setting is on, the completed-level count
	/// reaches the configured start, and enough calls have been skipped. Example: with
	/// skipInterstitialCount 2, a show resets the counter to 0, the next two calls raise it to 1
	/// and then 2, and the third call shows an ad. The default of int.MaxValue always passes the
	/// level check.
	/// </summary>
	public void ShowAds(int completedLevelsCount = int.MaxValue)
	{
		if (!User.Player.Settings.Advertisement) {
			return;
		}

		if (completedLevelsCount < config.LimitsConfig.startFromCompletedLevelsCount) {
			return;
		}

		if (skippedInterstitialCount >= config.LimitsConfig.skipInterstitialCount) {
			// Providers checked before the one that shows are asked to cache. If none is ready,
			// all are asked to cache and the counter stays at or above the limit, so the next call
			// tries again.
			foreach (var provider in interstitialProviders) {
				if (provider.IsInterstitialAvailable) {
					provider.ShowInterstitial ();
					// Right after showing, the same provider is asked to load its next
					// interstitial.
					provider.CacheInterstitial ();
					skippedInterstitialCount = 0;
					return;
				} else
					provider.CacheInterstitial ();
			}
		} else {
			skippedInterstitialCount++;
		}
	}

	public void ShowRewardedVideo(Action<bool> callback) {
		foreach (var provider in rewardedVideoProviders) {
			if (provider.IsRewardedVideoAvailable) {
				// The wrapper lets the provider load its next rewarded video once the result is
				// reported, and it tolerates a null callback.
				provider.ShowRewardedVideo (state => {
					if (callback != null) {
						callback(state);
					}
					provider.CacheRewardedVideo();
				});
				return;
			}

			// If no provider is ready, each one is asked to cache and the callback is never
			// invoked.
			provider.CacheRewardedVideo();
		}
	}

	/// <summary>
	/// Chartboost and Unity are in both lists, so each of them gets both an interstitial and a
	/// rewarded-video load request.
	/// </summary>
	public void CacheAdvertistment()
	{
		foreach (var provider in interstitialProviders) {
			provider.CacheInterstitial();
		}

		foreach (var provider in rewardedVideoProviders) {
			provider.CacheRewardedVideo();
		}
	}
}
