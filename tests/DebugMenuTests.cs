/*
 * Opens the secret debug menu with the button code and checks that each menu control changes the
 * running game. Open can seed one PlayerPrefs string before the relaunch, then enters the code and
 * can go into a folder. Do finds a menu item on the screen by its label, picks the click, slide or
 * type command that suits the control, and asserts that the command returns no error output. Tests
 * go from folder to folder with "< Back", so one Play holds the state built up across several menu
 * actions.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class DebugMenuTests
    {
        /// <summary>
        /// Button sequence that opens the debug menu; each digit is one secret button press.
        /// </summary>
        const string Code = "0012223320";
        /// <summary>
        /// Click command prefix for an item of a sprite picker; the index in brackets picks the
        /// sprite.
        /// </summary>
        const string Sprites = "click Canvas/DebugMenu/Content/DebugValue_sprite(Clone)_Options/Item(Clone)";

        static Play Open(string folder = null, string key = "", string value = "")
        {
            var play = new Play();
            // An empty key means no pref is written before the launch.
            if (key != "") PlayerPrefs.SetString(key, value);
            play.Launch();
            play.PressCode(Code);
            if (folder != null) Do(play, folder);
            return play;
        }

        /// <summary>Uses the control of the menu item so labelled.</summary>
        static void Do(Play play, string label, string control = "Button", string value = "")
        {
            // The label text goes straight into the regex, so the captured group is the item path
            // whose Label line is exactly that text.
            string item = Regex.Match(play.Screen, @"(\S+)/Label: " + label + "\n").Groups[1].Value;
            string verb = control == "Slider" ? "slide" : control == "Field" ? "type" : "click";
            // Play.Run returns an empty string when the command succeeds, so any other output
            // fails the test.
            Assert.Equal("", play.Run($"{verb} {item}/{control} {value}"));
        }

        static Block[] Blocks => Object.FindObjectsOfType<Block>();
        static Ball[] Balls => Object.FindObjectsOfType<Ball>();

        [Theory]
        [InlineData(Code, true)]
        [InlineData("0013" + "2" + Code, true)]
        [InlineData("001223320", false)]
        [InlineData("00012223320", false)]
        public void OnlyTheSecretCodeOpensTheDebugMenuAndAWrongPressStartsOver(string buttons, bool opens)
        {
            using var play = new Play();
            play.PressCode(buttons);
            Assert.Equal(opens, play.Screen.Contains("Label: Debug Menu"));
            // Once the menu is open, the secret buttons are gone from the screen.
            Assert.Equal(opens, !play.Screen.Contains("SecretDebug"));
        }

        [Fact]
        public void EveryFolderOpensWithItsTitleAndBack()
        {
            using var play = Open();
            foreach (string folder in new[] { "Gameplay", "Level", "Balls", "Blocks", "Ads", "Cheats", "Boosters", "UI" })
            {
                Do(play, folder);
                Assert.Matches("label\\(Clone\\)/Label: " + folder + "\n.*Label: < Back", play.Screen);
                Do(play, "< Back");
            }
        }

        [Fact]
        public void GameplayScrollPongBottomRepeatAndAccelerometerChangeThePlay()
        {
            using var play = Open("Gameplay");
            Do(play, "Vertical Scroll", "Slider", "1");
            play.Run("frames 45");
            // A vertical scroll of 1 moves the blocks up to about y 1.5 within 45 frames, and the
            // screen then holds 16 blocks.
            Assert.Equal(1.5f, GameObject.Find("Blocks").transform.position.y, 1);
            Assert.Equal(16, Blocks.Length);
            Do(play, "Pong Mode", "Toggle");
            for (int i = 0; i < 6; i++) play.Run("tap 150 1860");
            // Six taps at the bottom left must bring the paddle past x -1.5.
            Assert.True(Paddle.Instance.transform.position.x < -1.5f);
            Do(play, "Bottom Repeat", "Toggle");
            // Bottom Repeat switches the bottom border off and the obstacles on.
            Assert.False(Extensions.BetterFind("@Borders_New", "Bot").activeSelf);
            Assert.True(Extensions.BetterFind("GameObjects", "Obstacles").activeSelf);
            // The tilt is set before Accelerometer is turned on, so switching it on takes the
            // current tilt as gravity.
            play.Run("tilt 1 0");
            Do(play, "Accelerometer", "Toggle");
            Assert.Equal(new Vector2(9.81f, 0), Physics2D.gravity);
        }

        [Theory]
        [InlineData(true, 6f)]
        [InlineData(false, 3f)]
        public void FlipperModeShowsFlippersThatDoubleTheSpeedOfABallTheyHitOnlyWhileFlipping(bool flipping, float speed)
        {
            using var play = Open("Gameplay");
            Do(play, "Flipper Mode", "Toggle");
            Do(play, "< Back");
            Do(play, "Balls");
            Do(play, "Add ball");
            var ball = GameObject.Find("Ball1(Clone)").GetComponent<Rigidbody2D>();
            ball.transform.position = new Vector3(-1.3f, -0.8f);
            ball.velocity = new Vector2(0, -3);
            // Tapping makes the flipper swing into the falling ball; only then is its speed of 3
            // doubled to 6.
            play.Run(flipping ? "tap 150 1860" : "frames 2");
            play.Run("frames 1");
            Assert.Equal(speed, ball.velocity.magnitude, 2);
        }

        [Fact]
        public void LevelRegeneratesWithTheChosenBlockCountAboveZeroInPongMode()
        {
            using var play = Open("Gameplay");
            Do(play, "Pong Mode", "Toggle");
            Do(play, "< Back");
            Do(play, "Level");
            // Maximum is set before minimum, so the minimum of 3 fits under the new maximum of 4.
            Do(play, "Maximum Block Count", "Slider", "4");
            Do(play, "Minimum Block Count", "Slider", "3");
            var counts = new System.Collections.Generic.SortedSet<int>();
            for (int i = 0; i < 6; i++)
            {
                Do(play, "Regenerate Level");
                play.Run("frames 30");
                counts.Add(Blocks.Length);
                // In pong mode no block may spawn below y 0.
                Assert.All(Blocks, block => Assert.True(block.transform.position.y >= 0));
            }
            // Over six regenerations both 3 and 4 blocks turn up, and nothing else.
            Assert.Equal(new[] { 3, 4 }, counts);
        }

        [Fact]
        public void BallSettingsChangeEveryBallAndAddBallAddsARunningBall()
        {
            using var play = Open("Balls");
            Do(play, "Add ball");
            play.Run(Sprites + "[3]");
            Do(play, "Ball Tint", "Field", "FF0000");
            Do(play, "Gravity", "Toggle");
            Do(play, "Trails", "Toggle");
            Assert.All(Balls, ball =>
            {
                Assert.Equal("star", ball.GetComponent<SpriteRenderer>().sprite.name);
                Assert.Equal(Color.red, ball.GetSpriteColor());
                Assert.Equal(1f, ball.GetComponent<Rigidbody2D>().gravityScale);
                Assert.True(ball.GetComponent<TrailRenderer>().enabled);
            });
            // The ball added by the menu must already be moving.
            Assert.NotEqual(Vector2.zero, GameObject.Find("Ball1(Clone)").GetComponent<Rigidbody2D>().velocity);
            // Each step changes the scale of every ball: a multiplier of 1.26 gives 0.39, Use
            // Global Scale gives 1.3, and a multiplier of 0 gives 0.3.
            foreach (var (label, value, size) in new[] { ("Scale Multiplier", "1.26", 0.39f), ("Use Global Scale", "", 1.3f), ("Scale Multiplier", "0", 0.3f) })
            {
                Do(play, label, value == "" ? "Toggle" : "Slider", value);
                Assert.All(Balls, ball => Assert.Equal(size, ball.transform.localScale.x, 3));
            }
        }

        [Fact]
        public void BlockSettingsChangeEveryBlock()
        {
            using var play = Open("Blocks");
            play.Run(Sprites + "[1]");
            Do(play, "Show text", "Toggle");
            Do(play, "Flipper Mode", "Toggle");
            Do(play, "Scale", "Slider", "1.2");
            TapManager.Instance.AddTapMultiplier(2);
            play.Run("frames 20");
            // A tap multiplier is added and then removed, so the block scale must read 1.2 again
            // after the 40 frames.
            TapManager.Instance.RemoveTapMultiplier(2);
            play.Run("frames 40");
            Do(play, "Use custom color", "Toggle");
            Do(play, "Custom color", "Field", "0000FF");
            // With Show text off, no block line is on the screen.
            Assert.DoesNotContain("world  Blocks", play.Screen);
            Assert.True(Block.FlipperMode);
            Assert.All(Blocks, block =>
            {
                SpriteRenderer sprite = block.GetComponentInChildren<SpriteRenderer>();
                Assert.Equal("circle", sprite.sprite.name);
                Assert.Equal(new Color(0, 0, 1), sprite.color);
                Assert.Equal(1.2f, block.transform.localScale.x, 3);
            });
            Do(play, "Use custom color", "Toggle");
            Do(play, "Use custom gradient", "Toggle");
            // With the custom colour off and the gradient on, a high tint of FF00FF colours every
            // block.
            Do(play, "Custom Gradient tint high", "Field", "FF00FF");
            Assert.All(Blocks, block => Assert.Equal(new Color(1, 0, 1), block.GetComponentInChildren<SpriteRenderer>().color));
        }

        [Fact]
        public void RemoveAdsTakesTheUnlockAwayForGoodAndAdsSwitchesAndShowButtonsReachTheAdNetwork()
        {
            using var play = Open(null, "HasPurchasedNoAds", "true");
            Do(play, "Remove Ads");
            // A second press must not bring the purchase back: both the flag and its PlayerPrefs
            // key stay gone.
            Do(play, "Remove Ads");
            Assert.False(InAppManager.HasPurchasedNoAds || PlayerPrefs.HasKey("HasPurchasedNoAds"));
            Do(play, "Ads");
            Do(play, "Sandbox Mode", "Toggle");
            Do(play, "Debug Mode", "Toggle");
            foreach (string show in new[] { "IDFA", "Banner", "FS", "RV" }) Do(play, "Show " + show);
            play.Run("frames 3");
            string log = string.Join("\n", Host.Logs);
            foreach (string call in new[] { "Banner banner-live", "Banner banner-test", "InterstitialAd interstitial-test", "RewardedVideo rewarded-test" })
                Assert.Contains(call, log);
            // Show IDFA writes the device's unique identifier into the debug log.
            Assert.Contains(SystemInfo.deviceUniqueIdentifier, Play.Text("Canvas/DebugLog"));
        }

        [Fact]
        public void CheatsAddMoneyAndLevelsAndBoostersTriggerEachBooster()
        {
            using var play = Open("Cheats", "Score", "5");
            foreach (string cheat in new[] { "Add money", "Add level", "Add level x50" }) Do(play, cheat);
            // Score 5 plus the 50 that Add money gives makes 55; level 1 plus 1 plus 50 makes 52.
            Assert.Matches("Level: 52\n.*Score: 55\n", play.Screen);
            Do(play, "< Back");
            Do(play, "Boosters");
            foreach (string booster in new[] { "Tap", "Speed", "Revenue" }) Do(play, booster + " Booster");
            play.Run("click Canvas/Tabs/BoostersTab");
            // All three boosters show Extend and a countdown near 30 s.
            Assert.Equal(3, Regex.Matches(play.Screen, "Text: Extend\n.*Desc: 00:[23]").Count);
        }

        [Fact]
        public void UiColoursAndBigGaugeThenTimeWarpSceneOneAndResetSaveDoWhatTheySay()
        {
            using var play = Open("UI", "Score", "100");
            Do(play, "Background Color", "Field", "no colour");
            // Text that is not a colour leaves the field at its current value.
            Assert.Contains("Field: 1A1A33FF", play.Screen);
            Do(play, "Background Color", "Field", "FF0000");
            Do(play, "Big gauge", "Toggle");
            Do(play, "Gauge color", "Field", "00FF00");
            Assert.Equal(Color.red, Camera.main.backgroundColor);
            // With Big gauge on, the XP bar leaves the screen and the big gauge takes the gauge
            // colour.
            Assert.DoesNotContain("XPBar", play.Screen);
            Assert.Equal(Color.green, Play.Find<Image>("Canvas/Top/BigGauge").color);
            Do(play, "< Back");
            // Buys the first ball so Time Warp has earnings to report in the away panel.
            play.Run("click Canvas/UpgradesPanel/UpgradeParent/UpgradeUI(Clone)[1]/Buy");
            Do(play, "Time Warp 24h");
            Assert.Contains("Header: While you were away", play.Screen);
            play.PressCode(Code);
            Do(play, "Scene 1");
            // Scene 1 reloads the game scene, which closes the menu and shows the secret buttons
            // again.
            Assert.Contains("SecretDebug/Code0", play.Screen);
            play.PressCode(Code);
            Do(play, "Reset Save");
            // Reset Save clears the seeded score of 100 back to 0.
            Assert.Contains("Canvas/Top/Score: 0", play.Screen);
        }
    }
}
