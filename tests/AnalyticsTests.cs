/*
 * Checks the analytics layer through the lines each service writes to Host.Logs: A/B test
 * assignment and the settings it applies, Mixpanel tracking and its launch events, Tenjin
 * connections and events, and the people properties written on save. Each test makes a Play,
 * disposed at the end, and calls Launch again to act as a later app start on the same PlayerPrefs.
 * Most assertions count exact log lines, so a count of one shows an event was sent once in the
 * launch being checked.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AnalyticsTests
    {
        /// <summary>
        /// Counts whole-line matches only; a line that merely contains the text does not count.
        /// </summary>
        static int Count(string line) => Host.Logs.Count(l => l == line);

        [Fact]
        public void FirstLaunchDrawsAnABTestAppliesItAndLaterLaunchesKeepIt()
        {
            // Seed 7 is what makes the first draw land on FastRewardButtons, and that group's 1.5
            // s button delay is applied in the same launch.
            using var play = new Play(seed: 7);
            string test = PlayerPrefs.GetString(MixpanelManager.ABTEST_KEY);
            Assert.Equal("FastRewardButtons", test);
            Assert.Equal(1.5f, PassiveGenerationUI.ButtonsDisplayDelay);
            Assert.Equal(1, Count("GameAnalytics: NewDesignEvent AB Test:" + test));
            Assert.Equal(1, Count("Mixpanel: Register AB test group \"" + test + "\""));

            // A relaunch with another seed must not draw again: the stored group and its delay
            // stay, and the design event appears once in this launch's log.
            play.Launch(seed: 1);
            Assert.Equal(test, PlayerPrefs.GetString(MixpanelManager.ABTEST_KEY));
            Assert.Equal(1.5f, PassiveGenerationUI.ButtonsDisplayDelay);
            Assert.Equal(1, Count("GameAnalytics: NewDesignEvent AB Test:" + test));
        }

        [Fact]
        public void PlayerOutsideEveryTestKeepsTheDefaultsAndIsUnregistered()
        {
            using var play = new Play();
            // An empty stored group stands for a player in no test, so the four defaults below
            // must stay untouched.
            PlayerPrefs.SetString(MixpanelManager.ABTEST_KEY, "");
            play.Launch();
            Assert.Equal((2.5f, 3f, true, 30), (PassiveGenerationUI.AnimationDuration, PassiveGenerationUI.ButtonsDisplayDelay,
                ScoreManager.UseTempScore, AdManager.SecondsBetweenFS));
            Assert.Equal(1, Count("Mixpanel: Unregister AB test group"));
            // Matching on the substring catches an A/B design event of any group.
            Assert.DoesNotContain(Host.Logs, l => l.Contains("AB Test:"));
        }

        [Fact]
        public void TestsAreDrawnByShareAndEveryGroupGetsTheSameTrackedShare()
        {
            using var play = new Play();
            // 4000 fresh draws: each one clears the stored key and the singleton so
            // GenerateOrApplyABTest draws instead of reapplying a stored group.
            var groups = Enumerable.Range(0, 4000).Select(_ =>
            {
                PlayerPrefs.DeleteKey(MixpanelManager.ABTEST_KEY);
                ABTestManager.Reset();
                ABTestManager.Instance.GenerateOrApplyABTest();
                return ABTestManager.Instance;
            }).GroupBy(t => t.GetCurrentABTestName()).ToList();
            Assert.Equal(5, groups.Count);
            foreach (var group in groups)
            {
                float share = group.First().GetCurrentABTestPercent();
                // The ±0.03 band on 4000 draws allows about 120 draws either way of the expected
                // count.
                Assert.InRange(group.Count() / 4000f, share - 0.03f, share + 0.03f);
                // Share times tracking chance must come to 0.05, so a group drawn at share s
                // tracks with chance 0.05 / s; for example, s = 0.25 gives 0.2.
                Assert.Equal(0.05f, share * group.First().GetEventTrackingChance(share), 3);
            }
        }

        [Fact]
        public void TrackingIsDrawnOnceAndATrackedInstallSendsItsLaunchEvents()
        {
            using var play = new Play();
            // Both tracking flags are drawn on the first launch; joining them lets one assertion
            // show neither is redrawn by the relaunch.
            string drawn = PlayerPrefs.GetInt("Mixpanel_IsTracked") + "/" + PlayerPrefs.GetInt("Mixpanel_IsTrackedEvent");
            play.Launch(seed: 3);
            Assert.Equal(drawn, PlayerPrefs.GetInt("Mixpanel_IsTracked") + "/" + PlayerPrefs.GetInt("Mixpanel_IsTrackedEvent"));

            PlayerPrefs.SetInt("Mixpanel_IsTracked", 1);
            PlayerPrefs.SetInt("Mixpanel_IsTrackedEvent", 1);
            // Deleting the Mixpanel key makes the next launch count as a first launch while the
            // forced flags keep the install tracked.
            PlayerPrefs.DeleteKey(MixpanelManager.MIXPANEL_KEY);
            play.Launch();
            Assert.Equal(1, Count("Mixpanel: Track First time app launched"));
            Assert.Single(Host.Logs, l => l.StartsWith("Mixpanel: people.Set {\"App version\": \"1.0\", \"Type\": \"Guest\""));
            Assert.Equal(1, Count("Mixpanel: Track App launched"));

            play.Launch();
            // The count drops from one to zero, so the log holds only this launch's lines, and a
            // launch with the key present sends no first-launch event and no people.Set.
            Assert.Equal(0, Count("Mixpanel: Track First time app launched"));
            Assert.DoesNotContain(Host.Logs, l => l.StartsWith("Mixpanel: people.Set {"));
            Assert.Equal(1, Count("Mixpanel: Track App launched"));
        }

        [Fact]
        public void TenjinConnectsOnStartAndResumeAndItsTestButtonsSend()
        {
            using var play = new Play();
            Assert.Equal(1, Count("Tenjin: Connect"));
            play.Run("pause");
            play.Run("resume");
            Assert.Equal(2, Count("Tenjin: Connect"));

            play.Run("click Canvas/Settings/TenjinEvent");
            play.Run("click Canvas/Settings/TenjinTransaction");
            Assert.Equal(1, Count("Tenjin: SendEvent TestEvent2NoArgs"));
            Assert.Equal(1, Count("Tenjin: SendEvent TestEvent2 100"));
            Assert.Single(Host.Logs, l => l.StartsWith("Tenjin: Transaction 9876432102 EUR 1 0.99"));
        }

        [Fact]
        public void TenjinDebugFlagKeepsEventsInTheLog()
        {
            using var play = new Play();
            // Sets TenjinManager's "debug" member to true on the live instance, after Play has
            // already connected Tenjin.
            Example.Build.Set(TenjinManager.Instance, "debug", true);
            TenjinManager.Instance.Track10LevelAchieved();
            Assert.Equal(1, Count("[Debug] Tenjin: Sending Event: 10_level_achieved"));
            // With debug on, the event is only logged as a debug line and no SendEvent line
            // appears.
            Assert.Equal(0, Count("Tenjin: SendEvent 10_level_achieved"));
        }

        [Fact]
        public void SavingSetsThePeopleScoreTotalAndOneBasedLevel()
        {
            using var play = new Play();
            PlayerPrefs.SetInt("Mixpanel_IsTracked", 1);
            play.Launch();
            // Total score and direct score are raised by different amounts so the two people
            // properties can be told apart; the level is sent one-based.
            ScoreManager.Instance.IncrementScore(4);
            ScoreManager.Instance.IncrementDirectScore(3);
            // Pausing triggers the save that writes the people properties.
            play.Run("pause");
            Assert.Equal(1, Count("Mixpanel: people.Set Score 3"));
            Assert.Equal(1, Count("Mixpanel: people.Set Total score 4"));
            Assert.Equal(1, Count("Mixpanel: people.Set Level 1"));
        }
    }
}
