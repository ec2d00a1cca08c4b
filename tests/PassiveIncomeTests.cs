/*
 * Exercises the offline-earnings panel end to end: each test saves balls or scores, backdates the
 * last-played time, launches or pauses and resumes the game, advances frames, and then reads panel
 * and top-bar texts. `Away` writes the backdated timestamp, `Shown` reads a text, and
 * `BackAfterAnHourWithOneBall` sets up the common one-hour case. The expected amounts follow from
 * two per second per unit of ball power over the time away, so one hour with one level-0 ball
 * gives 3600 × 2 = 7200, shown as "7.2K".
 */
using System;
using System.Globalization;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PassiveIncomeTests
    {
        const string Panel = "Canvas/PassiveGenerationPanel/";

        /// <summary>The save keeps whole seconds: set early in a second, so a resume at once adds under one.</summary>
        internal static void Away(double seconds)
        {
            // Spins until the clock is in the first 800 ms of a second. The invariant-culture
            // string drops fractions of a second, so it can add at most 0.8 s to the gap. For
            // example, 3 s away stays below 4 s, and 3600 s stays at 7.2K.
            while (DateTime.Now.Millisecond > 800) { }
            PlayerPrefs.SetString("LastTimePlayed", DateTime.Now.AddSeconds(-seconds).ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Returns null when the object is absent, so asserting null here means the panel or label
        /// is gone.
        /// </summary>
        static string Shown(string path) => Commands.Find(path)?.GetComponent<UnityEngine.UI.Text>().text;

        /// <summary>
        /// Takes the first screen line that describes a block and turns it into a tap command for
        /// `play.Run`.
        /// </summary>
        static string TapFirstBlock(Play play) =>
            Play.TapOn(play.Screen.Split('\n').First(line => line.StartsWith("world  Blocks/")));

        /// <summary>Ball1 unlocked at level 0 (power 1, so 2 a second), started again an hour after the last play.</summary>
        static Play BackAfterAnHourWithOneBall()
        {
            var play = new Play();
            PlayerData.SaveBall("ball1", new BallSaveData());
            // This must be written before `Launch`, which reads the saved time when the game
            // starts.
            Away(3600);
            play.Launch();
            return play;
        }

        [Fact]
        public void StartAfterAnHourCountsTheEarningsUpThenShowsCollectAndCollectX2()
        {
            using var play = BackAfterAnHourWithOneBall();
            // Straight after launch the reward is still counting up, and the Collect buttons stay
            // hidden until the count ends.
            Assert.NotEqual("7.2K", Shown(Panel + "Reward"));
            Assert.DoesNotContain("Buttons", play.Screen);
            play.Run("frames 60");
            Assert.Equal("7.2K", Shown(Panel + "Reward"));
            string screen = play.Screen;
            Assert.Contains("button " + Panel + "Buttons/Collect\n", screen);
            Assert.Contains("button " + Panel + "Buttons/CollectX2\n", screen);
        }

        [Fact]
        public void CollectClosesThePanelAndPaysTheScoreWithTheRewardAnimationAndTapsWereIgnoredMeanwhile()
        {
            using var play = BackAfterAnHourWithOneBall();
            play.Run("frames 60");
            // This tap lands while the panel is open, and no particles appear, which shows that
            // block taps are ignored at that point.
            play.Run(TapFirstBlock(play));
            Assert.Null(GameObject.Find("HitParticles(Clone)"));
            play.Run("click " + Panel + "Buttons/Collect");
            Assert.Null(Commands.Find("Canvas/PassiveGenerationPanel"));
            // The top bar first shows the amount as "+7.2K", and the score catches up 45 frames
            // later.
            Assert.Equal("+7.2K", Shown("Canvas/Top/Reward"));
            play.Run("frames 45");
            Assert.Equal("7.2K", Shown("Canvas/Top/Score"));
            play.Run(TapFirstBlock(play));
            Assert.NotNull(GameObject.Find("HitParticles(Clone)"));
        }

        [Fact]
        public void CollectX2DoublesTheAmountUnderTheX2HeaderThenPaysItAndResetsTheHeader()
        {
            using var play = BackAfterAnHourWithOneBall();
            play.Run("frames 60");
            play.Run("click " + Panel + "Buttons/CollectX2");
            // The header switches to its x2 form and the buttons hide while the amount counts up
            // from 7.2K to 14.4K.
            Assert.Contains("x2", Shown(Panel + "Header"));
            Assert.DoesNotContain("Buttons", play.Screen);
            play.Run("frames 70");
            Assert.Equal("14.4K", Shown(Panel + "Reward"));
            play.Run("frames 90");
            Assert.Null(Commands.Find("Canvas/PassiveGenerationPanel"));
            Assert.Equal("14.4K", Shown("Canvas/Top/Score"));
            play.Run("pause");
            // A second absence checks that the header has gone back to the normal text after the
            // doubled payout.
            Away(3600);
            play.Run("resume");
            Assert.Equal("While you were away, you earned:", Shown(Panel + "Header"));
        }

        [Fact]
        public void NothingIsShownWhenTheGameResumesWhileARewardedAdPlays()
        {
            using var play = new Play();
            PlayerData.SaveBall("ball1", new BallSaveData());
            play.Launch();
            play.Run("click Canvas/Tabs/BoostersTab");
            play.Run("click Canvas/BoostersPanel/TapBooster/Button");
            play.Run("frames 5");
            play.Run("pause");
            Away(3600);
            // The resume happens during the rewarded video started by the tap booster. The log
            // line proves the ad ran, and no earnings panel is opened for that resume.
            play.Run("resume");
            play.Run("frames 100");
            Assert.Contains("MoPub: showRewardedVideo rewarded-live", Host.Logs);
            Assert.Null(Commands.Find("Canvas/PassiveGenerationPanel"));
        }

        [Fact]
        public void DebugTimeWarpSavesTheBallJustBoughtAndReloadsOnADaysIncome()
        {
            using var play = new Play();
            PlayerData.SaveScore(10);
            play.Launch();
            // A starting score of 10 is spent on the upgrade at index 1, which the debug action
            // must save before it reloads.
            play.Run("click Canvas/UpgradesPanel/UpgradeParent/UpgradeUI(Clone)[1]/Buy");
            play.PressCode();
            play.Run("click Canvas/DebugMenu/Content/DebugValue_action(Clone)[11]/Button");
            play.Run("frames 100");
            // One day of income at 2 a second: 86400 × 2 = 172800, shown as "172K".
            Assert.Equal("172K", Shown(Panel + "Reward"));
        }

        [Theory]
        [InlineData("")]
        [InlineData("NoTempScore")]
        public void WithTheRevenueBoostCollectsPayExactlyTheTempScoreAndTheEarningsShown(string abTest)
        {
            using var play = new Play();
            PlayerPrefs.SetString(MixpanelManager.ABTEST_KEY, abTest);
            // The ball is given a position and direction so that it moves and hits blocks while
            // the booster is active.
            PlayerData.SaveBall("ball1", new BallSaveData { Position = new Vector3(50, 0), Direction = Vector3.right });
            PlayerData.SaveTempScore(12);
            play.Launch();
            play.Run("click Canvas/Tabs/BoostersTab");
            play.Run("click Canvas/BoostersPanel/RevenueBooster/Button");
            play.Run("frames 100");
            play.Run("click Canvas/Top/XPBarCollect");
            Assert.Equal("+12", Shown("Canvas/Top/Reward"));
            play.Run("frames 60");
            // The score after collecting equals the saved temp score of 12 to nine decimal places,
            // with and without the "NoTempScore" A/B test.
            Assert.Equal(12, ScoreManager.Instance.GetScore(), 9);
            play.Run("pause");
            Away(100);
            play.Run("resume");
            play.Run("frames 100");
            // 100 s away pays 400, twice the 200 that 2 a second alone would give over that time.
            // 12 + 400 then makes the 412 checked after collecting.
            Assert.Equal("400", Shown(Panel + "Reward"));
            play.Run("click " + Panel + "Buttons/Collect");
            play.Run("frames 60");
            Assert.Equal(412, ScoreManager.Instance.GetScore(), 9);
        }

        /// <summary>
        /// Row 1 gets nothing under four seconds. Row 2 gets 4 × 2 = 8. Row 4 is capped at seven
        /// days: 7 × 86400 × 2 = 1209600, shown as "1.2M". The last row has no balls and gets
        /// nothing.
        /// </summary>
        [Theory]
        [InlineData(3, 0, -1, null)]
        [InlineData(4, 0, -1, "8")]
        [InlineData(1000, 1, 0, "13K")]
        [InlineData(30 * 86400, 0, -1, "1.2M")]
        [InlineData(3600, -1, -1, null)]
        public void ResumePaysTotalBallPowerTimesTwoPerSecondUpToSevenDaysAndNothingUnderFourSecondsOrWithoutBalls(
            double secondsAway, int ball1Level, int ball2Level, string shown)
        {
            using var play = new Play();
            // A negative level saves null, so that ball is not owned.
            PlayerData.SaveBall("ball1", ball1Level < 0 ? null : new BallSaveData { UpgradeLevel = ball1Level });
            PlayerData.SaveBall("ball2", ball2Level < 0 ? null : new BallSaveData { UpgradeLevel = ball2Level });
            play.Launch();
            play.Run("pause");
            Away(secondsAway);
            play.Run("resume");
            play.Run("frames 100");
            Assert.Equal(shown, Shown(Panel + "Reward"));
        }
    }
}
