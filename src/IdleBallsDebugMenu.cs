/*
 * Fills the debug menu with labels, buttons, toggles, numeric fields, sprite pickers and color
 * pickers. Each entry is bound to a getter and setter on DebugManager's helper objects or on
 * static game fields. The first argument groups entries into sections, with an empty string for
 * top-level entries, followed by the display name and a description. Instance methods are passed
 * as method groups, so every helper in DebugManager must already exist when OnMenuSetup runs, and
 * the menu stays bound to those particular instances.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IdleBallsDebugMenu : DebugMenu
{
    protected override void OnMenuSetup()
    {
        MixpanelManager.Instantiate();

        CreateLabel(string.Empty, "Debug Menu", string.Empty); // label
        CreateAction(string.Empty, "Reset Save", string.Empty, DebugManager.ResetData); // button

        // The lambda captures index, which is never changed afterwards, so the button always loads
        // build index 1.
        int index = 1;
        CreateAction(string.Empty, "Scene " + index, string.Empty, () => SceneManager.LoadScene(index)); // button

        CreateAction(string.Empty, "Remove Ads", string.Empty, DebugManager.AdsManager.RemoveAds); // button

        CreateNumeric("Gameplay", "Vertical Scroll", string.Empty, DebugManager.BlocksManager.GetVerticalScrollingSpeed, DebugManager.BlocksManager.SetVerticalScrollingSpeed, false, -5f, 5f);
        // The pong and flipper toggles both rewrite the block spawner's minimum height, so each
        // setter takes the other's current state into account.
        CreateBool("Gameplay", "Pong Mode", string.Empty, DebugManager.GameplayManager.GetPongMode, DebugManager.GameplayManager.SetPongMode);
        CreateBool("Gameplay", "Flipper Mode", string.Empty, DebugManager.GameplayManager.GetFlipperMode, DebugManager.GameplayManager.SetFlipperMode);
        // Bottom Repeat and Accelerometer are static on DebugManager, so they bind without a
        // helper instance.
        CreateBool("Gameplay", "Bottom Repeat", string.Empty, DebugManager.GetBottomRepeat, DebugManager.SetBottomRepeat);
        CreateBool("Gameplay", "Accelerometer", string.Empty, DebugManager.GetAccelerometer, DebugManager.SetAccelerometer);

        // Regenerate Level does nothing when no LevelSystem object is in the scene.
        CreateAction("Level", "Regenerate Level", string.Empty, DebugManager.GameplayManager.RegenerateLevel); // button
        // The flag before the bounds is true only on these two entries, whose setters round with
        // Mathf.RoundToInt (7.6 becomes 8). The float entries pass false.
        CreateNumeric("Level", "Minimum Block Count", string.Empty, () => LevelSystem.MinBlocksCount, (value) => LevelSystem.MinBlocksCount = Mathf.RoundToInt(value), true, 1f, 15f);
        CreateNumeric("Level", "Maximum Block Count", string.Empty, () => LevelSystem.MaxBlocksCount, (value) => LevelSystem.MaxBlocksCount = Mathf.RoundToInt(value), true, 1f, 15f);

        CreateSprite("Balls", "Ball Sprite", string.Empty, DebugManager.BallsManager.GetCurrentSprite, DebugManager.BallsManager.SetSprite);
        CreateColor("Balls", "Ball Tint", string.Empty, DebugManager.BallsManager.GetCurrentColor, DebugManager.BallsManager.SetColor);
        CreateBool("Balls", "Use Global Scale", string.Empty, DebugManager.BallsManager.GetGlobalScale, DebugManager.BallsManager.SetGlobalScale);
        CreateNumeric("Balls", "Scale Multiplier", string.Empty, DebugManager.BallsManager.GetScale, DebugManager.BallsManager.SetScale, false, 0f, 2f);
        CreateBool("Balls", "Gravity", string.Empty, DebugManager.BallsManager.GetGravity, DebugManager.BallsManager.SetGravity);
        CreateBool("Balls", "Trails", string.Empty, DebugManager.BallsManager.GetUseTrail, DebugManager.BallsManager.SetUseTrail);
        CreateAction("Balls", "Add ball", string.Empty, DebugManager.BallsManager.AddBall);

        CreateSprite("Blocks", "Block Sprite", "Change the blocks' sprite", DebugManager.BlocksManager.GetCurrentSprite, DebugManager.BlocksManager.SetSprite);
        CreateBool("Blocks", "Show text", "Hide the blocks' life", DebugManager.BlocksManager.GetShowText, DebugManager.BlocksManager.SetShowText);
        // This entry writes the static Block.FlipperMode directly. It is separate from the
        // Gameplay flipper toggle, which shows the flipper paddles and moves the spawn height
        // instead.
        CreateBool("Blocks", "Flipper Mode", "Balls will be ejected when colliding with blocks. Works only if gravity is enabled", () => Block.FlipperMode, (value) => Block.FlipperMode = value);
        CreateNumeric("Blocks", "Scale", "Scale of blocks - 0 is default", DebugManager.BlocksManager.GetScale, DebugManager.BlocksManager.SetScale, false, 0f, 5f);
        CreateBool("Blocks", "Use custom color", "Overrides the blocks' original colors", DebugManager.BlocksManager.GetUseColor, DebugManager.BlocksManager.SetUseColor);
        CreateColor("Blocks", "Custom color", "Color of blocks when custom color is enabled", DebugManager.BlocksManager.GetCurrentColor, DebugManager.BlocksManager.SetColor);
        CreateBool("Blocks", "Use custom gradient", "Overrides the blocks' original gradient (that depends on life)", DebugManager.BlocksManager.GetUseGradient, DebugManager.BlocksManager.SetUseGradient);
        CreateColor("Blocks", "Custom Gradient tint low", "Color of blocks when low life", DebugManager.BlocksManager.GetGradientLow, DebugManager.BlocksManager.SetGradientLow);
        CreateColor("Blocks", "Custom Gradient tint mid", "Color of blocks when middle life", DebugManager.BlocksManager.GetGradientMid, DebugManager.BlocksManager.SetGradientMid);
        CreateColor("Blocks", "Custom Gradient tint high", "Color of blocks when full life", DebugManager.BlocksManager.GetGradientHigh, DebugManager.BlocksManager.SetGradientHigh);

        CreateBool("Ads", "Sandbox Mode", "If checked, use the MoPub Test Ad Units", DebugManager.AdsManager.GetSandbox, DebugManager.AdsManager.SetSandbox);
        CreateBool("Ads", "Debug Mode", "If checked, the ad will show after it has been fetched", DebugManager.AdsManager.GetDebug, DebugManager.AdsManager.SetDebug);
        CreateAction("Ads", "Show IDFA", "(not implemented yet)", DebugManager.AdsManager.ShowIDFA);
        CreateAction("Ads", "Show Banner", "Fetch and Show a banner", DebugManager.AdsManager.ShowBanner);
        CreateAction("Ads", "Show FS", "Fetch and Show an interstitial if Debug Mode is true", DebugManager.AdsManager.ShowFS);
        CreateAction("Ads", "Show RV", "Fetch and Show a rewarded video if Debug Mode is true", DebugManager.AdsManager.ShowRV);

        CreateAction("Cheats", "Add money", "Add 10 times your current money", DebugManager.CheatsManager.AddMoney);
        CreateAction("Cheats", "Add level", "Add 1 level", DebugManager.CheatsManager.AddLevel);
        CreateAction("Cheats", "Add level x50", "Add 50 levels", DebugManager.CheatsManager.AddLevel50);

        // The integer passed to IncreaseBooster picks the booster in the order of the three
        // labels: 0 tap, 1 speed, 2 revenue.
        CreateAction("Boosters", "Tap Booster", "Trigger the Tap Booster", () => DebugManager.CheatsManager.IncreaseBooster(0) );
        CreateAction("Boosters", "Speed Booster", "Trigger the Speed Booster", () => DebugManager.CheatsManager.IncreaseBooster(1) );
        CreateAction("Boosters", "Revenue Booster", "Trigger the Revenue Booster", () => DebugManager.CheatsManager.IncreaseBooster(2) );

        // The lambdas look up Camera.main on every read and write, so the entry follows whichever
        // camera is main in the current scene rather than one fixed at setup.
        CreateColor("UI", "Background Color", "Set the game's background color", () => Camera.main.backgroundColor, (value) => Camera.main.backgroundColor = value);
        // UIManager keeps the gauge settings and reapplies them after each scene load, so they
        // survive scene changes.
        CreateBool("UI", "Big gauge", "Enable the big gauge at the top", DebugManager.UIManager.GetBigGauge, DebugManager.UIManager.SetBigGauge);
        CreateColor("UI", "Gauge color", "Set the big gauge color", DebugManager.UIManager.GetBigGaugeColor, DebugManager.UIManager.SetBigGaugeColor);

        CreateAction(string.Empty, "Time Warp 24h", "Advance the game by 24h", DebugManager.Timewarp24);
    }
}
