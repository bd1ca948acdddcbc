/*
 * Unity ScriptableObject asset holding the ad settings: AdMob unit ids, a debug switch, and
 * interstitial frequency limits that remote config can override.
 */
using UnityEngine;

public class AdvServiceConfig : ScriptableObject {

	public string adMobInterstitialAdUnitIdiOS;
	public string adMobRewardedVideoUnitIdiOS;

	public string adMobInterstitialAdUnitIdAndroid;
	public string adMobAndroidRewardedVideoUnitIdAndroid;

	public bool isDebug;
	public InterstitialLimitsConfig defaultLimitsConfig;

	/// <summary>
	/// Read again on every access. A non-empty JSON string under InterstitialAdsLimits that parses
	/// replaces the serialized defaults; otherwise defaultLimitsConfig is returned.
	/// </summary>
	public InterstitialLimitsConfig LimitsConfig {
		get {
			var json = RemoteConfig.Instance.GetStringValue("InterstitialAdsLimits", null);
			InterstitialLimitsConfig config = defaultLimitsConfig;
			if (!string.IsNullOrEmpty (json)) {
				var remoteConfig = JsonUtility.FromJson<InterstitialLimitsConfig> (json);
				if (remoteConfig != null) {
					config = remoteConfig;
				}
			}

			return config;
		}
	}

	public string AdMobInterstitialAdUnitId {
		get {
			// With isDebug set, a fixed unit id is returned in place of the configured one.
			if (isDebug) {
				return "ca-app-pub-3940256099942544/1033173712";
			}
			return adMobInterstitialAdUnitIdAndroid;
		}
	}
	public string AdMobRewardedVideoUnitId {
		get {
			return adMobAndroidRewardedVideoUnitIdAndroid;
		}
	}
}

/// <summary>
/// Serializable so that JsonUtility and the inspector can fill both counts.
/// </summary>
[System.Serializable]
public class InterstitialLimitsConfig
{
	public int skipInterstitialCount;
	public int startFromCompletedLevelsCount;
}
