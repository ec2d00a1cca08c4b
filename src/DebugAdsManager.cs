/*
 * Debug panel actions for ads: take back the no-ads purchase, switch sandbox and debug modes, show
 * the device identifier in the on-screen log, and ask AdManager to fetch each ad format.
 */
using UnityEngine;

public class DebugAdsManager
{
    /// <summary>
    /// Takes the no-ads unlock away and brings the ads back; it never grants the unlock.
    /// </summary>
    public void RemoveAds()
    {
        InAppManager.RemoveNoAds();
        InAppManager.LoadPurchases();
        AdManager.Instance.ForceAdsLoad();
    }

    public bool GetSandbox()
    {
        return AdManager.Instance.sandbox;
    }

    public void SetSandbox(bool value)
    {
        AdManager.Instance.SetSandbox(value);
    }

    public bool GetDebug()
    {
        return AdManager.Instance.debug;
    }

    public void SetDebug(bool value)
    {
        AdManager.Instance.debug = value;
    }

    public void ShowIDFA()
    {
        // Shown through DebugText.Log, which does nothing when no DebugText is present.
        DebugText.Log(SystemInfo.deviceUniqueIdentifier);
    }

    public void ShowBanner()
    {
        AdManager.Instance.FetchBanners();
    }

    public void ShowFS()
    {
        AdManager.Instance.FetchInterstitials();
    }

    public void ShowRV()
    {
        AdManager.Instance.FetchVideos();
    }
}
