/*
 * Builds the loading, main menu and level scenes from code. Register maps each scene constant to a
 * builder that Engine runs when that scene loads. Each builder creates GameObjects in an order
 * that fixes the order their components start in, then fills their inspector fields directly.
 * Small helpers place plain, sprite and UI nodes, using one coordinate mapping between world units
 * and 1080x1920 screen pixels. The loading scene's Global tree persists into later scenes, and
 * BuildMain reads GlobalPerformance through its singleton, which is created in BuildLoading.
 * Prefabs are built inactive so they neither run nor draw until cloned.
 */
using GameCode.Common;
using GameCode.FingerInput;
using GameScript;
using GameScript.Global;
using GameScript.Global.Logic;
using GameScript.Global.Performance;
using GameScript.Global.Performance.UI;
using GameScript.Loading.File;
using GameScript.Loading.Logic;
using GameScript.Main.Anim;
using GameScript.Main.GameEventControl;
using GameScript.Main.Guide;
using GameScript.Main.Guide.Lvs;
using GameScript.Main.Map;
using GameScript.Main.Performance;
using GameScript.Main.Player;
using GameScript.Main.UI;
using GameScript.MainMenu;
using GameScript.MainMenu.UI;
using TG;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The three scenes, built in code in place of Unity's scene files: GameObjects, the game's own
/// components and their inspector fields. Art and sound are blank placeholders (named sprites,
/// named clips with a length); prefabs are inactive objects that the pools clone.
///
/// Space: the main camera shows world x -0.5..10.3, y -0.5..18.7 on the 1080x1920 screen, so
/// screen pixel (px, py) is world (px / 100 - 0.5, py / 100 - 0.5). The board's pieces are drawn
/// under a root at (-0.5, -0.5), so cell (x, y) is at screen pixel (100x, 100y), where
/// PlayerControl also reads the touch. Each scene's UI lies on a "Canvas" root at (-0.5, -0.5)
/// scaled 0.01: a UI element's local position there is its screen pixel.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Has to run before the first SceneManager.LoadScene; each builder runs on every load of its
    /// scene.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene(GameConst.SCENE_LOADING, BuildLoading);
        Engine.AddScene(GameConst.SCENE_MAIN_MENU, BuildMainMenu);
        Engine.AddScene(GameConst.SCENE_MAIN, BuildMain);
    }

    #region 0 Loading

    /// <summary>
    /// LoadingLogic comes first: its Start loads the save files before GlobalLogic's Start reads
    /// them. Everything else sits under the Global root, which GameDontDestroyOnLoad keeps.
    /// </summary>
    private static void BuildLoading()
    {
        new GameObject("LoadingLogic").AddComponent<LoadingLogic>();

        GameObject global = new GameObject("Global");
        // Target is the Global root's own object, so every node added under g below persists along
        // with it.
        global.AddComponent<GameDontDestroyOnLoad>().Target = global;
        Transform g = global.transform;

        // Each global service gets its own named child, so "show" lists it under Global.
        Node("GlobalLogic", g).AddComponent<GlobalLogic>();
        Node("TGInterface", g).AddComponent<TGInterface>();
        Node("GameFPS", g).AddComponent<GameFPS>();
        Node("QuitTimeFile", g).AddComponent<QuitTimeFile>();
        Node("AudioSettingFile", g).AddComponent<AudioSettingFile>();
        Node("CountDownTimeFile", g).AddComponent<CountDownTimeFile>();
        Node("LoadingFileLevel", g).AddComponent<LoadingFileLevel>();
        Node("PlayerEnergyFile", g).AddComponent<PlayerEnergyFile>();
        Node("GlobalESCController", g).AddComponent<GlobalESCController>();

        // AudioConst order; BG goes to its own looping channel.
        string[] clips = { "hinder", "get_coins", "game_over", "open_lock", "alert", "button", "push_other", "move", "get_energy",
            "block_click", "get_key", "bg", "win", "open_lock_fail", "add_energy", "change", "ready_start", "selection_open_lock" };
        // The array index is the AudioConst value, so the clips list and the constants have to
        // stay aligned in count and order.
        GlobalAudioController audio = Node("GlobalAudioController", g).AddComponent<GlobalAudioController>();
        audio.Audios = new GlobalAudioController.AudioConfig[clips.Length];
        for (int i = 0; i < clips.Length; i++)
        {
            // Only the index equal to AudioConst.BG gets the "bgm" channel and a 120-second clip.
            // Every other clip is a one-second "effect", so it ends about 60 frames after it
            // starts.
            audio.Audios[i].Channel = i == AudioConst.BG ? "bgm" : "effect";
            audio.Audios[i].AudioClipName = clips[i];
            audio.Audios[i].AudioClip = new AudioClip(clips[i], i == AudioConst.BG ? 120f : 1f);
        }

        // Renamed so that "show" tells the persistent canvas apart from each scene's own "Canvas".
        RectTransform canvas = Canvas(g);
        canvas.name = "GlobalCanvas";

        // 体力条：菜单里打开
        GlobalUIEnergy energy = Rect("EnergyUI", canvas, 540, 1820, 400, 80).gameObject.AddComponent<GlobalUIEnergy>();
        // Only the inner Root is hidden; the EnergyUI object keeps its component active, and the
        // bar centre sits at pixel (540, 1820) near the top of the screen.
        energy.Root = Hide(Rect("Root", energy.transform, 0, 0, 400, 80));
        energy.EnergyImg = Img("EnergyIcon", energy.Root, -150, 0, 80, 80, "energy");
        energy.EnergyNum = Label("EnergyNum", energy.Root, 50, 0, "");
        energy.EnergyNumScale = energy.EnergyNum.gameObject.AddComponent<OBJScale>();

        // 弹窗：下标与 GlobalAlertController 的常量一致
        RectTransform alertRoot = Hide(Rect("Alert", canvas, 540, 960, 1080, 1920));
        // Both text images share one position; the fail text starts hidden so the initial text
        // shows first.
        Image videoAlert = Img("VideoAlert", alertRoot, 0, 0, 800, 600, "alert_video");
        Image videoInit = Img("InitText", videoAlert.transform, 0, 100, 600, 100, "text_video");
        Image videoFail = Img("FailText", videoAlert.transform, 0, 100, 600, 100, "text_video_fail");
        Hide(videoFail);
        GlobalAlertController alert = Node("GlobalAlertController", g).AddComponent<GlobalAlertController>();
        alert.Root = alertRoot;
        alert.SelfAnim = alertRoot.gameObject.AddComponent<Animator>();
        alert.AlertTransforms = new Transform[]
        {
            Img("EnoughEnergyAlert", alertRoot, 0, 0, 800, 600, "alert_energy_full").transform,
            videoAlert.transform,
            Img("ToLevelAlert", alertRoot, 0, 0, 800, 600, "alert_to_level").transform,
            Img("MainEnergyAlert", alertRoot, 0, 0, 800, 600, "alert_energy").transform,
            Img("QuitAlert", alertRoot, 0, 0, 800, 600, "alert_quit").transform,
            Img("QuitLevelAlert", alertRoot, 0, 0, 800, 600, "alert_quit_level").transform
        };
        // Every alert starts hidden on top of the hidden root, so activating the root alone shows
        // no alert.
        foreach (Transform t in alert.AlertTransforms)
        {
            Hide(t);
        }

        // 体力不足界面
        RectTransform noEnergy = Hide(Rect("NoEnergyPanel", canvas, 540, 960, 800, 600));
        Img("Panel", noEnergy, 0, 0, 800, 600, "alert_no_energy");
        Image noEnergyInit = Img("InitText", noEnergy, 0, 100, 600, 100, "text_no_energy");
        Image noEnergyFail = Img("FailText", noEnergy, 0, 100, 600, 100, "text_video_fail");
        Hide(noEnergyFail);

        // 领取体力动画
        RectTransform getEnergy = Hide(Rect("GetEnergy", canvas, 540, 960, 1080, 1920));
        GlobalPerformanceGetEnergyEffectController getEnergyController = getEnergy.gameObject.AddComponent<GlobalPerformanceGetEnergyEffectController>();
        // One flying icon per unit of GameData.ConsumeEnergy, spaced 100 px apart from x -200. A
        // count of n spans -200 to -200 + 100(n - 1).
        getEnergyController.GetEnergys = new GlobalPerformanceGetEnergy[GameScript.Main.Data.GameData.ConsumeEnergy];
        for (int i = 0; i < getEnergyController.GetEnergys.Length; i++)
        {
            Image item = Img("Energy" + (i + 1), getEnergy, -200 + 100 * i, 0, 80, 80, "energy");
            getEnergyController.GetEnergys[i] = item.gameObject.AddComponent<GlobalPerformanceGetEnergy>();
        }

        // Stays active and carries only the Animator wired below.
        RectTransform changePage = Rect("ChangePage", canvas, 540, 960, 1080, 1920);

        // Created after every object it references, so each field below points at a built object.
        GlobalPerformance performance = Node("GlobalPerformance", g).AddComponent<GlobalPerformance>();
        performance.GetEnergyController = getEnergyController;
        performance.AudioController = audio;
        performance.Energy = energy;
        performance.EnergyText = energy.EnergyNum;
        performance.PlayVideoAlertInitImg = noEnergyInit;
        performance.PlayVideoAlertFailImg = noEnergyFail;
        performance.AlertPlayVideoAlertImgInit = videoInit;
        performance.AlertPlayVideoAlertImgFail = videoFail;
        performance.EnergyRoot = energy.Root;
        performance.PlayVideoAlert = noEnergy;
        performance.GetEnergy = getEnergy;
        performance.PlayVideoAlertAnim = noEnergy.gameObject.AddComponent<Animator>();
        performance.ChangePageAnim = changePage.gameObject.AddComponent<Animator>();
        performance.GetEnergyAnim = getEnergy.gameObject.AddComponent<Animator>();
    }

    #endregion

    #region 1 MainMenu

    /// <summary>
    /// Six pages of 18 give 108 slots: pages 1 to 5 are full, and the last page holds levels 91 to
    /// 100.
    /// </summary>
    private const int LEVEL_COUNT = 100;
    private const int PAGE_COUNT = 6;
    private const int LEVELS_A_PAGE = 18;

    private static void BuildMainMenu()
    {
        // Each scene has its own input: the handlers of its users go with it.
        new GameObject("GameFingerInput").AddComponent<GameFingerInput>();
        new GameObject("MainMenuPlayerController").AddComponent<MainMenuPlayerController>();
        MainMenuSelectionButtonEvent buttons = new GameObject("MainMenuSelectionButtonEvent").AddComponent<MainMenuSelectionButtonEvent>();
        // After the button events: its Awake subscribes to them and may reopen the level panel at once.
        MainMenuUI ui = new GameObject("MainMenuUI").AddComponent<MainMenuUI>();

        // A null parent puts this canvas at the scene root, so it is unloaded with the scene,
        // unlike GlobalCanvas.
        RectTransform canvas = Canvas(null);

        // 主菜单：开始、音乐、音效、退出
        RectTransform menu = Rect("Menu", canvas, 540, 960, 1080, 1920);
        buttons.EnterGame = menu.gameObject.AddComponent<Animator>();
        Img("Title", menu, 0, 500, 800, 300, "title");
        Img("StartButton", menu, 0, -200, 400, 160, "button_start");
        // The bgm, sound and quit buttons sit in a row at y -700, at x -300, -100 and 300 from the
        // menu centre.
        Image bgm = Img("BgmButton", menu, -300, -700, 120, 120, "button_bgm");
        buttons.BgmAnim = bgm.gameObject.AddComponent<Animator>();
        // The "On" overlay covers its button exactly, at the same size and position.
        buttons.BgmMuteImg = Img("On", bgm.transform, 0, 0, 120, 120, "bgm_on");
        Image sound = Img("SoundButton", menu, -100, -700, 120, 120, "button_sound");
        buttons.MuteAnim = sound.gameObject.AddComponent<Animator>();
        buttons.OtherAudioMuteImg = Img("On", sound.transform, 0, 0, 120, 120, "sound_on");
        Img("QuitButton", menu, 300, -700, 120, 120, "button_quit");

        // 体力提示弹窗
        MainMenuUIEnergyAlert energyAlert = Rect("EnergyAlert", canvas, 540, 960, 1080, 1920).gameObject.AddComponent<MainMenuUIEnergyAlert>();
        Image energyAlertRoot = Img("Root", energyAlert.transform, 0, 0, 800, 600, "alert_energy");
        energyAlert.Root = Hide(energyAlertRoot.transform);
        energyAlert.SelfAnim = energyAlertRoot.gameObject.AddComponent<Animator>();

        // 关卡选择：6 页，每页 18 关
        MainMenuUISelectLevel select = Rect("SelectLevel", canvas, 540, 960, 1080, 1920).gameObject.AddComponent<MainMenuUISelectLevel>();
        ui.SelectLevel = select;
        select.Root = Hide(Rect("Root", select.transform, 0, 0, 1080, 1920));
        // menu_bg_0 to menu_bg_5, one per page; Bg starts on page 1's sprite.
        select.BgSprites = Sprites("menu_bg_", PAGE_COUNT);
        select.Bg = Img("Bg", select.Root, 0, 0, 1080, 1920, "menu_bg_0");
        select.Pages = new GameObject[PAGE_COUNT];
        select.PageAnims = new Animator[PAGE_COUNT];
        select.ChoosePoints = new Image[PAGE_COUNT];
        // All pages exist before the points loop, which hides pages by index.
        for (int p = 0; p < PAGE_COUNT; p++)
        {
            RectTransform page = Rect("Page" + (p + 1), select.Root, 0, 0, 1080, 1920);
            select.Pages[p] = page.gameObject;
            select.PageAnims[p] = page.gameObject.AddComponent<Animator>();
        }
        for (int p = 0; p < PAGE_COUNT; p++)
        {
            // Points sit 100 px apart from x -250, so point 6 lands at 250 and the row is centred.
            // Only page 1 and its point start visible.
            select.ChoosePoints[p] = Img("Point" + (p + 1), select.Root, -250 + 100 * p, -800, 40, 40, "point");
            if (p > 0)
            {
                Hide(select.Pages[p].transform);
                Hide(select.ChoosePoints[p]);
            }
        }
        Img("BackButton", select.Root, -400, 850, 120, 120, "button_back");

        buttons.Items = new MainMenuUISelectionItem[LEVEL_COUNT];
        buttons.ItemsScale = new OBJScale[LEVEL_COUNT];
        for (int i = 0; i < LEVEL_COUNT; i++)
        {
            // k is the slot on the page: 3 columns at x -300, 0 and 300, and 6 rows from y 600
            // down in 220 px steps to -500. For example, level 20 is i 19, which gives page 2, k
            // 1, and position (0, 600).
            int k = i % LEVELS_A_PAGE;
            Image itemImg = Img("Level" + (i + 1), select.Pages[i / LEVELS_A_PAGE].transform, -300 + 300 * (k % 3), 600 - 220 * (k / 3), 180, 180, "level_item");
            MainMenuUISelectionItem item = itemImg.gameObject.AddComponent<MainMenuUISelectionItem>();
            // LevelIndex is zero-based, while the object name and page count start at 1.
            item.LevelIndex = i;
            item.LevelLabel = Label("Label", itemImg.transform, 0, 0, "");
            // The lock covers the whole item and carries its opening Animator.
            Image closeHint = Img("Lock", itemImg.transform, 0, 0, 180, 180, "level_lock");
            item.CloseHint = closeHint.transform;
            item.OpenLock = closeHint.gameObject.AddComponent<Animator>();
            buttons.Items[i] = item;
            buttons.ItemsScale[i] = itemImg.gameObject.AddComponent<OBJScale>();
        }
    }

    #endregion

    #region 2 Main

    private static void BuildMain()
    {
        GameObject cam = new GameObject("Main Camera");
        // The MainCamera tag lets a lookup of the main camera find this one.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(4.9f, 9.1f, -10f);
        Camera camera = cam.AddComponent<Camera>();
        camera.orthographic = true;
        // Half-height 9.6 around y 9.1 spans -0.5 to 18.7. The 1080:1920 aspect gives a width of
        // 10.8 around x 4.9, so -0.5 to 10.3, which is 100 px per world unit.
        camera.orthographicSize = 9.6f;

        // Awake order: MainPerformance subscribes to GridManager and PlayerControl, GameUI and
        // GuideLvsManager to GameEventControl, PlayerControl and the guides to this scene's GameFingerInput.
        new GameObject("GameFingerInput").AddComponent<GameFingerInput>();
        new GameObject("GridManager").AddComponent<GridManager>();
        new GameObject("PlayerControl").AddComponent<PlayerControl>();
        new GameObject("GameEventControl").AddComponent<GameEventControl>();

        // Built before the UI so that main.GetKeyEffect exists when its target is wired below.
        MainPerformance main = BuildMainPerformance();

        RectTransform canvas = Canvas(null);
        // GameUI sits on its own object; its part fields are filled as each part is built.
        GameUI ui = new GameObject("GameUI").AddComponent<GameUI>();

        // 关卡号与步数
        GameUILevelAndMove levelAndMove = Rect("LevelAndMove", canvas, 540, 1800, 1080, 160).gameObject.AddComponent<GameUILevelAndMove>();
        levelAndMove.Root = Hide(Rect("Root", levelAndMove.transform, 0, 0, 1080, 160));
        levelAndMove.LevelLabel = Label("LevelLabel", levelAndMove.Root, -300, 0, "");
        levelAndMove.MoveLabel = Label("MoveLabel", levelAndMove.Root, 300, 0, "");
        RectTransform moveAnim = Rect("MoveAnim", levelAndMove.Root, 300, 0, 160, 160);
        levelAndMove.MoveAnim = moveAnim.gameObject.AddComponent<Animator>();
        levelAndMove.MoveAnimLabel = Label("MoveAnimLabel", moveAnim, 0, 0, "");
        ui.LevelAndMove = levelAndMove;

        // 钥匙数量
        GameUIKeyNumber keyNumber = Rect("KeyNumber", canvas, 900, 1650, 200, 100).gameObject.AddComponent<GameUIKeyNumber>();
        // Both key rows share one spot and start hidden; their labels start at "00".
        keyNumber.GoldenKeyRoot = Hide(Rect("GoldenKeyRoot", keyNumber.transform, 0, 0, 200, 46));
        Image goldenKeyIcon = Img("Icon", keyNumber.GoldenKeyRoot, -50, 0, 46, 46, "golden_key");
        keyNumber.GoldenKeyNumberLabel = Label("Label", keyNumber.GoldenKeyRoot, 50, 0, "00");
        keyNumber.BlueKeyRoot = Hide(Rect("BlueKeyRoot", keyNumber.transform, 0, 0, 200, 46));
        Img("Icon", keyNumber.BlueKeyRoot, -50, 0, 46, 46, "blue_key");
        keyNumber.BlueKeyNumberLabel = Label("Label", keyNumber.BlueKeyRoot, 50, 0, "00");
        ui.KeyNumber = keyNumber;
        // 飞行的钥匙飞向钥匙数量的图标
        main.GetKeyEffect.GetComponent<OBJMove>().Target = goldenKeyIcon.transform;

        // Ready Go
        GameUIReadyStart readyStart = Rect("ReadyStart", canvas, 540, 960, 1080, 400).gameObject.AddComponent<GameUIReadyStart>();
        Image readyGo = Img("ReadyGo", readyStart.transform, 0, 0, 800, 300, "ready_go");
        readyStart.AnimatorRoot = readyGo.gameObject.AddComponent<Animator>();
        Hide(readyGo);
        ui.ReadyStart = readyStart;

        // 胜利、失败
        GameUIWinOrLose winOrLose = Rect("WinOrLose", canvas, 540, 960, 1080, 1920).gameObject.AddComponent<GameUIWinOrLose>();
        Image bg = Img("Bg", winOrLose.transform, 0, 0, 1080, 1920, "win_lose_bg");
        winOrLose.Bg = Hide(bg.transform);
        winOrLose.BgAnim = bg.gameObject.AddComponent<Animator>();
        Image win = Img("Win", winOrLose.transform, 0, 0, 800, 800, "win");
        winOrLose.Win = Hide(win.transform);
        winOrLose.WinAnim = win.gameObject.AddComponent<Animator>();
        winOrLose.CurrentLevelText = Label("CurrentLevel", win.transform, 0, 250, "");
        Image winEnergy = Img("Energy", win.transform, 0, 0, 80, 80, "energy");
        winOrLose.Energy = Hide(winEnergy.transform);
        winOrLose.EnergyObjMove = winEnergy.gameObject.AddComponent<OBJMove>();
        // 奖励的体力飞向全局体力条的图标
        winOrLose.EnergyObjMove.Target = GameMonoSingleton<GlobalPerformance>.Instance.Energy.EnergyImg.transform;
        Image btn = Img("NextButton", win.transform, 0, -300, 400, 160, "button_next");
        winOrLose.Btn = Hide(btn.transform);
        winOrLose.BtnAnim = btn.gameObject.AddComponent<Animator>();
        Image lose = Img("Lose", winOrLose.transform, 0, 0, 800, 800, "lose");
        winOrLose.Lose = Hide(lose.transform);
        winOrLose.LoseAnim = lose.gameObject.AddComponent<Animator>();
        // These buttons carry only an Image; no component is attached here.
        Img("RetryButton", lose.transform, -200, -300, 300, 160, "button_retry");
        Img("MenuButton", lose.transform, 200, -300, 300, 160, "button_menu");
        ui.WinOrLose = winOrLose;

        // 第一关提示：触摸后隐藏
        GameUIHints hints = Rect("Hints", canvas, 540, 960, 1080, 1920).gameObject.AddComponent<GameUIHints>();
        // The hint is hidden at start, 600 px above the screen centre.
        hints.Lv1Hints = Hide(Img("Lv1Hints", hints.transform, 0, 600, 800, 200, "hints_lv1").transform);

        // 体力提示弹窗
        GameUIEnergyAlert energyAlert = Rect("EnergyAlert", canvas, 540, 960, 1080, 1920).gameObject.AddComponent<GameUIEnergyAlert>();
        Image energyAlertRoot = Img("Root", energyAlert.transform, 0, 0, 800, 600, "alert_energy");
        energyAlert.UIEnergyAlert = Hide(energyAlertRoot.transform);
        energyAlert.UIEnergyAlertAnim = energyAlertRoot.gameObject.AddComponent<Animator>();

        // 序列帧特效：2 秒后播放，之后循环
        MainEffectAnimController effect = SpriteNode("MainEffect", null, 4.9f, 16f, null).gameObject.AddComponent<MainEffectAnimController>();
        effect.SelfSprite = effect.GetComponent<SpriteRenderer>();
        // main_effect_0 to main_effect_3 are stepped every 0.1 s by UpdateTime.
        effect.AnimSprites = Sprites("main_effect_", 4);
        effect.UpdateTime = 0.1f;

        // Built last, once the scene canvas exists, since the guide steps and overlay go under it.
        BuildGuides(canvas);
    }

    private static MainPerformance BuildMainPerformance()
    {
        MainPerformance main = new GameObject("MainPerformance").AddComponent<MainPerformance>();
        Transform m = main.transform;

        main.BgSprites = Sprites("game_bg_", PAGE_COUNT);
        // Placed at the camera centre (4.9, 9.1).
        main.BgSpriteRenderer = SpriteNode("Background", m, 4.9f, 9.1f, "game_bg_0");
        // Digit sprites num_0 to num_9, used by the three digit renderers below.
        main.LevelNumberSprites = Sprites("num_", 10);
        main.LvNum = Hide(Node("LvNum", m, 1.5f, 8f).transform);
        // The hundreds, tens and units digits sit 0.5 apart around the LvNum centre and start
        // without a sprite.
        main.LvHundredsNum = SpriteNode("Hundreds", main.LvNum, -0.5f, 0f, null);
        main.LvDecadeNum = SpriteNode("Decade", main.LvNum, 0f, 0f, null);
        main.LvUnitNum = SpriteNode("Unit", main.LvNum, 0.5f, 0f, null);
        // Both grid backgrounds share one position and start hidden.
        main.GridBg = Hide(SpriteNode("GridBg", m, 1.5f, 3f, "grid_bg").transform);
        main.EmptyGridBg = Hide(SpriteNode("EmptyGridBg", m, 1.5f, 3f, "empty_grid_bg").transform);
        // Board space: cell (x, y) at local (x, y).
        main.GridControl = Node("GridControl", m, -0.5f, -0.5f).transform;
        // Uses the board offset too, so effects are placed in cell coordinates.
        main.EffectRoot = Node("EffectRoot", m, -0.5f, -0.5f).transform;

        // 预制体（未激活），对象池的克隆放在 Prefabs 下
        Transform prefabs = Node("Prefabs", m, -0.5f, -0.5f).transform;
        // Pieces passed true get an Animator driven by MainCubeAnimController; the rest get
        // MainCubePerformance.
        main.BlueBase = Piece("Blue", prefabs, "blue", true);
        main.StarBase = Piece("Star", prefabs, "star", false);
        main.BlockBase = Piece("Block", prefabs, "block", false);
        main.RedBase = Piece("Red", prefabs, "red", true);
        main.BlockClickBase = Piece("BlockClick", prefabs, "block_click", false);
        main.GoldenKeyBase = Piece("GoldenKey", prefabs, "golden_key", false);
        main.GoldenLockBase = Piece("GoldenLock", prefabs, "golden_lock", true);
        main.BlueKeyBase = Piece("BlueKey", prefabs, "blue_key", false);
        main.BlueLockBase = Piece("BlueLock", prefabs, "blue_lock", true);
        main.BlueRedChangeBase = Piece("BlueRedChange", prefabs, "blue_red_change", true);
        main.GreenBase = Piece("Green", prefabs, "green", true);

        // Borders and effects are bare sprite prefabs with no game component.
        main.BorderLeftBase = Prefab("BorderLeft", prefabs, "border_left");
        main.BorderRightBase = Prefab("BorderRight", prefabs, "border_right");
        main.BorderUpBase = Prefab("BorderUp", prefabs, "border_up");
        main.BorderDownBase = Prefab("BorderDown", prefabs, "border_down");

        main.StarEffectBase = Prefab("StarEffect", prefabs, "star_effect");
        main.GetGlodenKeyEffectBase = Prefab("GetGoldenKeyEffect", prefabs, "get_golden_key_effect");
        main.GetSliverKeyEffectBase = Prefab("GetSilverKeyEffect", prefabs, "get_silver_key_effect");
        main.OpenGlodenLockEffectBase = Prefab("OpenGoldenLockEffect", prefabs, "open_golden_lock_effect");
        main.OpenSliverLockEffectBase = Prefab("OpenSilverLockEffect", prefabs, "open_silver_lock_effect");
        main.BlueChangingEffectBase = Prefab("BlueChangingEffect", prefabs, "blue_changing_effect");
        main.RedChangingEffectBase = Prefab("RedChangingEffect", prefabs, "red_changing_effect");
        main.BlockClickEffectBase = Prefab("BlockClickEffect", prefabs, "block_click_effect");

        main.BlueLightEffect = Prefab("BlueLight", prefabs, "blue_light");
        main.RedLightEffect = Prefab("RedLight", prefabs, "red_light");
        main.GreenLightEffect = Prefab("GreenLight", prefabs, "green_light");

        // OBJMove.Target is set by BuildMain: the key icon of the key count.
        main.GetKeyEffect = Prefab("GetKeyEffect", prefabs, "get_key_effect");
        // The performance moves through the OBJMove on its own object; its target is only set
        // later in BuildMain.
        main.GetKeyEffect.AddComponent<MainGetKeyEffectPerformance>().Move = main.GetKeyEffect.AddComponent<OBJMove>();

        // Each arrow and the hint carry a MainHintPerformance, which is what MainPerformance
        // stores.
        main.UpArrow = Prefab("UpArrow", prefabs, "arrow_up").AddComponent<MainHintPerformance>();
        main.DownArrow = Prefab("DownArrow", prefabs, "arrow_down").AddComponent<MainHintPerformance>();
        main.LeftArrow = Prefab("LeftArrow", prefabs, "arrow_left").AddComponent<MainHintPerformance>();
        main.RightArrow = Prefab("RightArrow", prefabs, "arrow_right").AddComponent<MainHintPerformance>();
        main.Hint = Prefab("Hint", prefabs, "hint").AddComponent<MainHintPerformance>();
        return main;
    }

    /// <summary>
    /// Each guide's container "LvN" under Lvs holds one step per ShowGuide call of that guide,
    /// over the cell the step concerns (cell (x, y) is canvas pixel (100x, 100y)); the overlay
    /// cuts its hole from the shown step's rect.
    /// </summary>
    private static void BuildGuides(RectTransform canvas)
    {
        // Zero-sized and placed at the canvas origin, so a step's local position equals its canvas
        // pixel.
        RectTransform lvs = Rect("Lvs", canvas, 0, 0, 0, 0);

        RectTransform overlay = Rect("GuideController", canvas, 540, 960, 1080, 1920);
        GuideController guide = overlay.gameObject.AddComponent<GuideController>();
        // Black at 60% alpha darkens everything outside the hole.
        guide.color = new Color(0f, 0f, 0f, 0.6f);
        guide.Finger = Hide(Rect("Finger", overlay, 0, 0, 100, 100));
        guide.FingerAnim = guide.Finger.gameObject.AddComponent<Animator>();
        guide.Click = Hide(Rect("Click", overlay, 0, 0, 100, 100));
        guide.ClickAnim = guide.Click.gameObject.AddComponent<Animator>();
        // The overlay starts hidden, after its own Finger and Click children were already hidden.
        Hide(overlay);

        GuideLvsManager guides = new GameObject("GuideLvsManager").AddComponent<GuideLvsManager>();
        Transform t = guides.transform;
        // level, NextGuide cases, then the cell (x, y) of each ShowGuide call in order
        guides.Lv1 = Guide<GuideLv1>(t, lvs, guide, 1, 3, 2, 2, 2, 2, 2, 2, 2, 3);
        guides.Lv2 = Guide<GuideLv2>(t, lvs, guide, 2, 1, 3, 2, 2, 2);
        guides.Lv4 = Guide<GuideLv4>(t, lvs, guide, 4, 1, 4, 4, 3, 4);
        guides.Lv6 = Guide<GuideLv6>(t, lvs, guide, 6, 1, 2, 6, 2, 2);
        guides.Lv7 = Guide<GuideLv7>(t, lvs, guide, 7, 1, 1, 4, 2, 4);
        guides.Lv16 = Guide<GuideLv16>(t, lvs, guide, 16, 3, 2, 0, 2, 1, 2, 5, 2, 1);
        guides.Lv31 = Guide<GuideLv31>(t, lvs, guide, 31, 1, 1, 1, 0, 3);
        guides.Lv51 = Guide<GuideLv51>(t, lvs, guide, 51, 1, 2, 4, 0, 7);
        guides.Lv71 = Guide<GuideLv71>(t, lvs, guide, 71, 1, 0, 4, 0, 5);
        guides.Lv81 = Guide<GuideLv81>(t, lvs, guide, 81, 2, 2, 2, 2, 1, 2, 5);
        guides.Lv82 = Guide<GuideLv82>(t, lvs, guide, 82, 1, 2, 4, 2, 6);
    }

    private static T Guide<T>(Transform parent, RectTransform lvs, GuideController guide, int level, int guideNumber, params int[] cells) where T : GuideManager
    {
        // Each guide gets a named GuideLvN node under GuideLvsManager, holding its component.
        T lv = Node("GuideLv" + level, parent).AddComponent<T>();
        lv.Lvs = lvs;
        lv.GuideController = guide;
        lv.Name = "Lv" + level;
        lv.GuideNumber = guideNumber;
        // The step container is named like lv.Name, which is how each guide finds its steps under
        // Lvs.
        RectTransform steps = Rect(lv.Name, lvs, 0, 0, 0, 0);
        // Cells are read in (x, y) pairs; pair i/2 becomes step i/2 + 1 at pixel (100x, 100y), 100
        // px square, and starts hidden.
        for (int i = 0; i < cells.Length; i += 2)
        {
            Hide(Rect("Step" + (i / 2 + 1), steps, 100 * cells[i], 100 * cells[i + 1], 100, 100));
        }
        return lv;
    }

    /// <summary>A piece prefab; the views that MainPerformance animates are MainCubeAnimControllers.</summary>
    private static GameObject Piece(string name, Transform parent, string sprite, bool animated)
    {
        GameObject go = Prefab(name, parent, sprite);
        if (animated)
        {
            // The Animator and the controller share the prefab object, and SelfAnim points at that
            // Animator.
            go.AddComponent<MainCubeAnimController>().SelfAnim = go.AddComponent<Animator>();
        }
        else
        {
            go.AddComponent<MainCubePerformance>();
        }
        return go;
    }

    private static GameObject Prefab(string name, Transform parent, string sprite)
    {
        GameObject go = SpriteNode(name, parent, 0f, 0f, sprite).gameObject;
        // Deactivated after its renderer is added, so the prefab never runs or draws; clones have
        // to be activated by whoever spawns them.
        go.SetActive(false);
        return go;
    }

    #endregion

    #region 搭建

    private static GameObject Node(string name, Transform parent, float x = 0f, float y = 0f)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // worldPositionStays is false, so the localPosition set next is relative to the
            // parent; a null parent leaves the node at the scene root.
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    private static SpriteRenderer SpriteNode(string name, Transform parent, float x, float y, string sprite)
    {
        SpriteRenderer sr = Node(name, parent, x, y).AddComponent<SpriteRenderer>();
        // A null name leaves the renderer empty, for the digits and the effect that are filled at
        // run time.
        sr.sprite = sprite == null ? null : new Sprite(sprite);
        return sr;
    }

    /// <summary>
    /// Names are prefix plus index from 0, so ("num_", 10) gives num_0 to num_9.
    /// </summary>
    private static Sprite[] Sprites(string prefix, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = new Sprite(prefix + i);
        }
        return sprites;
    }

    /// <summary>A UI element at (x, y) in its parent, w x h.</summary>
    private static RectTransform Rect(string name, Transform parent, float x, float y, float w, float h)
    {
        // The RectTransform is requested at construction, so go.transform can be cast below.
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        RectTransform rt = (RectTransform)go.transform;
        rt.localPosition = new Vector3(x, y, 0f);
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    /// <summary>The scene's UI root: local position = screen pixel.</summary>
    private static RectTransform Canvas(Transform parent)
    {
        // At offset (-0.5, -0.5) and scale 0.01, pixel (540, 960) maps to world (4.9, 9.1), the
        // camera centre.
        RectTransform canvas = Rect("Canvas", parent, -0.5f, -0.5f, 1080, 1920);
        canvas.localScale = new Vector3(0.01f, 0.01f, 1f);
        return canvas;
    }

    private static Image Img(string name, Transform parent, float x, float y, float w, float h, string sprite)
    {
        Image img = Rect(name, parent, x, y, w, h).gameObject.AddComponent<Image>();
        // Every Img gets a named sprite, unlike SpriteNode, which can stay empty.
        img.sprite = new Sprite(sprite);
        return img;
    }

    private static Text Label(string name, Transform parent, float x, float y, string text)
    {
        // Labels all use a fixed 200x80 rect.
        Text label = Rect(name, parent, x, y, 200, 80).gameObject.AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Deactivates the whole GameObject and returns its argument, so a call can be nested inside an
    /// assignment. Show and "show name" then skip it and its children.
    /// </summary>
    private static T Hide<T>(T c) where T : Component
    {
        c.gameObject.SetActive(false);
        return c;
    }

    #endregion
}
