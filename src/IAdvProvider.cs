using System;

/// <summary>
/// One ad network used by AdvService.
/// </summary>
public interface IAdvProvider
{
    bool IsInterstitialAvailable { get; }
    bool IsRewardedVideoAvailable { get; }

    void CacheInterstitial();
    void CacheRewardedVideo();

    void ShowInterstitial();

    /// <summary>
    /// The callback gets true when the video was watched to the end.
    /// </summary>
    void ShowRewardedVideo(Action<bool> callback);
}
