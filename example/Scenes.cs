/*
 * Registers two scenes with Host. Scene 0 only adds a Preload component, while scene 1 is the Game
 * method, which builds the whole game scene from code. Game makes shared sprites, the camera and
 * the debug menu's Resources first, then the prefab assets handed to Host.Asset, then the world's
 * colliders, the canvas UI and the manager objects. Components get their serialized fields as name
 * and value pairs or through Set, and UI events are bound by method name through Wire, so every
 * such name must match a member on its target. Each object is created before anything that
 * references it, and that fixes the order of the blocks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// The host's part of the scenes: scene 0 (preload) and scene 1 (the game) with their prefabs and
    /// Resources, built in code as the editor would save them. Screen is 1080 x 1920 pixels; the camera
    /// shows world x -2.8..2.8, y -3.5..6.5; the play area is x -2.5..2.5, y -1.5..4.5, so every
    /// button sits below screen y 380 or above 1540, off the play area.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            Host.RegisterScene(0, () => Add<Misc.Preload>(Go("Preload")));
            Host.RegisterScene(1, Game);
        }

        static void Game()
        {
            Sprite circle = Sprite("circle"), square = Sprite("square"), star = Sprite("star"), starEmpty = Sprite("star_empty");
            // One click clip is shared by every ButtonClickSound and ButtonEvents in the scene.
            var click = new AudioClip { name = "click" };
            // The camera at y 1.5 with orthographic size 5 spans y -3.5 to 6.5. At 1080 by 1920
            // the width is 10 × 0.5625 = 5.625, so x runs about -2.8 to 2.8.
            Add<Camera>(Go("MainCamera", null, 0, 1.5f), ("orthographicSize", 5f), ("backgroundColor", new Color(0.1f, 0.1f, 0.2f)));
            // Circle, square and star become the choices of the debug menu's sprite dropdown.
            Resources(circle, square, star);

            // Prefabs
            GameObject hitParticles = Effect("HitParticles", 0.5f);
            GameObject circlePop = Effect("CirclePop", 0.2f);
            GameObject floatTextGo = Go("FloatText");
            // The TextMesh is added inline and handed to FloatText as its text. The block prefab
            // below points at this FloatText, so it must exist first.
            FloatText floatText = Add<FloatText>(floatTextGo, ("text", Add<TextMesh>(floatTextGo)), ("riseSpeed", 1f), ("lifetime", 0.6f));
            Host.Asset(floatTextGo);
            Block block = BlockPrefab(square, floatText);
            UpgradeUI upgradeUI = UpgradeUIPrefab(click);

            // The world
            GameObject borders = Go("@Borders_New");
            // The walls are 0.8 thick, and most inner faces sit on the play area edges. Bot at
            // -1.9 reaches up to -1.5, Left at -2.9 reaches -2.5 and Right reaches 2.5, while Top
            // at 5 comes down to 4.6.
            Wall(borders, "Top", 0, 5f, 6, 0.8f);
            Wall(borders, "Bot", 0, -1.9f, 6, 0.8f);
            Wall(borders, "Left", -2.9f, 1.5f, 0.8f, 8);
            Wall(borders, "Right", 2.9f, 1.5f, 0.8f, 8);
            // Obstacles sits under GameObjects and is deactivated after its bumpers are added, so
            // the bumpers start inactive and Find and screen skip them.
            GameObject obstacles = Go("Obstacles", Go("GameObjects").transform);
            Add<CircleCollider2D>(Go("BumperLeft", obstacles.transform, -1.5f, -1.2f), ("radius", 0.25f));
            Add<CircleCollider2D>(Go("BumperRight", obstacles.transform, 1.5f, -1.2f), ("radius", 0.25f));
            obstacles.SetActive(false);
            // The pit is 10 wide and 1 tall at y -8, far below the camera's lowest visible y of
            // -3.5.
            GameObject pit = Go("BallPit", null, 0, -8f);
            Add<BoxCollider2D>(pit, ("size", new Vector2(10, 1)));
            Add<BallPit>(pit);
            // The paddle sits at y -1.25, just above the bottom wall's inner face at -1.5.
            GameObject paddle = Go("Paddle", null, 0, -1.25f);
            Add<BoxCollider2D>(paddle, ("size", new Vector2(1.2f, 0.15f)));
            Add<Paddle>(paddle, ("gameRange", 2f), ("touchRange", 2.2f));
            GameObject flippers = Go("FlipperPaddleManager");
            // The flippers mirror each other at x ±1.3 with maxRotation ±30; Flipper puts both at
            // y -1.2.
            FlipperPaddle left = Flipper(flippers, "LeftFlipper", -1.3f, 30);
            FlipperPaddle right = Flipper(flippers, "RightFlipper", 1.3f, -30);
            Add<FlipperPaddleManager>(flippers, ("leftFlipper", left), ("rightFlipper", right));

            // The UI
            Transform canvas = Ui("Canvas", null, 0, 0, 1080, 1920).transform;
            Transform top = Ui("Top", canvas, 540, 1800, 1080, 240).transform;
            Text levelText = Label(top, "Level", 150, 1860, "1");
            Text scoreText = Label(top, "Score", 540, 1860, "0");
            Text rewardText = Label(top, "Reward", 540, 1800);
            // XPBar and BigGauge share the centre 540, 1740; BigGauge is larger and is added after
            // XPBar.
            Image xpBar = Add<Image>(Ui("XPBar", top, 540, 1740, 800, 40));
            Image bigGauge = Add<Image>(Ui("BigGauge", top, 540, 1740, 1000, 120));
            // The collect button is made with no target; its click is wired once ScoreManager
            // exists. Amount is its label child and shows the temporary score.
            Button collect = Button(top, "XPBarCollect", 900, 1660, null, null, null, null, 250, 90);
            Text tempScoreText = Label(collect.transform, "Amount", 900, 1660, "0");
            Add<ButtonClickSound>(collect.gameObject, ("ClickSound", click));

            // The mute button's Image is the icon that MuteButton receives together with the
            // sound-on and sound-off sprites, and its click calls ToggleMute.
            GameObject muteGo = Ui("MuteButton", canvas, 1000, 1860, 100, 100);
            Image muteIcon = Add<Image>(muteGo);
            Button mute = Add<Button>(muteGo);
            MuteButton muteButton = Add<MuteButton>(muteGo, ("icon", muteIcon), ("soundOnSprite", Sprite("sound_on")), ("soundOffSprite", Sprite("sound_off")));
            Wire(mute.onClick, muteButton, "ToggleMute");
            Add<ButtonClickSound>(muteGo, ("ClickSound", click));
            // The debug log label sits at y 1450, inside the play band, but it is a Text, not a
            // button.
            Add<DebugText>(Go("DebugText", canvas), ("text", Label(canvas, "DebugLog", 540, 1450, "", 1000)));

            // Managers
            GameObject managers = Go("GameManager", null, 0, -1.1f);
            Transform upgradeParent;
            GameObject boostersPanel;
            Button upgradesTab, boostersTab;
            // Both tab panels are centred on 540, 180 at the same size and overlap exactly. Their
            // tabs at y 350 stay under the 380 line.
            GameObject upgradesPanel = Ui("UpgradesPanel", canvas, 540, 180, 1080, 300);
            upgradeParent = Ui("UpgradeParent", upgradesPanel.transform, 540, 180, 1000, 300).transform;
            Add<VerticalLayoutGroup>(upgradeParent.gameObject);
            boostersPanel = Ui("BoostersPanel", canvas, 540, 180, 1080, 300);
            Transform tabs = Ui("Tabs", canvas, 540, 350, 1080, 60).transform;
            upgradesTab = Button(tabs, "UpgradesTab", 270, 350, "Upgrades", null, null, null, 500, 60);
            boostersTab = Button(tabs, "BoostersTab", 810, 350, "Boosters", null, null, null, 500, 60);
            Add<ButtonClickSound>(upgradesTab.gameObject, ("ClickSound", click));
            Add<ButtonClickSound>(boostersTab.gameObject, ("ClickSound", click));
            // GameManager is added after its prefab and parent exist. The Restart button further
            // down reads it back with GetComponent, so it must come first.
            Add<GameManager>(managers, ("UpgradeUIPrefab", upgradeUI), ("UpgradeParent", upgradeParent));

            GameObject adGo = Go("AdManager");
            // Debug and sandbox are both false, and the live and sandbox Android unit names are
            // all filled.
            AdManager ads = Add<AdManager>(adGo, ("debug", false), ("sandbox", false),
                ("androidBannerAdUnit", "banner-live"), ("androidInterstitialAdUnit", "interstitial-live"),
                ("androidRewardedVideoAdUnit", "rewarded-live"), ("androidBannerAdUnitSandbox", "banner-test"),
                ("androidInterstitialAdUnitSandbox", "interstitial-test"), ("androidRewardedVideoAdUnitSandbox", "rewarded-test"));
            GameObject storeGo = Go("InAppManager");
            // InternetManager is added to the same object and passed straight in as the store's
            // internetManager.
            InAppManager store = Add<InAppManager>(storeGo, ("internetManager", Add<InternetManager>(storeGo)));
            TenjinManager tenjin = Add<TenjinManager>(Go("TenjinManager"), ("API_KEY", "tenjin-api-key"), ("debug", false));
            ScoreManager score = Add<ScoreManager>(Go("ScoreManager"));
            // The collect button is bound here because ScoreManager did not exist when the button
            // was made.
            Wire(collect.onClick, score, "CollectTempScore");

            GameObject spawnPoints = Go("SpawnPoints");
            var points = new List<Transform>();
            // The grid has four columns and five rows, named by the running count Point0 to
            // Point19. x = -1.8 + 1.2 × column gives -1.8, -0.6, 0.6 and 1.8, and y = -0.6 + row
            // gives -0.6 to 3.4, so row 2, column 3 is Point11 at 1.8, 1.4.
            for (int row = 0; row < 5; row++)
            {
                for (int column = 0; column < 4; column++)
                {
                    points.Add(Go("Point" + points.Count, spawnPoints.transform, -1.8f + 1.2f * column, -0.6f + row).transform);
                }
            }
            BlockSpawner spawner = Add<BlockSpawner>(Go("Blocks"), ("blockPrefab", block), ("spawnPoints", points.ToArray()), ("spawnDelay", 0.02f));
            GameObject levelGo = Go("LevelSystem");
            // LevelSystem and BlockScroller share one object and the same spawner, and
            // BlockScroller also gets the LevelSystem.
            LevelSystem level = Add<LevelSystem>(levelGo, ("blockSpawner", spawner), ("baseLife", 30f), ("lifeMultiplier", 1.5f));
            Add<BlockScroller>(levelGo, ("blockSpawner", spawner), ("levelSystem", level), ("scrollingEnabled", true), ("rateOverDistance", 1));

            GameObject tapZone = Go("TapZone", null, 0, 1.5f);
            // TapZone at y 1.5 and 5 by 6 covers x -2.5 to 2.5 and y -1.5 to 4.5, exactly the play
            // area, as a trigger.
            BoxCollider2D zone = Add<BoxCollider2D>(tapZone, ("size", new Vector2(5, 6)), ("isTrigger", true));
            GameObject tapGo = Go("TapManager");
            // The tap upgrade starts at level 0, while the ball upgrades below start at -1.
            Tap tap = Add<Tap>(Go("Tap", tapGo.transform), ("Upgrade", Upgrade("tap", 1, 1.5, 10, 1.6, 0)));
            Add<TapManager>(tapGo, ("Tap", tap), ("TapZone", zone), ("hitParticlesPrefab", hitParticles),
                ("particleFeverGradient", Gradient(new Color(1, 0.6f, 0), Color.red)), ("circlePopPrefab", circlePop),
                ("useAutoTouch", false), ("autoTouchDelay", 0.1f));

            GameObject balls = Go("Balls");
            // Each ball tier has five times the base value and ten times the base cost of the one
            // before: 1 and 10, 5 and 100, 25 and 1000, all with multipliers 1.5 and 1.6.
            Ball("Ball1", balls, circle, new Color(1, 1, 1), Upgrade("ball1", 1, 1.5, 10, 1.6, -1));
            Ball("Ball2", balls, circle, new Color(0.4f, 0.8f, 1), Upgrade("ball2", 5, 1.5, 100, 1.6, -1));
            Ball("Ball3", balls, circle, new Color(1, 0.5f, 0.5f), Upgrade("ball3", 25, 1.5, 1000, 1.6, -1));
            // BallsManager gets the Balls parent that holds all three balls.
            Add<BallsManager>(Go("BallsManager"), ("BallsGroup", balls));

            Add<GameUIManager>(Go("GameUIManager"), ("levelText", levelText), ("scoreText", scoreText),
                ("tempScoreText", tempScoreText), ("rewardText", rewardText), ("progressBar", xpBar),
                ("bigGauge", bigGauge), ("collectButton", collect));

            PassiveGenerationUI passiveUI = PassivePanel(canvas, click);
            Add<PassiveGeneration>(Go("PassiveGeneration"), ("UI", passiveUI));

            GameObject boosterGo = Go("BoosterManager");
            BoosterManager boosterManager = Add<BoosterManager>(boosterGo);
            // The three boosters are built first, each adding its own button to the boosters panel
            // and wiring that button to WatchRV with itself. The finished list is then stored on
            // BoosterManager by name.
            Set(boosterManager, "boosters", new List<Booster>
            {
                Booster(boosterGo, boostersPanel, boosterManager, "tap", BoosterType.Tap, 2, 30, "Tap", "Toucher", 0, square),
                Booster(boosterGo, boostersPanel, boosterManager, "speed", BoosterType.Speed, 2, 30, "Speed", "Vitesse", 1, square),
                Booster(boosterGo, boostersPanel, boosterManager, "revenue", BoosterType.Revenue, 2, 30, "Revenue", "Revenu", 2, square)
            });

            Color inactive = new Color(0.3f, 0.3f, 0.3f), active = Color.white;
            // The arrays pair by index, UpgradesTab with UpgradesPanel and BoostersTab with
            // BoostersPanel. Text is black in both states, so only the button colour changes.
            TabsManager tabsManager = Add<TabsManager>(tabs.gameObject, ("tabButtons", new[] { upgradesTab, boostersTab }),
                ("tabs", new[] { upgradesPanel, boostersPanel }), ("inactiveButtonColor", inactive), ("inactiveTextColor", Color.black),
                ("activeButtonColor", active), ("activeTextColor", Color.black));
            // The tutorial reads the Image and the child Text that Button put on the boosters tab,
            // and it uses the tab object itself as its position.
            Add<BoosterTutorial>(Go("BoosterTutorial", canvas), ("boosterButton", boostersTab.GetComponent<Image>()),
                ("boosterText", boostersTab.GetComponentInChildren<Text>()), ("tutorialPosition", boostersTab.gameObject),
                ("textColor", Color.yellow), ("buttonColor", new Color(1, 0.6f, 0)), ("buttonImage", Sprite("glow")),
                ("levelSystem", level), ("tabsManager", tabsManager));

            RatingPanel(canvas, star, starEmpty);

            // The settings buttons are 140 wide at a 150 spacing, x 120 to 720, at y 1600 above
            // the 1540 line. They call store, GameManager and event-test methods by name.
            Transform settings = Ui("Settings", canvas, 540, 1600, 1080, 80).transform;
            Button(settings, "NoAds", 120, 1600, "No ads", store, "BuyNoAds", null, 140, 60);
            Button(settings, "Restore", 270, 1600, "Restore", store, "RestorePurchases", null, 140, 60);
            // GetComponent finds the GameManager added earlier on the managers object.
            Button(settings, "Restart", 420, 1600, "Restart", managers.GetComponent<GameManager>(), "Restart", null, 140, 60);
            Button(settings, "TenjinEvent", 570, 1600, "Test event", tenjin, "SendEventTest", null, 140, 60);
            Button(settings, "TenjinTransaction", 720, 1600, "Test purchase", tenjin, "SendTransactionTest", null, 140, 60);

            GameObject menu = Ui("DebugMenu", canvas, 540, 200, 1080, 360);
            IdleBallsDebugMenu debugMenu = Add<IdleBallsDebugMenu>(menu, ("container", Ui("Content", menu.transform, 540, 200, 1000, 300).transform));
            Button(menu.transform, "Close", 1000, 370, "X", debugMenu, "ToggleMenu", null, 60, 40);
            // The debug menu is built in full and then deactivated; SecretDebug keeps a reference
            // to it.
            menu.SetActive(false);
            GameObject secret = Ui("SecretDebug", canvas, 540, 1900, 1080, 40);
            SecretDebug secretDebug = Add<SecretDebug>(secret, ("DebugMenu", menu));
            // Four buttons run along the top edge at x 100, 390, 680 and 970, y 1900, and each
            // calls OnButtonDown with its own index, 0 to 3.
            for (int i = 0; i < 4; i++)
            {
                Button(secret.transform, "Code" + i, 100 + 290 * i, 1900, null, secretDebug, "OnButtonDown", i, 60, 40);
            }
            Add<DebugManager>(Go("DebugManager"));
        }

        /// <summary>
        /// A particle prefab whose TempObject gets the given Duration and starts on Start. The
        /// result of Host.Asset is returned, so callers hold what it registered.
        /// </summary>
        static GameObject Effect(string name, float duration)
        {
            GameObject go = Go(name);
            Add<ParticleSystem>(go);
            Add<TempObject>(go, ("Duration", duration), ("startOnStart", true));
            return Host.Asset(go);
        }

        static Block BlockPrefab(Sprite sprite, FloatText floatText)
        {
            GameObject go = Go("Block");
            // The 0.7 scale is set on the root, so the child sprite, text and particles inherit
            // it.
            go.transform.localScale = Vector3.one * 0.7f;
            Add<CircleCollider2D>(go);
            Add<SpriteRenderer>(Go("Sprite", go.transform), ("sprite", sprite));
            TextMesh text = Add<TextMesh>(Go("Text", go.transform), ("fontSize", 60));
            GameObject death = Go("DeathParticles", go.transform);
            ParticleSystem deathParticles = Add<ParticleSystem>(death);
            // The death particles' TempObject has startOnStart false, unlike the effect prefabs.
            Add<TempObject>(death, ("Duration", 1f), ("startOnStart", false));
            // The colour gradient runs from red through amber to blue, and Tutorial and
            // showFloatText are both on.
            Block block = Add<Block>(go, ("Text", text), ("DeathParticles", deathParticles),
                ("ColorGradient", Gradient(new Color(1, 0.3f, 0.3f), new Color(1, 0.85f, 0.3f), new Color(0.3f, 0.8f, 1))),
                ("Tutorial", true), ("floatTextPrefab", floatText), ("showFloatText", true));
            return Host.Asset(block);
        }

        static UpgradeUI UpgradeUIPrefab(AudioClip click)
        {
            // A 1000 by 70 row made without a parent. The name, level and value labels sit at x
            // -400, -200 and 0, the icon at -480, and the Buy button at 350 carries the cost
            // label.
            GameObject go = Ui("UpgradeUI", null, 0, 0, 1000, 70);
            GameObject buy = Ui("Buy", go.transform, 350, 0, 250, 70);
            Add<Image>(buy);
            Button button = Add<Button>(buy);
            // ButtonEvents sits beside the plain Button and gets the Buy rect and the click clip.
            ButtonEvents events = Add<ButtonEvents>(buy, ("rect", buy.transform), ("callbackSound", click));
            UpgradeUI ui = Add<UpgradeUI>(go, ("nameText", Label(go.transform, "Name", -400, 0)), ("levelText", Label(go.transform, "Level", -200, 0)),
                ("valueText", Label(go.transform, "Value", 0, 0)), ("costText", Label(buy.transform, "Cost", 350, 0)),
                ("icon", Add<Image>(Ui("Icon", go.transform, -480, 0, 60, 60))), ("buyButton", button), ("buyEvents", events));
            return Host.Asset(ui);
        }

        static void Wall(GameObject parent, string name, float x, float y, float w, float h)
        {
            // Each wall is a BoxCollider2D, w by h, centred at x, y under the parent.
            Add<BoxCollider2D>(Go(name, parent.transform, x, y), ("size", new Vector2(w, h)));
        }

        static FlipperPaddle Flipper(GameObject manager, string name, float x, float maxRotation)
        {
            // Every flipper has the same y, a 1.6 by 0.2 box, a flip time of 0.1 and a retract
            // time of 0.2; only x and maxRotation vary.
            GameObject go = Go(name, manager.transform, x, -1.2f);
            Add<BoxCollider2D>(go, ("size", new Vector2(1.6f, 0.2f)));
            return Add<FlipperPaddle>(go, ("flipDuration", 0.1f), ("retractDuration", 0.2f), ("maxRotation", maxRotation));
        }

        static Upgrade Upgrade(string id, double value, double valueMultiplier, double cost, double costMultiplier, int startLevel)
        {
            // Only Id is assigned directly; the other fields are filled by name through Set, so
            // those names must match Upgrade's fields.
            var upgrade = new Upgrade { Id = id };
            Set(upgrade, "baseValue", value);
            Set(upgrade, "valueMultiplier", valueMultiplier);
            Set(upgrade, "baseCost", cost);
            Set(upgrade, "costMultiplier", costMultiplier);
            Set(upgrade, "level", startLevel);
            return upgrade;
        }

        /// <summary>A ball parked off the play area, as locked balls wait until bought.</summary>
        static void Ball(string name, GameObject group, Sprite sprite, Color color, Upgrade upgrade)
        {
            // childCount is read before the new child exists, so the balls land at x 10, 11 and 12
            // in creation order, far right of the camera's 2.8 edge.
            GameObject go = Go(name, group.transform, 10 + group.transform.childCount, 0);
            go.transform.localScale = Vector3.one * 0.3f;
            // Gravity scale is 0, and the trail starts disabled.
            Add<Rigidbody2D>(go, ("gravityScale", 0f));
            Add<CircleCollider2D>(go);
            Add<SpriteRenderer>(go, ("sprite", sprite), ("color", color));
            TrailRenderer trail = Add<TrailRenderer>(go);
            trail.enabled = false;
            Add<Ball>(go, ("Upgrade", upgrade), ("speed", 3f), ("_impactParticle", Add<ParticleSystem>(Go("Impact", go.transform))));
            Add<BallTracker>(go);
        }

        static PassiveGenerationUI PassivePanel(Transform canvas, AudioClip click)
        {
            GameObject panel = Ui("PassiveGenerationPanel", canvas, 540, 960, 900, 1400);
            Text header = Label(panel.transform, "Header", 540, 1300, "While you were away, you earned:", 800);
            Text reward = Label(panel.transform, "Reward", 540, 1100, "0", 800);
            GameObject buttons = Ui("Buttons", panel.transform, 540, 300, 900, 100);
            PassiveGenerationUI ui = Add<PassiveGenerationUI>(panel, ("rewardText", reward), ("headerText", header), ("buttons", buttons));
            Add<ButtonClickSound>(Button(buttons.transform, "Collect", 340, 300, "Collect", ui, "CollectClick", null, 300, 90).gameObject, ("ClickSound", click));
            Add<ButtonClickSound>(Button(buttons.transform, "CollectX2", 740, 300, "Collect x2", ui, "DoubleCollectClick", null, 300, 90).gameObject, ("ClickSound", click));
            return ui;
        }

        static Booster Booster(GameObject manager, GameObject panel, BoosterManager boosterManager, string id, BoosterType type,
            int multiplier, int duration, string english, string french, int index, Sprite icon)
        {
            // The slots are 340 wide at a 360 spacing, so indexes 0, 1 and 2 give x 180, 540 and
            // 900 across the 1080 canvas. Within a slot the button sits at y 100, the description
            // at 180, the icon at 250 and the name at 300.
            float x = 180 + 360 * index;
            GameObject btnGo = Ui(english + "Booster", panel.transform, x, 180, 340, 280);
            Button button = Button(btnGo.transform, "Button", x, 100, "", null, null, null, 300, 80);
            BoosterBtn boosterBtn = Add<BoosterBtn>(btnGo, ("descText", Label(btnGo.transform, "Desc", x, 180)), ("btn", button),
                ("btnImage", button.GetComponent<Image>()), ("btnText", button.GetComponentInChildren<Text>()),
                ("btnIcon", Add<Image>(Ui("Icon", btnGo.transform, x, 250, 60, 60), ("m_Sprite", icon))),
                ("iconActiveColor", Color.white), ("iconInactiveColor", new Color(0.5f, 0.5f, 0.5f)),
                ("descInactiveColor", new Color(0.7f, 0.7f, 0.7f)), ("boosterName", Label(btnGo.transform, "Name", x, 300)),
                ("extendString", Localized("Extend", "Prolonger")), ("boostString", Localized("Boost", "Activer")),
                ("unavailableString", Localized("Unavailable", "Indisponible")), ("boosterNameString", Localized(english, french)));
            Booster booster = Add<Booster>(Go(english + "Booster", manager.transform), ("Id", id), ("Source", english + " booster"),
                ("type", type), ("multiplier", multiplier), ("duration", duration), ("button", boosterBtn));
            // The click passes this booster to BoosterManager.WatchRV.
            Wire(button.onClick, boosterManager, "WatchRV", booster);
            return booster;
        }

        static LocalizedString Localized(string english, string french)
        {
            // Only English and French entries are given.
            return new LocalizedString
            {
                items = new List<LocalizedItem>
                {
                    new LocalizedItem { language = SystemLanguage.English, text = english },
                    new LocalizedItem { language = SystemLanguage.French, text = french }
                }
            };
        }

        static void RatingPanel(Transform canvas, Sprite star, Sprite starEmpty)
        {
            GameObject panel = Ui("RatingPanel", canvas, 540, 300, 1080, 300);
            Add<CanvasGroup>(panel);
            GameObject title = Label(panel.transform, "Title", 540, 360, "Do you like the game?", 800).gameObject;
            GameObject stars = Ui("Stars", panel.transform, 540, 260, 900, 100);
            var noteStars = new NoteStar[5];
            // Stars 1 to 5 sit at x 300 + 120 × i, from 300 to 780.
            for (int i = 0; i < 5; i++)
            {
                GameObject go = Ui("Star" + (i + 1), stars.transform, 300 + 120 * i, 260, 100, 100);
                noteStars[i] = Add<NoteStar>(go, ("button", Add<Button>(go)), ("image", Add<Image>(go)),
                    ("filledSprite", star), ("emptySprite", starEmpty));
            }
            // The bad-note notice shares y 260 with the stars. NotationManager gets the title and
            // the stars as noteObjects and this notice as badNoteObjects.
            GameObject bad = Label(panel.transform, "BadNotice", 540, 260, "Thank you! We will do better.", 800).gameObject;
            Add<NotationManager>(panel, ("isEnabled", true), ("noteStars", noteStars),
                ("noteObjects", new[] { title, stars }), ("badNoteObjects", new[] { bad }));
        }

        /// <summary>The debug menu's Resources: a prefab per kind of value, and its two textures.</summary>
        static void Resources(params Sprite[] sprites)
        {
            // Two textures and a value prefab for each kind are registered under DebugMenu paths.
            Host.RegisterResource("DebugMenu/Textures/default", Sprite("default"));
            Host.RegisterResource("DebugMenu/Textures/transparent_image", Sprite("transparent_image"));

            // The base prefab is given its kind, because Kind falls back to 'slider' for any type
            // it does not list.
            Value<DebugValuePrefab>("label", out _);

            Value(out DebugValuePrefabAction action);
            // Clicking the trigger button calls TriggerAction, and the action's OnLabelChange
            // writes the button's text through the set_text setter.
            Button trigger = Button(action.transform, "Button", -300, 0, "", action, "TriggerAction", null, 300, 60);
            Wire((UnityEngine.Events.UnityEventBase)Get(action, "OnLabelChange"), trigger.GetComponentInChildren<Text>(), "set_text");

            Value(out DebugValuePrefabBool boolean);
            GameObject toggleGo = Ui("Toggle", boolean.transform, 300, 0, 60, 60);
            Toggle toggle = Add<Toggle>(toggleGo);
            // Toggle changes call SetBool; the toggle, its image and checkmark, and four colours
            // are then set by name.
            Wire(toggle.onValueChanged, boolean, "SetBool");
            Set(boolean, "toggle", toggle);
            Set(boolean, "image", Add<Image>(toggleGo));
            Set(boolean, "checkmark", Add<Image>(Ui("Checkmark", toggleGo.transform, 300, 0, 40, 40)));
            Set(boolean, "onColor", Color.green);
            Set(boolean, "offColor", Color.white);
            Set(boolean, "onCheckColor", Color.black);
            Set(boolean, "offCheckColor", Color.clear);

            Value(out DebugValuePrefabColor color);
            InputField field = Add<InputField>(Ui("Field", color.transform, 250, 0, 200, 60));
            Image swatch = Add<Image>(Ui("Swatch", color.transform, 420, 0, 60, 60));
            // Typing calls PreviewColor on every change and SetColor at end of edit. The prefab's
            // events feed back into the swatch colour, the swatch sprite and the field text.
            Wire(field.onValueChanged, color, "PreviewColor");
            Wire(field.onEndEdit, color, "SetColor");
            Wire((UnityEngine.Events.UnityEventBase)Get(color, "OnColorChange"), swatch, "set_color");
            Wire((UnityEngine.Events.UnityEventBase)Get(color, "OnSpriteChange"), swatch, "set_sprite");
            Wire((UnityEngine.Events.UnityEventBase)Get(color, "OnColorStringChange"), field, "set_text");

            Value(out DebugValuePrefabSprite sprite);
            Image preview = Add<Image>(Ui("Preview", sprite.transform, 200, 0, 60, 60));
            GameObject dropdownGo = Ui("Dropdown", sprite.transform, 350, 0, 150, 60);
            Add<Image>(dropdownGo);
            Button open = Add<Button>(dropdownGo);
            GameObject options = Ui("Options", dropdownGo.transform, 350, -70, 600, 80);
            GameObject item = Ui("Item", options.transform, 350, -70, 80, 80);
            Add<Button>(item);
            Add<Image>(Ui("Icon", item.transform, 350, -70, 60, 60));
            // Options holds the Item template. The dropdown's OnItemSelect calls SetSprite, and
            // the prefab's OnSpriteChange updates the preview; spriteList is the array passed to
            // Resources.
            SpriteDropdown dropdown = Add<SpriteDropdown>(dropdownGo, ("optionsContainer", options), ("mainObjectContainer", sprite.transform),
                ("template", item));
            Wire(open.onClick, dropdown, "ToggleOptions");
            Wire((UnityEngine.Events.UnityEventBase)Get(dropdown, "OnItemSelect"), sprite, "SetSprite");
            Wire((UnityEngine.Events.UnityEventBase)Get(sprite, "OnSpriteChange"), preview, "set_sprite");
            Set(sprite, "spriteDropdown", dropdown);
            Set(sprite, "spriteList", sprites);

            Value(out DebugValuePrefabSlider slider);
            Slider bar = Add<Slider>(Ui("Slider", slider.transform, 250, 0, 300, 40));
            Text value = Label(slider.transform, "Value", 450, 0, "", 100);
            // Slider moves call SetValue, and OnValueStringChange writes the value into the Value
            // label.
            Wire(bar.onValueChanged, slider, "SetValue");
            Wire((UnityEngine.Events.UnityEventBase)Get(slider, "OnValueStringChange"), value, "set_text");
            Set(slider, "slider", bar);
        }

        /// <summary>A value prefab with its label and description texts, registered under its kind.</summary>
        static void Value<T>(out T prefab) where T : DebugValuePrefab => Value(Kind<T>(), out prefab);

        static void Value<T>(string kind, out T prefab) where T : DebugValuePrefab
        {
            // Each value prefab is a parentless 1000 by 60 row whose OnLabelChange and
            // OnDescChange write to two labels. It is registered as DebugMenu/Values/DebugValue_
            // plus the kind, so DebugValuePrefabBool ends up at DebugValue_boolean.
            GameObject go = Ui("DebugValue_" + kind, null, 0, 0, 1000, 60);
            prefab = Add<T>(go);
            Wire((UnityEngine.Events.UnityEventBase)Get(prefab, "OnLabelChange"), Label(go.transform, "Label", -300, 0), "set_text");
            Wire((UnityEngine.Events.UnityEventBase)Get(prefab, "OnDescChange"), Label(go.transform, "Desc", 0, 0, "", 400), "set_text");
            Host.RegisterResource("DebugMenu/Values/DebugValue_" + kind, go);
        }

        static string Kind<T>()
        {
            // Compares the type name: the Action, Bool, Color and Sprite prefabs map to action,
            // boolean, color and sprite, and every other type, the slider included, gives
            // 'slider'.
            string name = typeof(T).Name;
            return name == nameof(DebugValuePrefabAction) ? "action" : name == nameof(DebugValuePrefabBool) ? "boolean"
                : name == nameof(DebugValuePrefabColor) ? "color" : name == nameof(DebugValuePrefabSprite) ? "sprite" : "slider";
        }
    }
}
