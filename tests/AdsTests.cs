/*
 * Checks the ad and in-app purchase flow end to end: each test starts a Play session, drives it
 * with scripted clicks, frame counts, relaunches and PlayerPrefs writes, then counts exact lines
 * in Host.Logs left by the ad, store and analytics calls. Most tests write PlayerPrefs first and
 * then call play.Launch(), so the values are in place when the game starts again. The counts only
 * hold if each Launch starts Host.Logs afresh, as an Expect(0) after an earlier Expect(1) in the
 * same test shows. InAppManager's private static store controller is read and cleared through
 * reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class AdsTests
    {
        /// <summary>
        /// Exact log lines the tests count; a change to an ad unit name or to a log format has to
        /// be made here as well, or the counts drop to zero.
        /// </summary>
        const string Collect = "click Canvas/Top/XPBarCollect", ShowFS = "MoPub: showInterstitialAd interstitial-live";
        const string Banner = "MoPub: createBanner banner-live BottomCenter", FS = "MoPub: requestInterstitialAd interstitial-live", RV = "MoPub: requestRewardedVideo rewarded-live";

        /// <summary>
        /// Looked up by name on every use rather than kept, so each access sees the AdManager
        /// present at that moment.
        /// </summary>
        static AdManager Ads => Play.Find<AdManager>("AdManager");

        /// <summary>
        /// If the field is renamed this is null, and the GetValue and SetValue calls below then
        /// throw a NullReferenceException instead of failing an assertion.
        /// </summary>
        static readonly FieldInfo StoreController = typeof(InAppManager).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>Each line was logged exactly that many times.</summary>
        static void Expect(int times, params string[] lines) => Assert.All(lines, line => Assert.Equal(times, Host.Logs.Count(l => l == line)));

        /// <summary>
        /// Opens the boosters tab, presses the TapBooster button and waits 120 frames; the tests
        /// count this as one rewarded video seen (adsRVShown rises by one).
        /// </summary>
        static void WatchRewardedVideo(Play play)
        {
            play.Run("click Canvas/Tabs/BoostersTab");
            play.Run("click Canvas/BoostersPanel/TapBooster/Button");
            play.Run("frames 120");
        }

        [Fact]
        public void StartFetchesBannerInterstitialAndVideoAndTheLoadedEventsMakeThemReady()
        {
            using var play = new Play();
            // Each fetch is logged exactly once at start, so a second request also fails the test.
            Expect(1, Banner, FS, RV);
            Assert.Contains("onAdLoaded onInterstitialLoaded onRewardedVideoLoadedEvent", play.Screen);
            Assert.True(Ads.HasIntersitialReady() && Ads.HasRewardedVideoReady());
        }

        [Fact]
        public void CollectShowsInterstitialOnlyOnLaterLaunchAndNotSoonAfterAnAdClosed()
        {
            using var play = new Play();
            play.Run(Collect);
            Expect(0, ShowFS);
            // On the first launch Collect shows nothing; after this key is set and the game
            // relaunched, two collects 90 frames apart still give only one interstitial, because
            // the second falls inside the gap after the first.
            PlayerPrefs.SetInt(MixpanelManager.MIXPANEL_KEY, 1);
            play.Launch();
            play.Run(Collect);
            play.Run("frames 90");
            play.Run(Collect);
            Expect(1, ShowFS);
            play.Launch();
            WatchRewardedVideo(play);
            play.Run(Collect);
            Expect(0, ShowFS);
        }

        [Fact]
        public void FifthRewardedVideoAndFifteenthInterstitialSendTenjinEventsOnceAcrossRestarts()
        {
            using var play = new Play();
            PlayerPrefs.SetInt("adsRVShown", 4);
            PlayerPrefs.SetInt("adsFSShown", 14);
            PlayerPrefs.SetInt(MixpanelManager.MIXPANEL_KEY, 1);
            // Starting from 4 and 14, the first pass takes the counts to 5 and 15 and sends both
            // events once; the second pass takes them to 6 and 16 and sends neither.
            foreach (int sent in new[] { 1, 0 })
            {
                play.Launch();
                play.Run(Collect);
                WatchRewardedVideo(play);
                Expect(sent, "Tenjin: SendEvent 15_fs_shown", "Tenjin: SendEvent 5_rv_shown");
            }
            Assert.Equal(6, PlayerPrefs.GetInt("adsRVShown"));
            Assert.Equal(16, PlayerPrefs.GetInt("adsFSShown"));
        }

        [Fact]
        public void SandboxToggleSwitchesToTestUnitsClearsLoadedAdsAndDestroysTheLiveBanner()
        {
            using var play = new Play();
            play.PressCode();
            // The debug entries are picked by position ([7] and [0]), so reordering the debug menu
            // breaks this test.
            play.Run("click Canvas/DebugMenu/Content/DebugValue_action(Clone)[7]/Button");
            play.Run("click Canvas/DebugMenu/Content/DebugValue_boolean(Clone)[0]/Toggle");
            Expect(1, "MoPub: loadRewardedVideoPluginsForAdUnits rewarded-test", "MoPub: loadInterstitialPluginsForAdUnits interstitial-test",
                "MoPub: loadBannerPluginsForAdUnits banner-test", "MoPub: destroyBanner banner-live");
            Assert.False(Ads.HasIntersitialReady() || Ads.HasRewardedVideoReady());
        }

        [Fact]
        public void NoAdsStoreConnectsPurchaseIsUnpaidAndRefusedReceiptsUnlockNothing()
        {
            using var play = new Play();
            int connects = 0;
            Play.Find<InAppManager>("InAppManager").OnStoreConnect += () => connects++;
            // Seventy frames offline, then seventy online: the store must connect exactly once,
            // only after reachability returns.
            Application.internetReachability = NetworkReachability.NotReachable;
            play.Run("frames 70");
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            play.Run("frames 70");
            Assert.Equal(1, connects);
            Expect(1, "Purchasing: Initialize " + InAppManager.kProductIDNoAds);
            play.Run("click Canvas/Settings/NoAds");
            Assert.Contains(Host.Logs, l => l.EndsWith("PurchaseFailureReason: PaymentDeclined"));
            Assert.Equal(PurchaseProcessingResult.Complete, StoreStandIn.DeliverPurchase(InAppManager.kProductIDNoAds, "receipt"));
            StoreStandIn.FailPurchase(InAppManager.kProductIDNoAds, PurchaseFailureReason.DuplicateTransaction, "receipt");
            // "nvalid" matches both "Invalid" and "invalid"; one line comes from the delivered
            // purchase with the bare "receipt" string and one from the duplicate-transaction
            // failure, which gives 2.
            Assert.Equal(2, Host.Logs.Count(l => l.EndsWith("nvalid receipt, not unlocking content")));
            Assert.False(InAppManager.HasPurchasedNoAds || PlayerPrefs.HasKey("HasPurchasedNoAds"));
            Assert.True(Ads.HasIntersitialReady());
        }

        [Fact]
        public void NoAdsDeliveredWhileNoInterstitialIsLoadedStopsBannersAndInterstitialsAndTenjinGetsThePurchaseData()
        {
            using var play = new Play();
            PlayerPrefs.SetString(MixpanelManager.ABTEST_KEY, "FS_45s");
            PlayerPrefs.SetInt(MixpanelManager.MIXPANEL_KEY, 1);
            play.Launch();
            ScoreManager.Instance.CollectTempScore();
            Expect(1, ShowFS);
            // The receipt has the Unity IAP shape, with Payload itself a JSON string that holds
            // json and signature; the Tenjin line must end with those two values.
            StoreStandIn.DeliverPurchase(InAppManager.kProductIDNoAds, """{"Store":"GooglePlay","Payload":"{\"json\":\"purchase-data\",\"signature\":\"sig\"}"}""");
            var store = (IStoreController)StoreController.GetValue(null);
            Play.Find<InAppManager>("InAppManager").ProcessNoAds(store.products.WithID(InAppManager.kProductIDNoAds));
            Assert.EndsWith(" purchase-data sig", Host.Logs.Last(l => l.StartsWith("Tenjin: Transaction")));
            // Only lines logged after the purchase are checked; moving the last interstitial 60
            // seconds back means the gap cannot be the reason no ad is shown.
            int before = Host.Logs.Count;
            play.Run("frames 200");
            Ads.lastFSSeenTime = DateTime.Now.AddSeconds(-60);
            play.Run(Collect);
            Assert.DoesNotContain(Host.Logs.Skip(before), l => l == Banner || l == FS || l == ShowFS);
        }

        [Fact]
        public void StoredNoAdsUnlockFetchesOnlyTheRewardedVideoAtStart()
        {
            using var play = new Play();
            PlayerPrefs.SetString("HasPurchasedNoAds", "true");
            play.Launch();
            Expect(0, Banner, FS);
            Expect(1, RV);
            Assert.True(InAppManager.HasPurchasedNoAds && Ads.HasRewardedVideoReady() && !Ads.HasIntersitialReady());
        }

        [Fact]
        public void RestoreIsRefusedOnAndroidAsksTheAppleStoreAndNeedsAConnectedStore()
        {
            using var play = new Play();
            PlayerPrefs.SetInt("Mixpanel_IsTrackedEvent", 1);
            play.Launch();
            play.Run("click Canvas/Settings/Restore");
            Expect(1, "RestorePurchases FAIL. Not supported on this platform. Current = Android");
            Application.platform = RuntimePlatform.IPhonePlayer;
            play.Run("click Canvas/Settings/Restore");
            Expect(1, "Purchasing: RestoreTransactions", "Mixpanel: Track Restore purchases");
            StoreController.SetValue(null, null);
            play.Run("click Canvas/Settings/Restore");
            Expect(1, "RestorePurchases FAIL. Not initialized.");
        }

        /// <summary>
        /// The rows bracket the gap: with no test group 31 seconds passes and 29 does not, an
        /// interstitial that is not loaded blocks the show, and the FS_45s group still refuses 31
        /// seconds.
        /// </summary>
        [Theory]
        [InlineData("", 31, true, true)]
        [InlineData("", 29, true, false)]
        [InlineData("", 31, false, false)]
        [InlineData("FS_45s", 31, true, false)]
        public void InterstitialNeedsOneLoadedAndTheGapSinceTheLastAd(string abTest, int secondsAgo, bool loaded, bool shown)
        {
            using var play = new Play();
            PlayerPrefs.SetString(MixpanelManager.ABTEST_KEY, abTest);
            play.Launch();
            if (!loaded)
            {
                Ads.DestroyInterstitial();
            }
            Ads.lastFSSeenTime = DateTime.Now.AddSeconds(-secondsAgo);
            play.Run(Collect);
            Expect(shown ? 1 : 0, ShowFS);
        }
    }
}
