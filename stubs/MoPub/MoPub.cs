// Stand-in for the MoPub ads SDK (MoPub, MoPubManager, MoPubMediationSetting, MoPubAdPosition),
// a stand-in written from the callers in src/ and MoPub's public docs. The stand-in network always
// fills: each request answers with its loaded event on the next frame, a shown ad plays for a few
// seconds of game time, and every call writes one line to the log.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum MoPubAdPosition
{
    BottomCenter
}

/// <summary>
/// The settings passed to one mediated network with a rewarded video request.
/// </summary>
public class MoPubMediationSetting : Dictionary<string, object>
{
    public MoPubMediationSetting(string network)
    {
        Add("network", network);
    }
}

public static class MoPub
{
    const float k_RewardedVideoLength = 3f;
    const float k_InterstitialLength = 2f;
    const float k_BannerHeight = 50f;

    /// <summary>
    /// In this stub, this and the other setup calls only write a log line and load nothing.
    /// </summary>
    public static void loadRewardedVideoPluginsForAdUnits(string[] adUnitIds)
    {
        Log("loadRewardedVideoPluginsForAdUnits " + string.Join(" ", adUnitIds));
    }

    public static void loadInterstitialPluginsForAdUnits(string[] adUnitIds)
    {
        Log("loadInterstitialPluginsForAdUnits " + string.Join(" ", adUnitIds));
    }

    public static void loadBannerPluginsForAdUnits(string[] adUnitIds)
    {
        Log("loadBannerPluginsForAdUnits " + string.Join(" ", adUnitIds));
    }

    public static void clearPlugins()
    {
        Log("clearPlugins");
    }

    public static void initializeRewardedVideo()
    {
        Log("initializeRewardedVideo");
    }

    public static void requestRewardedVideo(string adUnitId, List<MoPubMediationSetting> mediationSettings, string keywords, double latitude, double longitude, string customerId)
    {
        Log("requestRewardedVideo " + adUnitId);
        Host.Later(() => MoPubManager.RewardedVideoLoaded(adUnitId));
    }

    public static void showRewardedVideo(string adUnitId)
    {
        Log("showRewardedVideo " + adUnitId);
        Host.Later(() =>
        {
            MoPubManager.RewardedVideoShown(adUnitId);
            Host.Later(() =>
            {
                // The reward here is always 1 with an empty currency type, whatever the ad unit,
                // while the SDK reports the reward set up for that ad unit.
                MoPubManager.RewardedVideoReceivedReward(new MoPubManager.RewardedVideoData { adUnitId = adUnitId, currencyType = "", amount = 1f });
                MoPubManager.RewardedVideoClosed(adUnitId);
            }, k_RewardedVideoLength);
        });
    }

    public static void requestInterstitialAd(string adUnitId, string keywords)
    {
        Log("requestInterstitialAd " + adUnitId);
        Host.Later(() => MoPubManager.InterstitialLoaded(adUnitId));
    }

    public static void showInterstitialAd(string adUnitId)
    {
        Log("showInterstitialAd " + adUnitId);
        Host.Later(() =>
        {
            MoPubManager.InterstitialShown(adUnitId);
            Host.Later(() => MoPubManager.InterstitialDismissed(adUnitId), k_InterstitialLength);
        });
    }

    public static void createBanner(string adUnitId, MoPubAdPosition position)
    {
        Log("createBanner " + adUnitId + " " + position);
        // Every banner reports a height of 50 here, while the SDK passes the loaded banner's own
        // height.
        Host.Later(() => MoPubManager.AdLoaded(k_BannerHeight));
    }

    public static void destroyBanner(string adUnitId)
    {
        // This only writes a log line, and nothing is removed.
        Log("destroyBanner " + adUnitId);
    }

    static void Log(string line)
    {
        Debug.Log("MoPub: " + line);
    }
}

/// <summary>
/// The SDK's events. Only the stand-in network raises them; the failed, expired, clicked, expanded
/// and collapsed events never happen here.
/// </summary>
public static class MoPubManager
{
    public class RewardedVideoData
    {
        public string adUnitId;
        public string currencyType;
        public float amount;
    }

    public static event Action<string> onRewardedVideoLoadedEvent;
    public static event Action<string> onRewardedVideoFailedEvent;
    public static event Action<string> onRewardedVideoExpiredEvent;
    public static event Action<string> onRewardedVideoShownEvent;
    public static event Action<string> onRewardedVideoClickedEvent;
    public static event Action<string> onRewardedVideoFailedToPlayEvent;
    public static event Action<RewardedVideoData> onRewardedVideoReceivedRewardEvent;
    public static event Action<string> onRewardedVideoClosedEvent;

    public static event Action<string> onInterstitialLoadedEvent;
    public static event Action<string> onInterstitialFailedEvent;
    public static event Action<string> onInterstitialExpiredEvent;
    public static event Action<string> onInterstitialShownEvent;
    public static event Action<string> onInterstitialClickedEvent;
    public static event Action<string> onInterstitialDismissedEvent;

    public static event Action<float> onAdLoadedEvent;
    public static event Action<string> onAdFailedEvent;
    public static event Action<string> onAdClickedEvent;
    public static event Action<string> onAdExpandedEvent;
    public static event Action<string> onAdCollapsedEvent;

    internal static void RewardedVideoLoaded(string adUnitId) => onRewardedVideoLoadedEvent?.Invoke(adUnitId);
    internal static void RewardedVideoShown(string adUnitId) => onRewardedVideoShownEvent?.Invoke(adUnitId);
    internal static void RewardedVideoReceivedReward(RewardedVideoData data) => onRewardedVideoReceivedRewardEvent?.Invoke(data);
    internal static void RewardedVideoClosed(string adUnitId) => onRewardedVideoClosedEvent?.Invoke(adUnitId);
    internal static void InterstitialLoaded(string adUnitId) => onInterstitialLoadedEvent?.Invoke(adUnitId);
    internal static void InterstitialShown(string adUnitId) => onInterstitialShownEvent?.Invoke(adUnitId);
    internal static void InterstitialDismissed(string adUnitId) => onInterstitialDismissedEvent?.Invoke(adUnitId);
    internal static void AdLoaded(float bannerHeight) => onAdLoadedEvent?.Invoke(bannerHeight);
}
