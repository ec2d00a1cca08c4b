/*
 * Runs the game from the player's side: the load into the game scene, tapping and breaking blocks,
 * collecting the temp score, buying upgrades, ball physics, level completion, saving and
 * restarting, and short number text. Saved builds a Play, lets a delegate write save data and then
 * launches again, so the scene starts from that data; the returned Play must be disposed by the
 * caller. Most checks read the text screen Play renders, using paths under the Canvas or block
 * lines that begin "world  Blocks/Block(" and end with ": " plus the block's life. Unity objects
 * are also fetched by name to check physics values.
 */
using System;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests;

public class CoreTests
{
    /// <summary>
    /// Paths of the first upgrade row and of the temp score text, shared by the readers below.
    /// </summary>
    const string Upgrades = "Canvas/UpgradesPanel/UpgradeParent/UpgradeUI(Clone)", Temp = "XPBarCollect/Amount";

    /// <summary>
    /// The edit runs after the first launch has made the save area, and the relaunch then loads
    /// what it wrote.
    /// </summary>
    static Play Saved(Action edit)
    {
        var play = new Play();
        edit();
        play.Launch();
        return play;
    }

    /// <summary>
    /// One line per block on screen, each ending in its life text or the tap hint.
    /// </summary>
    static string[] Blocks(Play play) => play.Screen.Split('\n').Where(l => l.StartsWith("world  Blocks/Block(")).ToArray();

    static string Up(string path) => Play.Text(Upgrades + path);

    static string Top(string path) => Play.Text("Canvas/Top/" + path);

    static Rigidbody2D Ball(string name) => GameObject.Find(name).GetComponent<Rigidbody2D>();

    [Fact]
    public void StartGoesThroughPreloadToTheGameSceneWithEveryBallLockedAndTapLevelOne()
    {
        using var play = new Play();
        // Build index 1 means the preload scene has already handed over to the game scene.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Contains(Host.Logs, l => l.StartsWith("Mixpanel"));
        // Row 0 is the tap upgrade at level 1; rows 1 to 3 are the balls, all still locked.
        Assert.Equal(("Lv 1", "Locked", "Locked", "Locked"), (Up("[0]/Level"), Up("[1]/Level"), Up("[2]/Level"), Up("[3]/Level")));
    }

    [Fact]
    public void TappingTheHintedBlockScoresDamageTimesRevenueMultiplierThenBreaksItAndParticlesGo()
    {
        // A revenue multiplier of 3 makes a damage-1 tap score 3.
        using var play = Saved(() => PlayerData.SaveRevenueMultiplier(3));
        string hint = Blocks(play).Single(l => l.EndsWith(": Tap here"));
        play.Run(Play.TapOn(hint));
        // The hinted block's own text mesh, named by the third word of its line, shows the life
        // left (1) while the temp score shows 3.
        Assert.Equal(("1", "3"), (Play.Find<TextMesh>(hint.Split(' ')[2]).text, Top(Temp)));
        Assert.NotNull(Commands.Find("HitParticles(Clone)"));
        play.Run("frames 20");
        Assert.Null(Commands.Find("HitParticles(Clone)"));
        play.Run(Play.TapOn(hint));
        // The second tap breaks the block: the temp score reaches 6 and one of the 15 blocks is
        // gone.
        Assert.Equal(("6", 14), (Top(Temp), Blocks(play).Length));
        Assert.NotNull(Commands.Find("DeathParticles"));
        play.Run("frames 35");
        Assert.Null(Commands.Find("DeathParticles"));
    }

    [Fact]
    public void CollectMovesTheTempScoreIntoTheScoreWhileTheRewardTextCountsDown()
    {
        using var play = Saved(() => PlayerData.SaveTempScore(30));
        play.Run("click Canvas/Top/XPBarCollect");
        Assert.Equal("+30", Top("Reward"));
        play.Run("frames 30");
        int left = int.Parse(Top("Reward").TrimStart('+')), paid = int.Parse(Top("Score"));
        Assert.InRange(left, 1, 29);
        // Halfway through, the reward still showing plus the score already paid must stay within 2
        // of the 30 collected, so nothing is lost or counted twice while it is moved.
        Assert.InRange(left + paid, 28, 30);
        play.Run("frames 30");
        Assert.Equal(("", "30", "0"), (Top("Reward"), Top("Score"), Top(Temp)));
    }

    [Fact]
    public void BuyingRaisesTapDamageAndCostUnlocksABallWithAPopInThenRaisesItsPowerAndHoldingRepeats()
    {
        using var play = Saved(() => PlayerData.SaveScore(200));
        play.Run($"click {Upgrades}[0]/Buy");
        // Tap level 2 now costs 25 and deals 1.5 damage.
        Assert.Equal(("Lv 2", "25"), (Up("[0]/Level"), Up("[0]/Buy/Cost")));
        Assert.Equal(1.5, Play.Find<Tap>("TapManager/Tap").Upgrade.GetCurrentValue());
        play.Run($"click {Upgrades}[1]/Buy");
        Rigidbody2D ball = Ball("Ball1");
        // A new ball is kinematic while it scales in from 0 to 0.3, so it cannot collide during
        // the pop-in.
        Assert.True(ball.isKinematic && ball.transform.localScale.x is > 0 and < 0.3f);
        play.Run("frames 6");
        Assert.Equal((false, 0.3f), (ball.isKinematic, ball.transform.localScale.x));
        play.Run($"click {Upgrades}[1]/Buy");
        Assert.Equal(("Lv 2", "25", false), (Up("[1]/Level"), Up("[1]/Buy/Cost"), ball.isKinematic));
        Assert.Equal(1.5, ball.GetComponent<Ball>().Upgrade.GetCurrentValue());
        // Holding the buy button for 0.55 s buys two more tap levels (Lv 4); the balls' row is
        // left alone and the score drops to 91.
        play.Run($"hold {Upgrades}[0]/Buy 0.55");
        Assert.Equal(("Lv 4", "Lv 2", "91"), (Up("[0]/Level"), Up("[1]/Level"), Top("Score")));
    }

    [Fact]
    public void AnUnlockedBallBouncesAtConstantSpeedAndItsHitsTakeBlockLifeIntoTheTempScore()
    {
        using var play = Saved(() => PlayerData.SaveBall("ball1", new BallSaveData { Position = new Vector3(0, -1), Direction = new Vector3(0.6f, 0.8f) }));
        Rigidbody2D ball = Ball("Ball1");
        for (int i = 0; i < 90; i++)
        {
            play.Run("frames 1");
            // Speed must stay at 3 on every one of the 90 frames, through every bounce.
            Assert.Equal(3f, ball.velocity.magnitude, 2);
        }
        int scored = int.Parse(Top(Temp));
        Assert.True(scored > 2);
        // The 30 life points of the level fall by exactly what the ball scored, so each hit moves
        // life into the temp score.
        Assert.Equal(30 - scored, Play.Find<BlockSpawner>("Blocks").GetTotalBlocksLife());
    }

    [Fact]
    public void ABallHittingOneSpotAgainAndAgainIsFreedEverySecondHit()
    {
        using var play = Saved(() => PlayerData.SaveBall("ball1", new BallSaveData { Position = new Vector3(0, -1), Direction = Vector3.up }));
        Rigidbody2D ball = Ball("Ball1");
        // Puts the ball at the same spot, moving straight left into the wall, and reports whether
        // the bounce came back bent away from the horizontal.
        bool Freed()
        {
            ball.transform.position = new Vector3(-2.3f, -1);
            ball.velocity = new Vector2(-3, 0);
            play.Run("frames 2");
            return ball.velocity.normalized.x < 0.999f;
        }
        bool[] freed = Enumerable.Range(0, 5).Select(_ => Freed()).ToArray();
        int first = Array.IndexOf(freed, true);
        // After the first freed hit, the next is not freed and the one after is: freed comes on
        // every second hit.
        Assert.Equal([false, true], freed[(first + 1)..(first + 3)]);
    }

    [Fact]
    public void TwoBallsBreakingABlockInTheSameStepDestroyItOnce()
    {
        using var play = Saved(() =>
        {
            Play.SaveOneBlockLevel(0, 1);
            PlayerData.SaveBall("ball1", new BallSaveData { Position = new Vector3(-2, -1), Direction = -Vector3.up });
            PlayerData.SaveBall("ball2", new BallSaveData { Position = new Vector3(2, -1), Direction = -Vector3.up });
        });
        Block block = UnityEngine.Object.FindObjectOfType<Block>();
        int destroyed = 0;
        block.OnBlockDestroyed += (_, _) => destroyed++;
        foreach (var (name, side) in new[] { ("Ball1", -1), ("Ball2", 1) })
        {
            // The two balls start 0.53 either side of the block and move towards it, so both
            // strike it in the same physics step.
            Ball(name).transform.position = block.transform.position + new Vector3(side * 0.53f, 0);
            Ball(name).velocity = new Vector2(-side * 3, 0);
        }
        play.Run("frames 1");
        // Two breaking hits in one step must raise OnBlockDestroyed only once.
        Assert.Equal(1, destroyed);
    }

    [Fact]
    public void BreakingTheLastBlockRaisesTheLevelAndItsBlocksHaveMoreLifeWhileTheBarFollowsTheLifeLeft()
    {
        using var play = Saved(() => PlayerPrefs.SetInt("Mixpanel_IsTrackedEvent", 1));
        string[] blocks = Blocks(play);
        play.Run(Play.TapOn(blocks[0]));
        play.Run("frames 3");
        var bar = Play.Find<UnityEngine.UI.Image>("Canvas/Top/XPBar");
        // One damage out of 30 total life fills 1/30 of the bar.
        Assert.Equal(1 / 30f, bar.fillAmount, 4);
        foreach (string block in blocks)
        {
            play.Run(Play.TapOn(block));
            // Two taps per block take every life-2 block out, ending level 1.
            play.Run(Play.TapOn(block));
        }
        Assert.Equal("2", Top("Level"));
        // The tracked-event flag set before the relaunch is what lets this Mixpanel level-up event
        // appear.
        Assert.Contains("Mixpanel: Track Level up {\"Level\": 2, \"Score\": 0, \"Total score\": 30}", Host.Logs);
        play.Run("frames 30");
        // After 30 frames the new level's 15 blocks show life 3, and the bar starts empty again.
        Assert.Equal((15, 0f), (Blocks(play).Count(l => l.EndsWith(": 3")), bar.fillAmount));
    }

    [Fact]
    public void QuitAndStartAgainBringsBackScoresTapAndBallLevelsBallPositionAndTheBlocksLife()
    {
        using var play = Saved(() =>
        {
            PlayerData.SaveScore(100);
            PlayerData.SaveBall("ball1", new BallSaveData { Position = new Vector3(-1.2f, -1), Direction = Vector3.up, UpgradeLevel = 1 });
        });
        play.Run(Play.TapOn(Blocks(play).Single(l => l.EndsWith(": Tap here"))));
        play.Run($"click {Upgrades}[0]/Buy");
        // Only the top bar, the upgrade rows and the block lines are compared; other screen lines
        // may differ between launches.
        string Kept() => string.Join("\n", play.Screen.Split('\n').Where(l => l.Contains("/Top/") || l.Contains("UpgradeUI") || l.Contains("Block(")));
        string before = Kept();
        play.Run("quit");
        play.Launch();
        Assert.Equal(before, Kept());
        Assert.Equal(1, ScoreManager.Instance.GetTotalScore());
        // The ball comes back at its saved x and at its normal speed of 3.
        Assert.Equal((-1.2f, 3f), (Ball("Ball1").transform.position.x, Ball("Ball1").velocity.magnitude));
    }

    [Fact]
    public void RestartClearsScoresLevelTapAndBallsAndASaveTakenWhileItsBlocksSpawnComesBackAsAWholeLevel()
    {
        using var play = Saved(() =>
        {
            PlayerData.SaveScore(500);
            PlayerData.SaveTempScore(7);
            PlayerData.SaveTapLevel(3);
            PlayerData.SaveBall("ball2", new BallSaveData { Direction = Vector3.up, UpgradeLevel = 2 });
            // Level 4 with a single life-50 block; the restart must clear this too.
            Play.SaveOneBlockLevel(4, 50);
        });
        play.Run("click Canvas/Settings/Restart");
        Assert.Equal(("1", "0", "0", "Lv 1", "Locked"), (Top("Level"), Top("Score"), Top(Temp), Up("[0]/Level"), Up("[2]/Level")));
        // Right after restart the new level's blocks are still spawning, so only one to three are
        // on screen yet.
        Assert.InRange(Blocks(play).Length, 1, 3);
        play.Run("quit");
        play.Launch();
        // The save taken mid-spawn comes back as the full 15 blocks of level 1, each with life 2.
        Assert.Equal(15, Blocks(play).Count(l => l.EndsWith(": 2")));
    }

    [Fact]
    public void BigNumbersReadShortOnScoreTempScoreUpgradesBlocksAndReward()
    {
        using var play = Saved(() => { PlayerData.SaveScore(1234567); PlayerData.SaveTempScore(4350); PlayerData.SaveTapLevel(20); Play.SaveOneBlockLevel(0, 20000); });
        string screen = play.Screen;
        // Tap level 20 deals 3.32K and costs 193K, and the single block has 20K life.
        Assert.All(new[] { "Score: 1.23M", "Amount: 4.35K", "[0]/Value: 3.32K", "[0]/Buy/Cost: 193K", "425 749: 20K" }, text => Assert.Contains(text, screen));
        play.Run("tap 425 749");
        // 20000 - 3320 = 16680 shows as 16.6K, truncated rather than rounded.
        Assert.Contains("425 749: 16.6K", play.Screen);
        play.Run("click Canvas/Top/XPBarCollect");
        // The 4350 temp score plus the 3320 of the tap gives 7670, shown as +7.67K.
        Assert.Equal("+7.67K", Top("Reward"));
    }

    [Theory]
    [InlineData(0.99, "0")]
    [InlineData(999.99, "999")]
    [InlineData(1999, "1.99K")]
    [InlineData(12345, "12.3K")]
    [InlineData(999999, "999K")]
    [InlineData(2.5e9, "2.5B")]
    [InlineData(1e12, "1T")]
    [InlineData(1e15, "1aa")]
    [InlineData(1e18, "1ab")]
    [InlineData(2.0859248397665138e+93, "2.08ba")]
    public void ShortFormTruncatesToThreeDigitsWithKMBTThenTwoLetterSuffixes(double value, string text) =>
        Assert.Equal(text, value.ToShortString());

    [Theory]
    [InlineData(10, "Lv 1", "0")]
    [InlineData(9.99, "Locked", "9")]
    public void ABallIsBoughtOnlyWhenTheScoreCoversItsCost(double score, string level, string left)
    {
        using var play = Saved(() => PlayerData.SaveScore(score));
        play.Run($"click {Upgrades}[1]/Buy");
        Assert.Equal((level, left), (Up("[1]/Level"), Top("Score")));
    }

    [Theory]
    [InlineData(65, 0, 2, "1", "1")]
    [InlineData(75, 0, 2, "0", "2")]
    [InlineData(0, 0, 1.5, "1", null)]
    [InlineData(0, 5, 2, "2", null)]
    public void ATapReachesSizeOver1Point9ScoresAtMostTheLifeLeftAndBreaksABlockBelowOne(int pixelsRight, int tapLevel, double life, string scored, string left)
    {
        using var play = Saved(() => { PlayerData.SaveTapLevel(tapLevel); Play.SaveOneBlockLevel(0, life); });
        play.Run($"tap {425 + pixelsRight} 749");
        Assert.Equal((scored, left), (Top(Temp), Blocks(play).SingleOrDefault()?.Split(": ")[1]));
    }

    [Theory]
    [InlineData(9, "10")]
    [InlineData(19, "20")]
    [InlineData(39, "40")]
    [InlineData(49, "50")]
    [InlineData(99, "100")]
    [InlineData(10, null)]
    public void ReachingLevelIndex10_20_40_50Or100SendsTenjinAndGameAnalyticsEvents(int from, string reached)
    {
        using var play = Saved(() => Play.SaveOneBlockLevel(from, 1));
        play.Run("tap 425 749");
        string[] expected = reached == null ? []
            : [ $"Tenjin: SendEvent {reached}_level_achieved", $"GameAnalytics: NewDesignEvent Level achieved:{reached}_level_achieved"];
        Assert.Equal(expected, Host.Logs.Where(l => l.Contains("level_achieved")));
    }
}
