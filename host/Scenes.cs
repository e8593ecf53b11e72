// The engine's part that scene and prefab files would play: builds the game's scenes (Loader, Main,
// Menu, Game) and prefabs in code, wired as an inspector would, and registers them by name with the
// engine stand-in. Art and sounds are blank placeholders with names; animator states get a length
// and the animation events the scripts rely on.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// A UI button: pressing it calls method on target, as the button's click list would, and
    /// plays its push animation.
    public class ButtonBinding
    {
        /// <summary>
        /// The object that Press matches by name, and whose place in the hierarchy decides whether
        /// a covering screen blocks it.
        /// </summary>
        public GameObject button;
        public MonoBehaviour target;
        /// <summary>
        /// The name of the handler that Press looks up by reflection on the target's type and calls
        /// with no arguments.
        /// </summary>
        public string method;
    }

    /// <summary>
    /// All state here is static and shared with GameHost: Register clears it, each scene builder
    /// appends buttons and screens as the engine loads that scene, and Prune drops entries whose
    /// objects were destroyed.
    /// </summary>
    public static class Scenes
    {
        public const int PickAreaLayer = 8;
        public const int CopyrightAreaLayer = 9;
        /// <summary>
        /// Multiplied by the picker's block scale to give the board's cell size, so board cells and
        /// dragged tiles line up.
        /// </summary>
        public const float BlockTileSize = 1.0f;
        /// <summary>
        /// Also sets how many tiles each wave prefab gets: the larger of the two, which is 8 here.
        /// </summary>
        public const int BoardColumns = 8;
        public const int BoardRows = 8;

        /// <summary>
        /// Order matters: Press and ActiveButtons walk this list front to back and take the first
        /// pressable match.
        /// </summary>
        public static List<ButtonBinding> buttons = new List<ButtonBinding>();

        /// Screens whose root the host lists when it shows what is open.
        public static List<KeyValuePair<string, GameObject>> screens = new List<KeyValuePair<string, GameObject>>();

        /// Screens that cover what lies beneath them: while one is open, only its own buttons can be
        /// tapped. A screen added later lies on top.
        public static readonly string[] coveringScreens = { "Credits", "Shop", "Copyright", "GameOver", "Result" };

        /// <summary>
        /// The shared prefab set, built on first use and forgotten by Register so that a new
        /// session builds it again.
        /// </summary>
        static Prefabs s_prefabs;

        /// <summary>
        /// Clears the lists first so bindings from an earlier session cannot match; each builder
        /// runs only when the engine loads its scene.
        /// </summary>
        public static void Register()
        {
            buttons.Clear();
            screens.Clear();
            s_prefabs = null;
            Engine.RegisterScene("Loader", BuildLoader);
            Engine.RegisterScene("Main", BuildMain);
            Engine.RegisterScene("Menu", BuildMenu);
            Engine.RegisterScene("Game", BuildGame);
        }

        // ------------------------------------------------------------------
        // Scenes
        // ------------------------------------------------------------------

        static void BuildLoader()
        {
            // The Loader scene holds only a camera and a bootstrapper aimed at Main.
            Camera("Main Camera");
            Bootstrapper bootstrapper = Obj("Bootstrapper").AddComponent<Bootstrapper>();
            bootstrapper.targetScene = "Main";
        }

        static void BuildMain()
        {
            Camera("Main Camera");
            Obj("MainState").AddComponent<MainState>();

            // Core carries the shared managers and is tagged and marked persistent; GameHost finds
            // its SceneLoader to tell when loading is done.
            GameObject core = Obj("Core");
            core.tag = game.Constants.coreTag;
            core.AddComponent<PersistentObject>();
            // Input is read before the messages of the frame are dispatched.
            core.AddComponent<InputController>();
            core.AddComponent<MessageCenter>();
            core.AddComponent<SavegameManager>();
            core.AddComponent<ScreenFader>();
            core.AddComponent<SceneLoader>();
            core.AddComponent<AudioSource>();
            core.AddComponent<SfxManager>();
            SfxPlayer sfxPlayer = core.AddComponent<SfxPlayer>();
            // Each sound bank holds one placeholder clip, named after its slot, and a volume
            // between 0.5 and 1.0.
            sfxPlayer.button = Bank("button", 0.8f);
            sfxPlayer.score = Bank("score", 0.7f);
            sfxPlayer.highScore = Bank("highScore", 0.9f);
            sfxPlayer.blockWoosh = Bank("blockWoosh", 0.5f);
            sfxPlayer.pickup = Bank("pickup", 0.6f);
            sfxPlayer.dropSuccess = Bank("dropSuccess", 0.7f);
            sfxPlayer.dropFail = Bank("dropFail", 0.7f);
            sfxPlayer.clearLine = Bank("clearLine", 0.9f);
            sfxPlayer.gameOver = Bank("gameOver", 1.0f);
            sfxPlayer.resultScreen = Bank("resultScreen", 0.8f);
            sfxPlayer.menuWoosh = Bank("menuWoosh", 0.5f);
            sfxPlayer.boost = Bank("boost", 1.0f);
            core.AddComponent<GameService>();
            core.AddComponent<ProductManager>();
            core.AddComponent<AchievementManager>();
            core.AddComponent<ShopHandler>();
            core.AddComponent<QualityManager>().m_androidTargetFrameRate = 60;
            core.AddComponent<AdManager>().bannerHeight = 100f;

            // The tracker object is a child of Core and is deactivated after its component is
            // assigned, so the reference is set while the object stays inactive.
            GoogleAnalytics analytics = core.AddComponent<GoogleAnalytics>();
            GameObject tracker = Obj("GoogleAnalyticsProdAndroid", core.transform);
            analytics.m_googleAnalyticsProdAndroid = tracker.AddComponent<GoogleAnalyticsV3>();
            tracker.SetActive(false);
        }

        static void BuildMenu()
        {
            // Runs before this scene adds anything, so bindings and screens left over from the
            // previous scene, whose objects are gone, are removed.
            Prune();
            Camera("Main Camera");
            Obj("EventSystem").AddComponent<EventSystem>();
            Obj("MenuState").AddComponent<MenuState>();
            Themes();

            Transform canvas = Ui("Canvas", null, 360, 640).transform;
            Background(canvas);

            // Each menu button gets its own UIButton as target, so Press calls the named handler
            // on that button's UIButton.
            Button("PlayButton", canvas, "OnPlayButtonPressed");
            Button("SkinButton", canvas, "OnSkinButtonPressed");
            Button("SoundButton", canvas, "OnSoundButtonPressed");
            Button("LeaderboardsButton", canvas, "OnLeaderboardsButtonPressed");
            Button("AchievementsButton", canvas, "OnAchievementsButtonPressed");
            Button("CreditsButton", canvas, "OnOpenCreditsButtonPressed");
            Button("ShopButton", canvas, "OnOpenShopButtonPressed");
            Button("HomepageButton", canvas, "OnHomepageButtonPressed");
            Button("PrivacyPolicyButton", canvas, "OnPrivacyPolicyButtonPressed");
            Button("RatingButton", canvas, "OnRatingButtonPressed");
            Button("FacebookButton", canvas, "OnFacebookButtonPressed");
            Button("TwitterButton", canvas, "OnTwitterButtonPressed");

            // Disappear raises OnEndDisappearAnimation at its 0.4 s end; the credits text is read
            // from Data/credits.txt when the scene is built.
            GameObject credits = Ui("CreditsScreen", canvas, 360, 640);
            Animator creditsAnimator = credits.AddComponent<Animator>();
            creditsAnimator.SetState("Appear", 0.4f);
            creditsAnimator.SetState("Disappear", 0.4f, Event(0.4f, "OnEndDisappearAnimation"));
            UICreditsScreen creditsScreen = credits.AddComponent<UICreditsScreen>();
            creditsScreen.root = Ui("CreditsRoot", credits.transform, 360, 640);
            creditsScreen.creditsText = new TextAsset(File.ReadAllText(DataPath("credits.txt")));
            creditsScreen.creditsLabel = Label("CreditsLabel", creditsScreen.root.transform, string.Empty);
            Button("CloseCreditsButton", creditsScreen.root.transform, "OnCloseCreditsButtonPressed");
            // The root starts hidden and is registered as "Credits", a covering screen, so while
            // it is open only its close button can be pressed.
            creditsScreen.root.SetActive(false);
            screens.Add(new KeyValuePair<string, GameObject>("Credits", creditsScreen.root));

            // The shop is built last, so it comes after Credits in the screens list and counts as
            // the top cover if both are open.
            Shop(canvas);
        }

        static void BuildGame()
        {
            Prune();
            GameObject cameraObject = Camera("Main Camera");
            cameraObject.AddComponent<CameraController>();
            Obj("EventSystem").AddComponent<EventSystem>();
            Obj("GameState").AddComponent<GameState>();
            Themes();
            Palettes();
            Obj("Cheatsheet").AddComponent<Cheatsheet>();
            Obj("DebugOptions").AddComponent<DebugOptions>();
            Obj("ErrorWindow").AddComponent<ErrorWindow>().enabled = false;

            // This scene's Prefabs component copies references from the shared set that GetPrefabs
            // builds once, rather than building new prefabs each time Game loads.
            GameObject prefabsObject = Obj("Prefabs");
            Prefabs prefabs = prefabsObject.AddComponent<Prefabs>();
            Prefabs source = GetPrefabs();
            prefabs.boardTile = source.boardTile;
            prefabs.block = source.block;
            prefabs.blockTile = source.blockTile;
            prefabs.blockTileTail = source.blockTileTail;
            prefabs.wave = source.wave;
            prefabs.waveFlash = source.waveFlash;

            Obj("ScoreManager").AddComponent<ScoreManager>();
            Obj("BoostManager").AddComponent<BoostManager>();

            // The board sits one world unit above the origin; TouchPointFor reads this position
            // back as the board origin.
            Board board = Obj("Board", null, 0f, 1.0f).AddComponent<Board>();
            board.columns = BoardColumns;
            board.rows = BoardRows;

            GameObject blockManager = Obj("BlockManager");
            blockManager.AddComponent<GameObjectPool>();
            // The block definitions are read from Data/blocks.json when the Game scene is built.
            blockManager.AddComponent<BlockManager>().blockConfig = new TextAsset(File.ReadAllText(DataPath("blocks.json")));

            GameObject blockQueue = Obj("BlockQueue");
            blockQueue.AddComponent<BlockQueue>();
            blockQueue.AddComponent<BucketTwister>();
            blockQueue.AddComponent<BlockRandomizer>();
            Obj("SpawnPoint").AddComponent<SpawnPoint>();

            GameObject pickArea = Obj("BlockPickArea");
            pickArea.tag = game.Constants.blockPickAreaTag;
            pickArea.layer = PickAreaLayer;
            pickArea.AddComponent<BoxCollider2D>();
            pickArea.AddComponent<BlockPickArea>();
            Obj("BlockPreview").AddComponent<BlockPreview>();

            BlockPicker picker = Obj("BlockPicker").AddComponent<BlockPicker>();
            // The picker only hits the pick area's layer: 1 << 8 = 256.
            picker.blockPickMask = 1 << PickAreaLayer;
            // The board's cells match the dragged block's tile spacing.
            board.cellSize = BlockTileSize * picker.blockScale;

            // The touch circle's three states have lengths but raise no animation events.
            GameObject touchCircleObject = Obj("TouchCircle");
            Animator touchCircleAnimator = touchCircleObject.AddComponent<Animator>();
            touchCircleAnimator.SetState("Open", 0.3f);
            touchCircleAnimator.SetState("Close", 0.3f);
            touchCircleAnimator.SetState("Pulse", 1.0f);
            TouchCircle touchCircle = touchCircleObject.AddComponent<TouchCircle>();
            touchCircle.gradientRenderer = SpriteObject("Gradient", touchCircleObject.transform, "touchCircleGradient");
            touchCircle.solidRenderer = SpriteObject("Solid", touchCircleObject.transform, "touchCircleSolid");
            touchCircle.pulseRenderer = SpriteObject("Pulse", touchCircleObject.transform, "touchCirclePulse");

            GameObject waveManager = Obj("WaveManager");
            waveManager.AddComponent<GameObjectPool>();
            waveManager.AddComponent<WaveManager>();

            GameObject copyrightArea = Obj("CopyrightArea");
            copyrightArea.tag = game.Constants.copyrightArea;
            copyrightArea.layer = CopyrightAreaLayer;
            copyrightArea.AddComponent<BoxCollider2D>();
            copyrightArea.AddComponent<CopyrightTouchArea>().layerMask = 1 << CopyrightAreaLayer;

            Transform canvas = Ui("Canvas", null, 360, 640).transform;
            Background(canvas);
            // The boost bar is built after the HUD and handed to it.
            Hud(canvas).boostBar = BoostBar(canvas);
            FloatingScores(canvas);

            GameObject copyright = Ui("CopyrightScreen", canvas, 360, 640);
            UICopyrightScreen copyrightScreen = copyright.AddComponent<UICopyrightScreen>();
            copyrightScreen.root = Ui("CopyrightRoot", copyright.transform, 360, 640);
            copyrightScreen.text = Label("CopyrightLabel", copyrightScreen.root.transform, "(c) The development team. All rights reserved.");
            copyrightScreen.root.SetActive(false);
            screens.Add(new KeyValuePair<string, GameObject>("Copyright", copyrightScreen.root));

            GameObject gameOver = Ui("GameOverScreen", canvas, 360, 640);
            UIGameOverScreen gameOverScreen = gameOver.AddComponent<UIGameOverScreen>();
            gameOverScreen.root = Ui("GameOverRoot", gameOver.transform, 360, 640);
            gameOverScreen.label = Label("GameOverLabel", gameOverScreen.root.transform, "GAME OVER");
            gameOverScreen.root.SetActive(false);
            screens.Add(new KeyValuePair<string, GameObject>("GameOver", gameOverScreen.root));

            GameObject result = Ui("ResultScreen", canvas, 360, 640);
            UIResultScreen resultScreen = result.AddComponent<UIResultScreen>();
            resultScreen.root = Ui("ResultRoot", result.transform, 360, 640);
            resultScreen.titleLabel = Label("ResultTitleLabel", resultScreen.root.transform, "RESULT");
            resultScreen.scoreLabel = Label("ResultScoreLabel", resultScreen.root.transform, "0");
            resultScreen.highScoreLabel = Label("ResultHighScoreLabel", resultScreen.root.transform, "0");
            resultScreen.totalScoreLabel = Label("ResultTotalScoreLabel", resultScreen.root.transform, "0");
            // Retry and Home each get their own UIButton, placed under ResultRoot so they stay
            // pressable while the result screen covers the board.
            Button("RetryButton", resultScreen.root.transform, "OnRetryButtonPressed");
            Button("ResultHomeButton", resultScreen.root.transform, "OnHomeButtonPressed");
            resultScreen.root.SetActive(false);
            screens.Add(new KeyValuePair<string, GameObject>("Result", resultScreen.root));

            // Registered as "Options", which is not a covering screen, so buttons outside it stay
            // pressable while it is open.
            GameObject options = Ui("OptionsPanel", canvas, 360, 640);
            UIOptionsPanel optionsPanel = options.AddComponent<UIOptionsPanel>();
            optionsPanel.root = Ui("OptionsRoot", options.transform, 360, 640);
            Transform optionsRoot = optionsPanel.root.transform;
            Button("SkinButton", optionsRoot, "OnSkinButtonPressed");
            Button("SoundButton", optionsRoot, "OnSoundButtonPressed");
            Button("HandednessButton", optionsRoot, "OnHandednessButtonPressed");
            Button("HomeButton", optionsRoot, "OnHomeButtonPressed");
            Button("RestartButton", optionsRoot, "OnRestartButtonPressed");
            Button("LeaderboardsButton", optionsRoot, "OnLeaderboardsButtonPressed");
            Button("AchievementsButton", optionsRoot, "OnAchievementsButtonPressed");
            Button("ShopButton", optionsRoot, "OnOpenShopButtonPressed");
            optionsPanel.root.SetActive(false);
            screens.Add(new KeyValuePair<string, GameObject>("Options", optionsPanel.root));

            // The shop is built last here too, so it lies on top of every other covering screen.
            Shop(canvas);
        }

        /// Forgets the buttons and screens of the scene just unloaded.
        static void Prune()
        {
            // Entries whose button or root object no longer exists are removed; live entries keep
            // their order.
            buttons.RemoveAll(binding => binding.button == null);
            screens.RemoveAll(screen => screen.Value == null);
        }

        // ------------------------------------------------------------------
        // Scene parts
        // ------------------------------------------------------------------

        static void Themes()
        {
            GameObject themes = Obj("ThemeManager");

            // Two Theme components, one per skin, sit on one object, and the ThemeManager is added
            // after both.
            Theme bright = themes.AddComponent<Theme>();
            bright.skin = game.Skin.Bright;
            bright.background = new Sprite("background_bright");
            bright.emptyBoardTile = new Sprite("boardTile_empty_bright");
            bright.boardHighlightColor = Hex("B0BEC5");
            bright.scoreFontColor = Hex("37474F");
            bright.highScoreFontColor = Hex("FF8F00");
            bright.multiplierFontColor = Hex("546E7A");
            bright.fontColor = Hex("263238");
            bright.gameOverScreenFontColor = Hex("D32F2F");
            bright.resultScreenTitleFontColor = Hex("1565C0");
            bright.resultScreenScoreFontColor = Hex("263238");
            bright.floatingScoreBackgroundColor = Hex("FFFFFF");
            bright.fadeColor = Color.white;

            Theme dark = themes.AddComponent<Theme>();
            dark.skin = game.Skin.Dark;
            dark.background = new Sprite("background_dark");
            dark.emptyBoardTile = new Sprite("boardTile_empty_dark");
            dark.boardHighlightColor = Hex("455A64");
            dark.scoreFontColor = Hex("ECEFF1");
            dark.highScoreFontColor = Hex("FFCA28");
            dark.multiplierFontColor = Hex("B0BEC5");
            dark.fontColor = Hex("FAFAFA");
            dark.gameOverScreenFontColor = Hex("EF5350");
            dark.resultScreenTitleFontColor = Hex("64B5F6");
            dark.resultScreenScoreFontColor = Hex("FAFAFA");
            dark.floatingScoreBackgroundColor = Hex("212121");
            dark.fadeColor = Color.black;

            themes.AddComponent<ThemeManager>();
        }

        static void Palettes()
        {
            ColorManager colorManager = Obj("ColorManager").AddComponent<ColorManager>();

            // Each palette has seven colours per list, and the lists line up by index across
            // blocks, outlines and icon texts; the array holds bright first, then dark.
            game.ColorPalette bright = new game.ColorPalette();
            bright.skin = game.Skin.Bright;
            bright.blockPreview = new Color(1f, 1f, 1f, 0.5f);
            bright.blocks = Hexes("4FC3F7", "81C784", "FFD54F", "FFB74D", "FF8A65", "F06292", "BA68C8");
            bright.blockOutlines = Hexes("0288D1", "388E3C", "FFA000", "F57C00", "E64A19", "C2185B", "7B1FA2");
            bright.iconTexts = Hexes("FFFFFF", "FFFFFF", "263238", "263238", "FFFFFF", "FFFFFF", "FFFFFF");

            game.ColorPalette dark = new game.ColorPalette();
            dark.skin = game.Skin.Dark;
            dark.blockPreview = new Color(1f, 1f, 1f, 0.4f);
            dark.blocks = Hexes("0277BD", "2E7D32", "F9A825", "EF6C00", "D84315", "AD1457", "6A1B9A");
            dark.blockOutlines = Hexes("81D4FA", "A5D6A7", "FFF59D", "FFCC80", "FFAB91", "F48FB1", "CE93D8");
            dark.iconTexts = Hexes("FAFAFA", "FAFAFA", "212121", "FAFAFA", "FAFAFA", "FAFAFA", "FAFAFA");

            colorManager.palettes = new game.ColorPalette[] { bright, dark };
        }

        static void Background(Transform canvas)
        {
            // A full-canvas image with a sprite for each skin.
            GameObject background = Ui("Background", canvas, 360, 640);
            background.AddComponent<Image>();
            UITheme theme = background.AddComponent<UITheme>();
            theme.brightSkin = new Sprite("background_bright");
            theme.darkSkin = new Sprite("background_dark");
        }

        static UIHud Hud(Transform canvas)
        {
            // Like every Ui element, the HUD's position is an absolute screen point in pixels, not
            // an offset from the canvas.
            GameObject hudObject = Ui("Hud", canvas, 360, 1200);
            UIHud hud = hudObject.AddComponent<UIHud>();
            hud.scoreLabel = Label("ScoreLabel", hudObject.transform, "0");
            hud.highScoreLabel = Label("HighScoreLabel", hudObject.transform, "0");
            hud.multiplierCaption = Label("MultiplierCaption", hudObject.transform, "MULTIPLIER");
            GameObject icon = Ui("MultiplierIcon", hudObject.transform, 620, 1200);
            hud.multiplierIcon = icon.AddComponent<Image>();
            hud.multiplierLabel = Label("MultiplierLabel", icon.transform, "x1");
            Button("OptionsButton", hudObject.transform, "OnOptionsButtonPressed");

            // The copyright area reaches from the top of the screen down to this marker (a screen
            // point).
            Ui("BarMarker", hudObject.transform, 360, 1100).tag = game.Constants.barMarker;
            return hud;
        }

        static UIBoostBar BoostBar(Transform canvas)
        {
            // The bar is 560 by 20 pixels, and its fill and six knobs are children placed by
            // screen point.
            GameObject barObject = Ui("BoostBar", canvas, 360, 1050);
            ((RectTransform)barObject.transform).sizeDelta = new Vector2(560f, 20f);
            UIBoostBar bar = barObject.AddComponent<UIBoostBar>();
            bar.image = Ui("BoostBarFill", barObject.transform, 360, 1050).AddComponent<Image>();
            bar.knobs = new UIBoostKnob[6];
            for (int i = 0; i < bar.knobs.Length; i++)
            {
                GameObject knobObject = Ui("BoostKnob" + (i + 1), barObject.transform, 80, 1050);
                Animator knobAnimator = knobObject.AddComponent<Animator>();
                knobAnimator.SetState("Appear", 0.2f);
                // Each knob's Disappear state raises OnDisappearAnimEnd at its 0.2 s end.
                knobAnimator.SetState("Disappear", 0.2f, Event(0.2f, "OnDisappearAnimEnd"));
                UIBoostKnob knob = knobObject.AddComponent<UIBoostKnob>();
                knob.image = knobObject.AddComponent<Image>();
                bar.knobs[i] = knob;
            }

            GameObject iconObject = Ui("BoostIcon", barObject.transform, 80, 1050);
            iconObject.AddComponent<Image>().sprite = new Sprite("boostIcon");
            Animator iconAnimator = iconObject.AddComponent<Animator>();
            // The five icon states each last 0.3 s and raise no events.
            foreach (string state in new string[] { "Idle", "Shrink", "ShrinkIdle", "FadeOut", "FadeOutIdle" })
            {
                iconAnimator.SetState(state, 0.3f);
            }
            UIBoostIcon icon = iconObject.AddComponent<UIBoostIcon>();
            // The icon starts with the bright skin and right-handed layout.
            icon.skin = game.Skin.Bright;
            icon.handedness = game.Handedness.Right;
            icon.boostBar = bar;
            return bar;
        }

        static void FloatingScores(Transform canvas)
        {
            GameObject containerObject = Ui("FloatingScores", canvas, 360, 640);
            FloatingScoreContainer container = containerObject.AddComponent<FloatingScoreContainer>();
            // Four floating-score slots; each Appear lasts 1.0 s and raises OnAnimationEnd at its
            // end, with an AnimationEvents component on the same object.
            container.floatingScores = new UIFloatingScore[4];
            for (int i = 0; i < container.floatingScores.Length; i++)
            {
                GameObject scoreObject = Ui("FloatingScore" + (i + 1), containerObject.transform, 360, 640);
                Animator animator = scoreObject.AddComponent<Animator>();
                animator.SetState("Appear", 1.0f, Event(1.0f, "OnAnimationEnd"));
                scoreObject.AddComponent<AnimationEvents>();
                UIFloatingScore floatingScore = scoreObject.AddComponent<UIFloatingScore>();
                floatingScore.background = Ui("Background", scoreObject.transform, 360, 640).AddComponent<Image>();
                floatingScore.label = Label("FloatingScoreLabel", scoreObject.transform, string.Empty);
                // Five background sprites per slot, one for each digit count.
                floatingScore.digitsBackgrounds = new Sprite[] {
                    new Sprite("floatingScore1"), new Sprite("floatingScore2"), new Sprite("floatingScore3"),
                    new Sprite("floatingScore4"), new Sprite("floatingScore5") };
                container.floatingScores[i] = floatingScore;
            }
            // The manager is added after the container and its four slots exist.
            Obj("FloatingScoreManager").AddComponent<FloatingScoreManager>();
        }

        static void Shop(Transform canvas)
        {
            GameObject shopObject = Ui("ShopScreen", canvas, 360, 640);
            UIShopScreen shop = shopObject.AddComponent<UIShopScreen>();
            shop.root = Ui("ShopRoot", shopObject.transform, 360, 640);
            Transform root = shop.root.transform;
            shop.adsFreePriceLabel = Label("AdsFreePriceLabel", root, string.Empty);
            shop.multiplierBoostPriceLabel = Label("MultiplierBoostPriceLabel", root, string.Empty);
            // The three store buttons call handlers on the shop screen itself, while the close
            // button gets its own UIButton.
            Button("BuyAdsFreeButton", root, shop, "OnBuyAdsFreeButtonPressed");
            Button("BuyMultiplierBoostButton", root, shop, "OnBuyMultiplierBoostButtonPressed");
            Button("RestorePurchasesButton", root, shop, "OnRestorePurchasesButtonPressed");
            Button("CloseShopButton", root, "OnCloseShopButtonPressed");

            // The boost button is bound directly, with no image sprite name, push states or
            // UIButtonAnimation, so Press calls its handler without a push animation.
            GameObject boostObject = Ui("BoostButton", root, 360, 400);
            UIBoostButton boost = boostObject.AddComponent<UIBoostButton>();
            boost.image = boostObject.AddComponent<Image>();
            boost.offBright = new Sprite("boostOff_bright");
            boost.onBright = new Sprite("boostOn_bright");
            boost.offDark = new Sprite("boostOff_dark");
            boost.onDark = new Sprite("boostOn_dark");
            Bind(boostObject, boost, "OnBoostButtonPressed");

            shop.root.SetActive(false);
            screens.Add(new KeyValuePair<string, GameObject>("Shop", shop.root));
        }

        // ------------------------------------------------------------------
        // Prefabs
        // ------------------------------------------------------------------

        static Prefabs GetPrefabs()
        {
            // Built once through Engine.MakePrefab, then reused by every later Game scene until
            // Register resets the cache.
            if (s_prefabs == null)
                s_prefabs = Engine.MakePrefab(BuildPrefabs);
            return s_prefabs;
        }

        static Prefabs BuildPrefabs()
        {
            GameObject holder = Obj("PrefabHolder");
            Prefabs prefabs = holder.AddComponent<Prefabs>();

            // The board tile's Occupy state lasts 0.3 s; an empty tile showing occupiedSprite is
            // what Show prints as highlighted.
            GameObject boardTile = Obj("BoardTile");
            boardTile.tag = game.Constants.boardTileTag;
            boardTile.AddComponent<SpriteRenderer>().sortingLayerName = "Board";
            boardTile.AddComponent<Animator>().SetState("Occupy", 0.3f);
            BoardTile tile = boardTile.AddComponent<BoardTile>();
            tile.occupiedSprite = new Sprite("boardTile_occupied");
            tile.glowRenderer = SpriteObject("Glow", boardTile.transform, "boardTile_glow");
            prefabs.boardTile = boardTile;

            GameObject block = Obj("Block");
            block.tag = game.Constants.blockTag;
            block.AddComponent<PoolObject>();
            // The block's tile spacing is the same constant the board's cell size is derived from.
            block.AddComponent<Block>().tileSize = BlockTileSize;
            prefabs.block = block;

            GameObject blockTile = Obj("BlockTile");
            SpriteRenderer blockTileRenderer = blockTile.AddComponent<SpriteRenderer>();
            blockTileRenderer.sprite = new Sprite("blockTile");
            blockTileRenderer.sortingLayerName = "Block";
            SpriteObject("Outline", blockTile.transform, "blockTile_outline").sortingLayerName = "Block";
            prefabs.blockTile = blockTile;

            GameObject tail = Obj("BlockTileTail");
            tail.AddComponent<SpriteRenderer>().sprite = new Sprite("blockTileTail");
            Animator tailAnimator = tail.AddComponent<Animator>();
            tailAnimator.SetState("IdleLeft", 1.0f);
            tailAnimator.SetState("IdleRight", 1.0f);
            tail.AddComponent<BlockTileTail>();
            prefabs.blockTileTail = tail;

            GameObject wave = Obj("Wave");
            wave.AddComponent<PoolObject>();
            wave.AddComponent<Wave>();
            // One wave tile per cell along the longer board side, 8 tiles here.
            for (int i = 0; i < Math.Max(BoardColumns, BoardRows); i++)
            {
                GameObject waveTileObject = Obj("WaveTile" + (i + 1), wave.transform);
                waveTileObject.AddComponent<SpriteRenderer>().sprite = new Sprite("waveTile");
                Animator animator = waveTileObject.AddComponent<Animator>();
                animator.SetState("Idle", 0.0f);
                // Wave raises OnNextAnimation after 0.04 s and OnEndAnimation at its 0.4 s end.
                animator.SetState("Wave", 0.4f, Event(0.04f, "OnNextAnimation"), Event(0.4f, "OnEndAnimation"));
                WaveTile waveTile = waveTileObject.AddComponent<WaveTile>();
                waveTile.glowRenderer = SpriteObject("Glow", waveTileObject.transform, "waveTile_glow");
            }
            prefabs.wave = wave;

            GameObject flash = Obj("WaveFlash");
            flash.AddComponent<SpriteRenderer>().sprite = new Sprite("waveFlash");
            // The flash raises OnEndFlashAnimation at its 0.5 s end.
            flash.AddComponent<Animator>().SetState("Appear", 0.5f, Event(0.5f, "OnEndFlashAnimation"));
            flash.AddComponent<PoolObject>();
            flash.AddComponent<WaveFlash>();
            prefabs.waveFlash = flash;

            return prefabs;
        }

        // ------------------------------------------------------------------
        // Helpers
        // ------------------------------------------------------------------

        public static string DataPath(string fileName)
        {
            // Resolves next to the program's base directory, so DataPath("blocks.json") is that
            // directory's Data/blocks.json whatever the current directory is.
            return Path.Combine(AppContext.BaseDirectory, "Data", fileName);
        }

        /// <summary>
        /// The parent is set before the position, so x and y are local to the parent (world units).
        /// </summary>
        static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
                go.transform.parent = parent;
            go.transform.localPosition = new Vector3(x, y, 0f);
            return go;
        }

        /// A UI element; its position is a point on the screen, in pixels.
        static GameObject Ui(string name, Transform parent, float x, float y)
        {
            // Sets the world position after parenting, so x and y stay absolute screen points in
            // pixels whatever the parent.
            GameObject go = new GameObject(name, typeof(RectTransform));
            if (parent != null)
                go.transform.parent = parent;
            go.transform.position = new Vector3(x, y, 0f);
            return go;
        }

        static GameObject Camera(string name)
        {
            GameObject go = Obj(name);
            // The MainCamera tag lets Camera.main find it; orthographic size 5 shows 10 world
            // units of height, looking from z = -10.
            go.tag = "MainCamera";
            go.transform.position = new Vector3(0f, 0f, -10f);
            UnityEngine.Camera camera = go.AddComponent<UnityEngine.Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 5f;
            return go;
        }

        static Text Label(string name, Transform parent, string text)
        {
            // A label sits at its parent's screen point.
            Text label = Ui(name, parent, parent.position.x, parent.position.y).AddComponent<Text>();
            label.text = text;
            return label;
        }

        static SpriteRenderer SpriteObject(string name, Transform parent, string sprite)
        {
            SpriteRenderer renderer = Obj(name, parent).AddComponent<SpriteRenderer>();
            renderer.sprite = new Sprite(sprite);
            return renderer;
        }

        /// A button that calls a UIButton method of its own.
        static GameObject Button(string name, Transform parent, string method)
        {
            // The button sits at its parent's screen point.
            GameObject go = Ui(name, parent, parent.position.x, parent.position.y);
            UIButton target = go.AddComponent<UIButton>();
            return Button(go, target, method);
        }

        static GameObject Button(string name, Transform parent, MonoBehaviour target, string method)
        {
            return Button(Ui(name, parent, parent.position.x, parent.position.y), target, method);
        }

        /// <summary>
        /// Every button gets an image sprite named after the object, Push and PushLeft states of
        /// 0.2 s that raise OnEndPushAnimation at their end, a UIButtonAnimation, and a binding.
        /// </summary>
        static GameObject Button(GameObject go, MonoBehaviour target, string method)
        {
            go.AddComponent<Image>().sprite = new Sprite(go.name);
            Animator animator = go.AddComponent<Animator>();
            animator.SetState("Push", 0.2f, Event(0.2f, "OnEndPushAnimation"));
            animator.SetState("PushLeft", 0.2f, Event(0.2f, "OnEndPushAnimation"));
            go.AddComponent<UIButtonAnimation>();
            Bind(go, target, method);
            return go;
        }

        /// <summary>
        /// Appends without checking for duplicates, so two buttons can share a name; Press takes
        /// whichever pressable one comes first.
        /// </summary>
        static void Bind(GameObject go, MonoBehaviour target, string method)
        {
            ButtonBinding binding = new ButtonBinding();
            binding.button = go;
            binding.target = target;
            binding.method = method;
            buttons.Add(binding);
        }

        static AnimationEvent Event(float time, string functionName)
        {
            AnimationEvent e = new AnimationEvent();
            e.time = time;
            e.functionName = functionName;
            return e;
        }

        /// <summary>
        /// One clip per bank, named by clip, at the given volume.
        /// </summary>
        static game.SoundBank Bank(string clip, float volume)
        {
            game.SoundBank bank = new game.SoundBank();
            bank.clips = new AudioClip[] { new AudioClip(clip) };
            bank.m_volume = volume;
            return bank;
        }

        static Color Hex(string hex)
        {
            // Reads three pairs of hex digits with no leading '#', so "FF0080" gives (1, 0,
            // 128/255 ≈ 0.502); fewer than six characters throw.
            return new Color(Convert.ToInt32(hex.Substring(0, 2), 16) / 255f,
                             Convert.ToInt32(hex.Substring(2, 2), 16) / 255f,
                             Convert.ToInt32(hex.Substring(4, 2), 16) / 255f);
        }

        static Color[] Hexes(params string[] hexes)
        {
            // Converts each string with Hex and keeps the order, so palette entries line up by
            // index.
            return Array.ConvertAll(hexes, Hex);
        }
    }
}
