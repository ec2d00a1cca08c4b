/*
 * Checks screen-wide features: the mute toggle and how it persists, the on-screen debug log, and
 * the timing and outcome of the rating panel. Tests drive the game through `Play` commands and
 * then inspect audio volumes, sprite names, host logs and the screen dump.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class ScreenPartsTests
    {
        /// <summary>
        /// Distinct volumes of every audio source. A single-element array therefore means that all
        /// sources share that volume.
        /// </summary>
        static float[] Volumes() => Object.FindObjectsOfType<AudioSource>().Select(a => a.volume).Distinct().ToArray();

        [Fact]
        public void MuteSilencesClickAndHoldSoundsAndSurvivesARestart()
        {
            using var play = new Play();
            PlayerPrefs.SetInt("Mixpanel_IsTracked", 1);
            PlayerData.SaveBall("ball1", new BallSaveData());
            PassiveIncomeTests.Away(3600);
            play.Launch();
            // Buttons carry their own audio sources, so the mute must reach those as well as the
            // music.
            Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.GetComponent<ButtonEvents>() != null);
            play.Run("frames 60");
            // The earnings panel from the backdated start is collected first, before the mute is
            // toggled.
            play.Run("click Canvas/PassiveGenerationPanel/Buttons/Collect");
            play.Run("click Canvas/MuteButton");
            Assert.Equal(new[] { 0f }, Volumes());
            Assert.Contains("Mixpanel: people.Set Mute true", Host.Logs);
            play.Run("pause");
            PassiveIncomeTests.Away(3600);
            // Resuming after an hour reopens the earnings panel, and its sounds must also come up
            // muted.
            play.Run("resume");
            play.Run("frames 60");
            Assert.Equal(new[] { 0f }, Volumes());

            // A fresh launch reads the stored mute state, and one click restores full volume.
            play.Launch();
            Assert.Equal(new[] { 0f }, Volumes());
            play.Run("click Canvas/MuteButton");
            Assert.Equal(new[] { 1f }, Volumes());
        }

        [Fact]
        public void OnScreenLogShowsWhatTheManagersWrite()
        {
            using var play = new Play();
            play.Run("click Canvas/Settings/TenjinEvent");
            string log = Play.Text("Canvas/DebugLog");
            Assert.Contains("FetchVideos", log);
            Assert.Contains("OnInitialized: PASS", log);
            // The test button's line must be the last thing written to the log.
            Assert.EndsWith("Tenjing SendEventTest", log);
        }

        [Fact]
        public void RatingPanelAppearsADayAfterTheFirstLaunchAndOnlyOnce()
        {
            using var play = new Play();
            Assert.DoesNotContain("RatingPanel", play.Screen);
            // The first launch was one second short of a day ago, so the panel is not due yet at
            // launch but is shown after the 2.5 s wait.
            PlayerPrefs.SetString("NotationTimer", DateTime.Now.AddSeconds(1 - 86400).ToString(CultureInfo.InvariantCulture));
            play.Launch();
            Assert.DoesNotContain("RatingPanel", play.Screen);
            play.Run("wait 2.5");
            Assert.Contains("button Canvas/RatingPanel/Stars/Star5", play.Screen);

            // After it has been shown once, a relaunch does not show it again, even after 200
            // frames.
            play.Launch();
            play.Run("frames 200");
            Assert.DoesNotContain("RatingPanel", play.Screen);
        }

        [Fact]
        public void RatingPanelOfAnEarlierDayWaitsFiveSecondsAfterStart()
        {
            using var play = new Play();
            PlayerPrefs.SetString("NotationTimer", DateTime.Now.AddDays(-2).ToString(CultureInfo.InvariantCulture));
            play.Launch();
            // The panel is due at start, but it appears only between frame 120 and frame 160.
            play.Run("frames 120");
            Assert.DoesNotContain("RatingPanel", play.Screen);
            play.Run("frames 40");
            Assert.Contains("RatingPanel/Title", play.Screen);
        }

        [Theory]
        [InlineData(4, true)]
        [InlineData(5, true)]
        [InlineData(3, false)]
        [InlineData(1, false)]
        public void StarsFillAndGoodRatingsOpenTheStoreWhileLowOnesShowTheNotice(int stars, bool good)
        {
            using var play = new Play();
            PlayerPrefs.SetString("NotationTimer", DateTime.Now.AddDays(-2).ToString(CultureInfo.InvariantCulture));
            play.Launch();
            play.Run("frames 160");
            play.Run("click Canvas/RatingPanel/Stars/Star" + stars);
            // The clicked star and all stars before it use the "star" sprite, and the rest use
            // "star_empty".
            Assert.Equal(Enumerable.Range(1, 5).Select(i => i <= stars ? "star" : "star_empty"),
                Enumerable.Range(1, 5).Select(i => Play.Find<Image>("Canvas/RatingPanel/Stars/Star" + i).sprite.name));
            play.Run("frames 30");
            // Four or five stars open the store page, while one to three show the bad-rating
            // notice instead. Either way the panel closes 60 frames later.
            Assert.Equal(good, Host.Logs.Contains("Application: OpenURL https://play.google.com/store/apps/details?id=com.example.idleballs"));
            Assert.Equal(!good, play.Screen.Contains("RatingPanel/BadNotice"));
            play.Run("frames 60");
            Assert.DoesNotContain("RatingPanel", play.Screen);
        }
    }
}
