/*
 * Drives the boosters panel by clicks and frames, then checks the button labels, the countdown
 * text, the saved booster data and the gameplay multipliers each boost applies. Watch is the usual
 * way to start or extend a boost: it opens the tab, clicks the booster and runs enough frames for
 * its ad to end. RelaunchStartedAgo edits the saved BoostersData between a quit and a launch, so a
 * test can put a boost's start in the past without waiting. CompleteLevel saves a one-block level
 * and taps it to finish. The static readers look up live objects, so they only work while a Play
 * is running.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class BoosterTests
    {
        const string Panel = "Canvas/BoostersPanel/";
        const string Tab = "Canvas/Tabs/BoostersTab";
        /// <summary>
        /// The orange tint the tab takes while it glows.
        /// </summary>
        static readonly Color Glow = new Color(1, 0.6f, 0);

        static string Label(string booster) => Play.Text(Panel + booster + "Booster/Button/Text");

        static string Desc(string booster) => Play.Text(Panel + booster + "Booster/Desc");

        static BoosterData Data(string booster) => Play.Find<Booster>("BoosterManager/" + booster + "Booster").GetData();

        /// <summary>
        /// Current tap damage; 1 normally and 2 while the tap boost runs.
        /// </summary>
        static double TapDamage => Play.Find<TapManager>("TapManager").Tap.Upgrade.GetCurrentValue();

        static float BallSpeed => GameObject.Find("Ball1").GetComponent<Ball>().GetSpeed();

        /// <summary>Clicks the booster and lets its ad (3 s of game time) end.</summary>
        static void Watch(Play play, string booster)
        {
            play.Run("click " + Tab);
            play.Run("click " + Panel + booster + "Booster/Button");
            // 100 frames cover the 3 s of game time the ad takes.
            play.Run("frames 100");
        }

        /// <summary>Quits, moves saved boosters' starts back by the seconds, starts again.</summary>
        static void RelaunchStartedAgo(Play play, params (int index, int seconds)[] moves)
        {
            play.Run("quit");
            var data = PlayerData.Load<BoostersData>();
            foreach (var (index, seconds) in moves)
            {
                // Written in round-trip ("o") format; moving the start back by s seconds leaves 30
                // - s seconds of a fresh 30 s boost, or ends it once s passes 30.
                data.Data[index].BoosterStartedTime = DateTime.Now.AddSeconds(-seconds).ToString("o");
            }
            PlayerData.Save(data);
            play.Launch();
        }

        /// <summary>Starts again at the level with one block of life 1, and taps it.</summary>
        static void CompleteLevel(Play play, int level)
        {
            Play.SaveOneBlockLevel(level, 1);
            play.Launch();
            // The only world line on screen is the single saved block, so tapping it with life 1
            // ends the level.
            play.Run(Play.TapOn(play.Screen.Split('\n').First(line => line.StartsWith("world"))));
            play.Run("frames 5");
            // The top label reads the saved level plus two after completion; level 2 shows "4".
            Assert.Equal((level + 2).ToString(), Play.Text("Canvas/Top/Level"));
        }

        [Fact]
        public void BoosterButtonsAreUnavailableUntilARewardedVideoIsReadyAgain()
        {
            using var play = new Play();
            play.Run("click " + Tab);
            Assert.Contains("button " + Panel + "SpeedBooster/Button", play.Screen);
            Assert.Equal(("Boost", "30s"), (Label("Speed"), Desc("Speed")));
            // Starting an ad takes away every booster button until a rewarded video is ready
            // again.
            play.Run("click " + Panel + "TapBooster/Button");
            bool unavailable = false;
            for (int frame = 0; frame < 100; frame++)
            {
                play.Run("frames 1");
                // Sampled each frame, because the unavailable state only lasts part of the 100
                // frames.
                unavailable |= Label("Speed") == "Unavailable" && !play.Screen.Contains("button " + Panel + "Speed");
            }
            Assert.True(unavailable);
            Assert.Equal("Boost", Label("Speed"));
        }

        [Fact]
        public void WatchedAdStartsEachBoostAndASecondWatchExtendsIt()
        {
            using var play = new Play();
            Watch(play, "Tap");
            Assert.Equal("Extend", Label("Tap"));
            // The countdown may already have ticked once, so 00:29 and 00:30 are both accepted.
            Assert.Matches("^00:(29|30)$", Desc("Tap"));
            Assert.Equal(2, TapDamage);
            // The tap boost also grows the blocks beyond a scale of 0.71.
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<Block>(), block => block.transform.localScale.x > 0.71f);
            Watch(play, "Speed");
            Watch(play, "Revenue");
            Assert.Equal(6f, BallSpeed);
            Assert.Equal(2, ScoreManager.Instance.GetRevenueMultiplier());
            Watch(play, "Tap");
            // A second watch raises the stack and adds 30 s, but the damage stays doubled, not
            // quadrupled.
            Assert.Equal((2, 2), (Data("Tap").BoosterStack, TapDamage));
            Assert.InRange(Data("Tap").BoosterTotalDuration, 60, 61);
        }

        [Fact]
        public void CountdownsStopDuringTheAdAndOnlyRunningBoostsGetItsTimeBack()
        {
            using var play = new Play();
            Watch(play, "Speed");
            // Starts a second ad while the speed boost runs; its countdown text must not move
            // during the ad.
            play.Run("click " + Panel + "TapBooster/Button");
            play.Run("wait 0.5");
            string frozen = Desc("Speed");
            play.Run("wait 1.5");
            Assert.Equal(frozen, Desc("Speed"));
            play.Run("wait 1.5");
            // 3.5 s pass in all, and the ad's time is added back to the running speed boost,
            // giving 30 + about 3 = 33 to 34 s, while the tap boost, not yet running, keeps its
            // 30.
            Assert.InRange(Data("Speed").BoosterTotalDuration, 33, 34);
            Assert.Equal(30, Data("Tap").BoosterTotalDuration);
        }

        [Fact]
        public void ClockTextWithoutHoursKeepsTheMinutesPastAnHour() =>
            Assert.Equal(("62:05", "60:00", "01:02:05"), (BoosterManager.FormatSeconds(3725, false), BoosterManager.FormatSeconds(3600, false), BoosterManager.FormatSeconds(3725, true)));

        [Fact]
        public void BoostEndRemovesTheMultiplierAndShowsDescriptionAndBoost()
        {
            using var play = new Play();
            Watch(play, "Tap");
            // Started 28 s ago, so 2 s are left and the damage is still doubled right after the
            // relaunch.
            RelaunchStartedAgo(play, (0, 28));
            Assert.Equal(2, TapDamage);
            // 2.2 s outlast the 2 s left, so the boost ends and the button, text, damage and tap
            // fever go back.
            play.Run("wait 2.2");
            play.Run("click " + Tab);
            Assert.Equal(("Boost", "30s"), (Label("Tap"), Desc("Tap")));
            Assert.Equal(1, TapDamage);
            Assert.False(TapManager.TapFeverOn);
        }

        [Fact]
        public void RelaunchResumesATimeLeftBoostAndEndsRunOutOnesPuttingMultipliersBack()
        {
            using var play = new Play();
            Watch(play, "Tap");
            Watch(play, "Speed");
            Watch(play, "Revenue");
            play.Run("quit");
            // The revenue multiplier is saved to PlayerPrefs while its boost runs.
            Assert.Equal(2, PlayerPrefs.GetInt("RevenueMultiplier"));
            // Tap started 31 s ago (run out), speed 10 s ago (20 s left), revenue 100 s ago (run
            // out).
            RelaunchStartedAgo(play, (0, 31), (1, 10), (2, 100));
            play.Run("click " + Tab);
            Assert.Equal(("Extend", 6f), (Label("Speed"), BallSpeed));
            Assert.Matches("^00:(19|20)$", Desc("Speed"));
            Assert.Equal(("Boost", "Boost", 1d), (Label("Tap"), Label("Revenue"), TapDamage));
            // An ended revenue boost puts the multiplier back to 1 both in the live game and in
            // PlayerPrefs.
            Assert.Equal((1, 1), (ScoreManager.Instance.GetRevenueMultiplier(), PlayerPrefs.GetInt("RevenueMultiplier")));
        }

        [Fact]
        public void BoosterTabGlowsWhenLevelTwoIsCompletedAndOpeningItMarksTheTutorialSeen()
        {
            using var play = new Play();
            // Only finishing level 2 makes the tab glow, and only while the tutorial key is
            // absent.
            CompleteLevel(play, 2);
            Assert.Equal((Glow, Color.yellow), (Play.Find<Image>(Tab).color, Play.Find<Text>(Tab + "/Text").color));
            Assert.False(PlayerPrefs.HasKey("BoosterTutorialWatched"));
            play.Run("click " + Tab);
            Assert.True(PlayerPrefs.HasKey("BoosterTutorialWatched"));
            Assert.Equal(Color.white, Play.Find<Image>(Tab).color);
        }

        [Theory]
        [InlineData(1, false)]
        [InlineData(2, true)]
        public void BoosterTabDoesNotGlowAfterAnotherLevelOrOnceTheTutorialWasSeen(int level, bool seen)
        {
            using var play = new Play();
            if (seen)
            {
                // Opening the tab first marks the tutorial seen, so a later level-2 completion
                // must not glow.
                play.Run("click " + Tab);
            }
            CompleteLevel(play, level);
            Assert.NotEqual(Glow, Play.Find<Image>(Tab).color);
        }
    }
}
