/*
 * Manages banner, interstitial and rewarded video ads through the MoPub plugin and paces
 * interstitials by time. Awake picks the ad unit IDs and initializes the plugin, and OnEnable
 * subscribes handlers to the static plugin events. Fetch methods request ads, and load callbacks
 * add the returned unit IDs to the loaded lists that the Has…Ready checks read. The Show methods
 * take the first loaded ID and empty the list, and the shown, closed and failure callbacks fetch
 * again unless debug is set. Closing or dismissing a full-screen ad resets lastFSSeenTime, which
 * CanShowFS compares with SecondsBetweenFS.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the last AdManager to wake replaces any earlier one.
    /// </summary>
    public static AdManager Instance = null;
    /// <summary>
    /// Minimum gap in seconds between full-screen ads, checked by CanShowFS against lastFSSeenTime.
    /// </summary>
    public static int SecondsBetweenFS = 30;

    [Header("iOS")]
    public string iOSBannerAdUnit = "YOUR_IOS_BANNER_AD_UNIT_ID";
    public string iOSInterstitialAdUnit = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";
    public string iOSRewardedVideoAdUnit = "YOUR_IOS_REWARDED_VIDEO_AD_UNIT_ID";


    [Header("iOS Test")]
    public string iOSBannerAdUnitSandbox = "YOUR_IOS_TEST_BANNER_AD_UNIT_ID";
    public string iOSInterstitialAdUnitSandbox = "YOUR_IOS_TEST_INTERSTITIAL_AD_UNIT_ID";
    public string iOSRewardedVideoAdUnitSandbox = "YOUR_IOS_TEST_REWARDED_VIDEO_AD_UNIT_ID";

    [Space]
    [Header("Android")]
    public string androidBannerAdUnit = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
    public string androidInterstitialAdUnit = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
    public string androidRewardedVideoAdUnit = "YOUR_ANDROID_REWARDED_VIDEO_AD_UNIT_ID";

    [Header("Android Test")]
    public string androidBannerAdUnitSandbox = "YOUR_ANDROID_TEST_BANNER_AD_UNIT_ID";
    public string androidInterstitialAdUnitSandbox = "YOUR_ANDROID_TEST_INTERSTITIAL_AD_UNIT_ID";
    public string androidRewardedVideoAdUnitSandbox = "YOUR_ANDROID_TEST_REWARDED_VIDEO_AD_UNIT_ID";


    /// <summary>
    /// One-element arrays built in loadAdUnits, used both to load plugins and to drive the fetch
    /// loops.
    /// </summary>
    private string[] allRewardedVideoAdUnits;
    private string[] allInterstitialAdUnits;
    private string[] allBannerAdUnits;

    /// <summary>
    /// Set true by FetchBanners and checked in OnDisable and DeleteBannerAndFS before destroying
    /// the banner.
    /// </summary>
    private bool bannerCreated = false;
    private string bannerAdUnit = "";
    private string rewardedVideoAdUnit = "";
    private string interstitialAdUnit = "";

    /// <summary>
    /// Gates for FetchBanners, FetchInterstitials and FetchVideos. loadAdUnits and ForceAdsLoad set
    /// the banner and interstitial flags, and DeleteBannerAndFS clears them.
    /// </summary>
    private bool loadBanner;
    private bool loadFS;
    private bool loadRV;


    /// <summary>
    /// Raised from the plugin's rewarded closed and loaded callbacks and the interstitial dismissed
    /// callback, for other managers to react to.
    /// </summary>
    public event Action OnRewardedClosedCallback;
    public event Action onRewardedVideoLoadedEventCallback;
    public event Action OnInterstitialDismissedCallback;

    /// <summary>
    /// One-shot reward action that runs on the next reward event and is then cleared, so a repeated
    /// reward event does not grant it twice.
    /// </summary>
    private Action currentRewardedCallback;

    /// <summary>
    /// Time of the last full-screen ad close. Both rewarded video close and interstitial dismiss
    /// reset it, so a rewarded video also delays the next interstitial.
    /// </summary>
    public DateTime lastFSSeenTime; 

    /// <summary>
    /// Example: if the last ad closed at 12:00:00 and it is now 12:00:45, this returns 45.
    /// </summary>
    public float GetSecondsElapsedSinceLastFS()
    {
        return (float)(DateTime.Now - lastFSSeenTime).TotalSeconds;
    }
    /// <summary>
    /// Replaces any earlier pending action. Only onRewardedVideoReceivedRewardEvent runs it.
    /// </summary>
    public void SetCurrentRewardedCallback(Action callback)
    {
        currentRewardedCallback = callback;
    }
    /// <summary>
    /// Both conditions must hold. With the default of 30, a ready interstitial still waits until 30
    /// seconds have passed since the last close.
    /// </summary>
    public bool CanShowFS()
    {
        return HasIntersitialReady() && GetSecondsElapsedSinceLastFS() >= SecondsBetweenFS;
    }
    /// <summary>
    /// Show counters are restored from PlayerPrefs here so that milestone checks in the Show
    /// methods count across launches.
    /// </summary>
    private void OnEnable()
    {
        fsShownCount = PlayerPrefs.GetInt(k_fsShown, 0);
        rvShownCount = PlayerPrefs.GetInt(k_rvShown, 0);
        // Unity calls Awake before OnEnable, so the ad unit IDs are already set when these
        // handlers can first fire.
        MoPubManager.onRewardedVideoLoadedEvent += onRewardedVideoLoadedEvent;
        MoPubManager.onRewardedVideoReceivedRewardEvent += onRewardedVideoReceivedRewardEvent;
        MoPubManager.onRewardedVideoShownEvent += onRewardedVideoSucceed;
        MoPubManager.onRewardedVideoExpiredEvent += onRewardedVideoExpired;
        MoPubManager.onRewardedVideoFailedToPlayEvent += onRewardedVideoFailedToPlay;
        MoPubManager.onRewardedVideoFailedEvent += onRewardedVideoFailedEvent;
        MoPubManager.onRewardedVideoClosedEvent += onRewardedVideoClosedEvent;
        MoPubManager.onRewardedVideoClickedEvent += onRewardedVideoClickedEvent;

        MoPubManager.onInterstitialLoadedEvent += onInterstitialLoaded;
        MoPubManager.onInterstitialFailedEvent += onInterstitialFailed;
        MoPubManager.onInterstitialExpiredEvent += onInterstitialExpired;
        MoPubManager.onInterstitialShownEvent += onInterstitialShown;
        MoPubManager.onInterstitialClickedEvent += onInterstitialClicked;
        MoPubManager.onInterstitialDismissedEvent += onInterstitialDismissed;

        MoPubManager.onAdClickedEvent += onAdClicked;
        MoPubManager.onAdFailedEvent += onAdFailed;
        MoPubManager.onAdLoadedEvent += onAdLoaded;
        MoPubManager.onAdExpandedEvent += onAdExpandedEvent;
        MoPubManager.onAdCollapsedEvent += onAdCollapsedEvent;
    }

    /// <summary>
    /// Removes exactly the handlers added in OnEnable, so the static plugin events keep no
    /// reference to a disabled manager.
    /// </summary>
    private void OnDisable()
    {
        MoPubManager.onRewardedVideoLoadedEvent -= onRewardedVideoLoadedEvent;
        MoPubManager.onRewardedVideoReceivedRewardEvent -= onRewardedVideoReceivedRewardEvent;
        MoPubManager.onRewardedVideoShownEvent -= onRewardedVideoSucceed;
        MoPubManager.onRewardedVideoExpiredEvent -= onRewardedVideoExpired;
        MoPubManager.onRewardedVideoFailedToPlayEvent -= onRewardedVideoFailedToPlay;
        MoPubManager.onRewardedVideoFailedEvent -= onRewardedVideoFailedEvent;
        MoPubManager.onRewardedVideoClosedEvent -= onRewardedVideoClosedEvent;
        MoPubManager.onRewardedVideoClickedEvent -= onRewardedVideoClickedEvent;

        MoPubManager.onInterstitialLoadedEvent -= onInterstitialLoaded;
        MoPubManager.onInterstitialFailedEvent -= onInterstitialFailed;
        MoPubManager.onInterstitialExpiredEvent -= onInterstitialExpired;
        MoPubManager.onInterstitialShownEvent -= onInterstitialShown;
        MoPubManager.onInterstitialClickedEvent -= onInterstitialClicked;
        MoPubManager.onInterstitialDismissedEvent -= onInterstitialDismissed;

        MoPubManager.onAdClickedEvent -= onAdClicked;
        MoPubManager.onAdFailedEvent -= onAdFailed;
        MoPubManager.onAdLoadedEvent -= onAdLoaded;
        MoPubManager.onAdExpandedEvent -= onAdExpandedEvent;
        MoPubManager.onAdCollapsedEvent -= onAdCollapsedEvent;

        if (bannerCreated)
        {
            DestroyBanner();
        }
    }

    /// <summary>
    /// Sets the shared instance before loading units so other objects can reach it from their
    /// Start.
    /// </summary>
    void Awake()
    {
        AdManager.Instance = this;
        loadAdUnits();
    }

    /// <summary>
    /// Chooses sandbox or live unit IDs, registers them with the plugin, and seeds the interstitial
    /// pacing clock. SetSandbox calls it again after clearing plugins.
    /// </summary>
    void loadAdUnits()
    {
        if (sandbox)
        {
            bannerAdUnit = androidBannerAdUnitSandbox;
            rewardedVideoAdUnit = androidRewardedVideoAdUnitSandbox;
            interstitialAdUnit = androidInterstitialAdUnitSandbox;
        }
        else
        {
            bannerAdUnit = androidBannerAdUnit;
            rewardedVideoAdUnit = androidRewardedVideoAdUnit;
            interstitialAdUnit = androidInterstitialAdUnit;
        }
        // Each format gets a single unit here, so the fetch loops issue one request per format.
        allRewardedVideoAdUnits = new string[] { rewardedVideoAdUnit };
        allInterstitialAdUnits = new string[] { interstitialAdUnit };
        allBannerAdUnits = new string[] { bannerAdUnit };
        loadBanner = true;
        loadFS = true;
        loadRV = true;

        // Plugins are registered before mediation settings and rewarded initialization. Later
        // rewarded requests pass the mediationSettings list built here.
        MoPub.loadRewardedVideoPluginsForAdUnits(allRewardedVideoAdUnits);
        MoPub.loadInterstitialPluginsForAdUnits(allInterstitialAdUnits);
        MoPub.loadBannerPluginsForAdUnits(allBannerAdUnits);
        SetMediationSettings();
        // Rewarded initialization is skipped when there is no rewarded unit array or it is empty.
        if (!IsAdUnitArrayNullOrEmpty(this.allRewardedVideoAdUnits))
        {
            MoPub.initializeRewardedVideo();
        }
        // On first launch the pacing clock starts now, so no interstitial shows in the first
        // SecondsBetweenFS seconds. Later launches set it SecondsBetweenFS seconds back, so one may
        // show at once with any gap.
        if (MixpanelManager.IsFirstTimeAppLaunched())
        {
            lastFSSeenTime = DateTime.Now;
        }
        else
        {
            lastFSSeenTime = DateTime.Now.AddSeconds(-SecondsBetweenFS);
        }

    }

    /// <summary>
    /// Switches between sandbox and live units at runtime. Loaded lists and the banner are dropped
    /// and plugins cleared before the new IDs are registered.
    /// </summary>
    public void SetSandbox(bool value)
    {
        this.sandbox = value;
        ClearAds();
        MoPub.clearPlugins();
        loadAdUnits();
    }

    /// <summary>
    /// Empties both loaded lists so no ID from the previous unit set can be shown.
    /// </summary>
    private void ClearAds()
    {
        interstitialAdUnitsLoaded.Clear();
        rewardedVideoAdUnitsLoaded.Clear();
        DestroyBanner();
        DestroyInterstitial();
    }


    //List of RV/FS/BS that have been loaded
    private List<string> rewardedVideoAdUnitsLoaded = new List<string>();
    /// <summary>
    /// Filled by the load callbacks and emptied when an ad is shown or the list is replaced by a
    /// fetch. Readiness is simply a non-empty list.
    /// </summary>
    private List<string> interstitialAdUnitsLoaded = new List<string>();
    

    /// <summary>
    /// While true, FetchAds does nothing, callbacks skip refetching, and load callbacks show the ad
    /// at once.
    /// </summary>
    public bool debug = true;
    public bool sandbox = true;

    List<MoPubMediationSetting> mediationSettings = new List<MoPubMediationSetting>();

    /// <summary>
    /// Videos are always requested, while banner and interstitial depend on the flags. GameManager
    /// passes false for both after a no-ads purchase.
    /// </summary>
    public void FetchAds(bool banner, bool fs)
    {
        if (debug)
            return;
        if (banner)
        {
            FetchBanners();
        }
        if (fs)
        {
            FetchInterstitials();
        }
        FetchVideos();
    }

    private void SetMediationSettings()
    {
        // Called again on each reload of the ad units, so the earlier entries are dropped first.
        mediationSettings.Clear();
        // Each setting is keyed by network name and holds key/value pairs that go with every
        // rewarded video request.
        MoPubMediationSetting chartboostSetting = new MoPubMediationSetting("Chartboost");
        chartboostSetting.Add("customId", "the-user-id");
        MoPubMediationSetting vungleSetting = new MoPubMediationSetting("Vungle");
        vungleSetting.Add("userId", "the-user-id");
        vungleSetting.Add("cancelDialogBody", "Cancel Body");
        vungleSetting.Add("cancelDialogCloseButton", "Shut it Down");
        vungleSetting.Add("cancelDialogKeepWatchingButton", "Watch On");
        vungleSetting.Add("cancelDialogTitle", "Cancel Title");
        mediationSettings.Add(chartboostSetting);
        mediationSettings.Add(vungleSetting);
    }

    /// <summary>
    /// Drops what exists of either format and clears both load flags, so no later fetch creates
    /// a banner or an interstitial.
    /// </summary>
    public void DeleteBannerAndFS()
    {
        if (bannerCreated)
        {
            DestroyBanner();
        }
        loadBanner = false;
        if (HasIntersitialReady())
        {
            DestroyInterstitial();
        }
        loadFS = false;
    }

    /// <summary>
    /// Interstitials are not requested here; only banners and videos are fetched, and only outside
    /// debug.
    /// </summary>
    public void ForceAdsLoad()
    {
        loadBanner = true;
        loadFS = true;
        if (!debug)
        {
            FetchBanners();
            FetchVideos();
        }
    }

    #region Public

    /// <summary>
    /// In the editor this reports ready with no plugin involved, which lets booster buttons enable
    /// there.
    /// </summary>
    public bool HasRewardedVideoReady()
    {
        if (Application.isEditor)
            return true;
        return (rewardedVideoAdUnitsLoaded.Count > 0);
    }

    public bool HasIntersitialReady()
    {
        return (interstitialAdUnitsLoaded.Count > 0);
    }

    /// <summary>
    /// Returns true when a show was started, or at once in the editor, where only the shown handler
    /// runs and no reward event fires.
    /// </summary>
    public bool ShowRewardedVideo(string source)
    {
        if (Application.isEditor)
        {
            onRewardedVideoSucceed("1");
            return true;
        }

        // Show One Ad Unit if there is more than one ad unit for that ad format and it is ready.

        if (this.HasRewardedVideoReady())
        {
            // Tracking and counting happen before the plugin call, so they record a show attempt
            // rather than a completed view.
            MixpanelManager.Instance.TrackAdEvent("RV shown", source);
            GAManager.Instance.TrackAdShown("rv"); 
            rvShownCount++;
            PlayerPrefs.SetInt(k_rvShown, rvShownCount);
            // Equality means the milestone fires once, when the saved count reaches exactly 5.
            if (rvShownCount == 5)
            {
                TenjinManager.Instance.Track5RVShown();
            }
            if (PassiveGeneration.Instance != null)
            {
                PassiveGeneration.Instance.watchingAd = true;
            }
            // The list is emptied before showing, so HasRewardedVideoReady is false until the next
            // load callback.
            var rewardedVideoAdUnit = rewardedVideoAdUnitsLoaded[0];
            rewardedVideoAdUnitsLoaded.Clear();
            MoPub.showRewardedVideo(rewardedVideoAdUnit);
            return true;
        }
        else
        {
            MyLog("No rewarded video ready");
            return false;
        }

    }

    int fsShownCount;
    int rvShownCount;

    const string k_fsShown = "adsFSShown";
    const string k_rvShown = "adsRVShown";

    /// <summary>
    /// Does not check the SecondsBetweenFS gap; callers that want pacing use CanShowFS first.
    /// </summary>
    public void ShowInterstitial(string source)
    {
        if (HasIntersitialReady())
        {
            MixpanelManager.Instance.TrackAdEvent("FS shown", source);
            GAManager.Instance.TrackAdShown("fs");
            fsShownCount++;
            PlayerPrefs.SetInt(k_fsShown, fsShownCount);
            // Fires only when the persisted count reaches exactly 15.
            if (fsShownCount == 15)
            {
                TenjinManager.Instance.Track15FSShown();
            }
            if (PassiveGeneration.Instance != null)
            {
                PassiveGeneration.Instance.watchingAd = true;
            }
            MyLog("Calling show interstitial on " + interstitialAdUnitsLoaded[0]);
            MoPub.showInterstitialAd(interstitialAdUnitsLoaded[0]);
            // Cleared after the show call so that the ID at index 0 is still available for the
            // call.
            interstitialAdUnitsLoaded.Clear();

        }
        else
        {
            MyLog("No interstitial ready");
        }
    }

    /// <summary>
    /// Only forgets loaded interstitial IDs; the plugin is not called.
    /// </summary>
    public void DestroyInterstitial()
    {
        interstitialAdUnitsLoaded.Clear();
    }

    #endregion


    #region Fetching Ads

    /// <summary>
    /// Skipped in the editor, where readiness is always reported anyway.
    /// </summary>
    public void FetchVideos()
    {
        if (Application.isEditor)
            return;
        if (!loadRV)
            return;
        MyLog("FetchVideos");
        // Replaces the list, so any previously loaded video is forgotten until its load callback
        // arrives again.
        rewardedVideoAdUnitsLoaded = new List<string>();
        foreach (string rewardedVideoAdUnit in allRewardedVideoAdUnits)
        {
            MoPub.requestRewardedVideo(rewardedVideoAdUnit, mediationSettings, null, 99999, 99999, null);
        }
    }

    /// <summary>
    /// Unlike FetchVideos, this has no editor check and depends only on loadFS.
    /// </summary>
    public void FetchInterstitials()
    {
        if (!loadFS)
            return;
        MyLog("FetchInterstitials");
        interstitialAdUnitsLoaded = new List<string>();
        foreach (string interstitialAdUnit in allInterstitialAdUnits)
        {
            MoPub.requestInterstitialAd(interstitialAdUnit, string.Empty);
        }
    }

    /// <summary>
    /// One banner is created per unit at the bottom center. Calling it again calls createBanner
    /// again.
    /// </summary>
    public void FetchBanners()
    {
        if (!loadBanner)
            return;
        MyLog("FetchBanner");
        foreach (string bannerAdUnit in allBannerAdUnits)
        {
            MoPub.createBanner(bannerAdUnit, MoPubAdPosition.BottomCenter);
        }
        bannerCreated = true;
    }

    private static bool IsAdUnitArrayNullOrEmpty(string[] adUnitArray)
    {
        return adUnitArray == null || adUnitArray.Length == 0;
    }

    #endregion

    /// <summary>
    /// Destroys only the current bannerAdUnit, which matches the single unit created by
    /// FetchBanners.
    /// </summary>
    public void DestroyBanner()
    {
        MoPub.destroyBanner(bannerAdUnit);
    }

    #region RewardedVideo Callbacks

    /// <summary>
    /// Adds the ID first so handlers of the loaded callback already see HasRewardedVideoReady as
    /// true.
    /// </summary>
    public void onRewardedVideoLoadedEvent(string adUnitId)
    {
        MyLog("onRewardedVideoLoadedEvent");
        rewardedVideoAdUnitsLoaded.Add(adUnitId);
        if (onRewardedVideoLoadedEventCallback != null)
        {
            MyLog("onRewardedVideoLoadedEventCallback");
            onRewardedVideoLoadedEventCallback();
        }
        // In debug mode the video is shown as soon as it loads, which is the only fetch-free path
        // that reaches a show here.
        if (debug)
        {
            ShowRewardedVideo("debug");
        }
    }

    public void onRewardedVideoSucceed(string adUnitId)
    {
        MyLog("onRewardedVideoSucceed");
        if (!debug)
            FetchVideos();
    }

    /// <summary>
    /// The pending action runs before the refetch and is nulled so a second reward event does
    /// nothing.
    /// </summary>
    public void onRewardedVideoReceivedRewardEvent(MoPubManager.RewardedVideoData rewardedVideoData)
    {
        if (currentRewardedCallback != null)
        {
            currentRewardedCallback();
            currentRewardedCallback = null;
        }
        MyLog("onRewardedVideoReceivedRewardEvent");
        if (!debug)
            FetchVideos();
    }

    public void onRewardedVideoExpired(string adUnitId)
    {
        MyLog("onRewardedVideoExpired");
        if (!debug)
            FetchVideos();
    }

    public void onRewardedVideoFailedToPlay(string adUnitId)
    {
        MyLog("onRewardedVideoFailedToPlay");
        if (!debug)
            FetchVideos();
    }

    public void onRewardedVideoClickedEvent(string str)
    {
        MyLog("onRewardedVideoClickedEvent : " + str);
        if (!debug)
            FetchVideos();
    }

    /// <summary>
    /// Clears the watching flag, restarts the pacing clock, then notifies listeners, such as
    /// BoosterManager's OnRVClosed, before refetching.
    /// </summary>
    public void onRewardedVideoClosedEvent(string str)
    {
        if (PassiveGeneration.Instance != null)
        {
            PassiveGeneration.Instance.watchingAd = false;
        }
        lastFSSeenTime = DateTime.Now;
        if (OnRewardedClosedCallback != null)
        {
            OnRewardedClosedCallback();
        }
        MyLog("onRewardedVideoClosedEvent : " + str);
        if (!debug)
            FetchVideos();
    }

    public void onRewardedVideoFailedEvent(string errorMsg)
    {
        if (!debug)
            FetchVideos();
    }

    #endregion


    #region Interstitial Callbacks

    /// <summary>
    /// In debug mode the interstitial is shown at once, with no pacing check.
    /// </summary>
    public void onInterstitialLoaded(string adUnitId)
    {
        MyLog("onInterstitialLoaded");
        interstitialAdUnitsLoaded.Add(adUnitId);
        if (debug)
        {
            ShowInterstitial("debug");
        }
    }

    public void onInterstitialFailed(string errorMsg)
    {
        if (!debug)
            FetchInterstitials();
    }

    public void onInterstitialExpired(string adUnitId)
    {
        MyLog("onInterstitialExpired");
        if (!debug)
            FetchInterstitials();
    }

    /// <summary>
    /// Refetches as soon as the ad is shown, since ShowInterstitial has already emptied the loaded
    /// list.
    /// </summary>
    public void onInterstitialShown(string adUnitId)
    {
        MyLog("onInterstitialShown");
        if (!debug)
            FetchInterstitials();

    }

    public void onInterstitialClicked(string adUnitId)
    {
        MyLog("onInterstitialClicked");
        TenjinManager.Instance.TrackAdClicked(); 
        if (!debug)
            FetchInterstitials();
    }

    /// <summary>
    /// Restarts the pacing clock, so CanShowFS stays false for SecondsBetweenFS seconds after
    /// dismissal.
    /// </summary>
    public void onInterstitialDismissed(string adUnitId)
    {
        MyLog("onInterstitialDismissed");
        if (PassiveGeneration.Instance != null)
        {
            PassiveGeneration.Instance.watchingAd = false;
        }
        lastFSSeenTime = DateTime.Now;
        if (OnInterstitialDismissedCallback != null)
        {
            OnInterstitialDismissedCallback();
        }
        if (!debug)
            FetchInterstitials();
    }

    #endregion

    #region Banner Callbacks

    public void onAdClicked(string adUnitId)
    {
        MyLog("onAdClicked");
    }

    public void onAdExpandedEvent(string adUnitId)
    {
        MyLog("onAdExpandedEvent");
    }

    public void onAdCollapsedEvent(string adUnitId)
    {
        MyLog("onAdCollapsedEvent");
    }

    public void onAdLoaded(float bannerHeight)
    {
        MyLog("onAdLoaded");
    }

    /// <summary>
    /// No action or refetch is taken when a banner fails.
    /// </summary>
    public void onAdFailed(string adUnitId)
    {

    }

    #endregion

    /// <summary>
    /// Single route for log output, so all messages here go to DebugText.
    /// </summary>
    private void MyLog(string log)
    {
        DebugText.Log(log);
    }

}
