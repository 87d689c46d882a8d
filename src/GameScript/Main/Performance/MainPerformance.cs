/*
 * Draws and animates the puzzle board for the level being played, mirroring the logical cells held
 * by GridManager with pooled game objects placed under GridControl. Awake subscribes to the
 * map-build, cell-load and touch events and fills one object pool keyed by strings; views are
 * closed under the key they were opened with. As each cell loads, its view is stored in
 * objectDictionary and handlers for that cell's own events are attached; the handlers that remove
 * a view detach that cell's handlers too. Touching a cell opens arrow hints and one light, and
 * leaving closes them. Short-lived effects are closed by one-shot timers, and per-kind counters
 * stagger effects that start together by 0.1 seconds each.
 */
using GameCode;
using GameCode.Common;
using GameCode.FingerInput;
using GameCode.ObjectPool;
using GameScript.Main.Anim;
using GameScript.Main.Data;
using GameScript.Main.Map;
using GameScript.Main.Player;
using GameScript.Global;
using GameScript.Global.Logic;
using System.Collections.Generic;
using UnityEngine;

namespace GameScript.Main.Performance
{
    /// <summary>
    /// Singleton MonoBehaviour that owns the board visuals; it reacts to callbacks from
    /// GridManager, PlayerControl and the cells, and changes game data only when a flying key
    /// effect finishes, by adding one key to GameData.
    /// </summary>
    public class MainPerformance : GameMonoSingleton<MainPerformance>
    {
        /// <summary>
        /// Single pool for every board view, hint and effect, built in Awake; the key passed to
        /// Open must match one registered there, and Close must be given the same key so the object
        /// returns to its own entry.
        /// </summary>
        private GameObjectPool gop;
        /// <summary>
        /// Templates assigned in the Inspector; Awake reads them when it builds the pool, so they
        /// must be set before the component wakes.
        /// </summary>
        public GameObject BlueBase;
        public GameObject StarBase;
        public GameObject BlockBase;
        public GameObject RedBase;
        public GameObject BlockClickBase;
        public GameObject GoldenKeyBase;
        public GameObject GoldenLockBase;
        public GameObject BlueKeyBase;
        public GameObject BlueLockBase;
        public GameObject BlueRedChangeBase;
        public GameObject GreenBase;

        /// <summary>
        /// Edge pieces drawn by OnBuildMap on a side where a cell has no neighbour link and is not
        /// on the outer edge of the map.
        /// </summary>
        public GameObject BorderLeftBase;
        public GameObject BorderRightBase;
        public GameObject BorderUpBase;
        public GameObject BorderDownBase;


        /// <summary>
        /// Effect templates; each copy is opened at a cell and closed again by a timer.
        /// </summary>
        public GameObject StarEffectBase;
        public GameObject GetGlodenKeyEffectBase;
        public GameObject GetSliverKeyEffectBase;
        public GameObject OpenGlodenLockEffectBase;
        public GameObject OpenSliverLockEffectBase;
        public GameObject BlueChangingEffectBase;
        public GameObject RedChangingEffectBase;
        public GameObject BlockClickEffectBase;

        /// <summary>
        /// Glow shown at the touched cell while its hints are open; OpenLightEffect picks one by
        /// the cell's colour.
        /// </summary>
        public GameObject BlueLightEffect;
        public GameObject RedLightEffect;
        public GameObject GreenLightEffect;

        /// <summary>
        /// Template for the key effect that OnOpenGeyKeyEffect parents to EffectRoot rather than
        /// GridControl.
        /// </summary>
        public GameObject GetKeyEffect;

        /// <summary>
        /// Their game objects seed the arrow and self-hint pool entries; the hints shown at run
        /// time are pooled objects opened under those entries.
        /// </summary>
        public MainHintPerformance UpArrow;
        public MainHintPerformance DownArrow;
        public MainHintPerformance LeftArrow;
        public MainHintPerformance RightArrow;
        public MainHintPerformance Hint;

        /// <summary>
        /// Hints opened for the current touch, kept so CloseHint can return each one under its
        /// GopName; created on the first hint rather than in Awake.
        /// </summary>
        List<MainHintPerformance> arrowHintList;

        /// <summary>
        /// Pool keys for the three lights; currentLightName holds one of these while a light is
        /// shown.
        /// </summary>
        private const string BLUE_LIGHT = "blueLightEffect";
        private const string RED_LIGHT = "redLightEffect";
        private const string GREEN_LIGHT = "greenLightEffect";
        /// <summary>
        /// The one light shown for the current touch, or null; OpenHint opens a light only while
        /// this is null, so a touch shows at most one light.
        /// </summary>
        private GameObject currentLight;
        /// <summary>
        /// Pool key of currentLight, needed to close it; CloseLightEffect resets it to empty.
        /// </summary>
        private string currentLightName = "";

        /// <summary>
        /// OnBuildMap switches these backgrounds on when the map is built.
        /// </summary>
        public Transform GridBg;
        public Transform EmptyGridBg;
        /// <summary>
        /// Parent of cell views, borders, hints, lights and most effects; positions are local to it
        /// at one unit per cell, so cell (x,y) sits at local (x,y,0).
        /// </summary>
        public Transform GridControl;
        public Transform EffectRoot;

        /// <summary>
        /// Level number display; SetLvNum activates it and sets one digit sprite per place.
        /// </summary>
        public Transform LvNum;
        public SpriteRenderer LvHundredsNum;
        public SpriteRenderer LvDecadeNum;
        public SpriteRenderer LvUnitNum;

        /// <summary>
        /// Background whose sprite BuildBg picks from BgSprites by level band.
        /// </summary>
        public SpriteRenderer BgSpriteRenderer;

        /// <summary>
        /// Needs at least six entries, one per band used by BuildBg.
        /// </summary>
        public Sprite[] BgSprites;


        /// <summary>
        /// Links each logical cell to the view drawn for it. Entries are added in OnLoadGrid and
        /// removed when a cell disappears, is collected, dies or is unlocked; the handlers look
        /// cells up with the indexer, which throws KeyNotFoundException for a cell that was never
        /// loaded or is already removed.
        /// </summary>
        Dictionary<GridManager.GridChild, MainCubePerformance> objectDictionary;


        /// <summary>
        /// Number of star effects pending or shown, minus one: -1 means none, so the first star
        /// gets a 0-second delay and each further overlapping star waits 0.1 seconds more.
        /// </summary>
        int starCount = -1;

        /// <summary>
        /// Each of the four counters below starts at -1 and works like starCount: AddEffectCount
        /// raises it when an effect of that kind is scheduled and MinEffectCount lowers it when
        /// that effect is closed.
        /// </summary>
        private const string GET_GLODEN_KEY_EFFECT = "getGlodenKeyEffect";
        int getGlodenKeyEffect = -1;
        private const string GET_SLIVER_KEY_EFFECT = "getSliverKeyEffect";
        int getSliverKeyEffect = -1;

        private const string OPEN_GLODEN_LOCK_EFFECT = "openGlodenLockEffect";
        int openGlodenLockEffect = -1;
        private const string OPEN_SLIVER_LOCK_EFFECT = "openSliverLockEffect";
        int openSliverLockEffect = -1;

        /// <summary>
        /// These three effect keys are not counted by AddEffectCount, so their effects never wait
        /// before opening.
        /// </summary>
        private const string BLUE_CHANGING_EFFECT = "blueChangingEffect";
        private const string RED_CHANGING_EFFECT = "redChangingEffect";
        private const string BLOCK_CLICK_EFFECT = "blockClickEffect";


        /// <summary>
        /// Subscribes first and then builds the pool. The GridManager and PlayerControl instances
        /// must already exist, and any build, load or touch callback needs gop to be set, since
        /// every handler opens pooled objects.
        /// </summary>
        private void Awake()
        {
            GridManager.Instance.OnBuildMapCallBack += OnBuildMap;
            GridManager.Instance.OnLoadGridCallBack += OnLoadGrid;

            // Touch start opens hints and touch leave closes them; the two pair up because
            // OpenHint only adds to arrowHintList and only CloseHint empties it.
            PlayerControl.Instance.OnTouchGridEntryCallBack += OnTouchTheGrid;
            PlayerControl.Instance.OnTouchGridLeaveCallBack += OnTouchLeaveTheGrid;

            // Each Config pairs a string key and a count with a template object. The four counted
            // effect keys and the three light keys use the constants, so the strings used in Open,
            // Close and the counter switches stay in step with this registration.
            gop = new GameObjectPool(
               GameObjectPool.Config("blue", 30, BlueBase),
               GameObjectPool.Config("star", 30, StarBase),
               GameObjectPool.Config("block", 30, BlockBase),
               GameObjectPool.Config("red", 30, RedBase),
               GameObjectPool.Config("blockClick", 30, BlockClickBase),
               GameObjectPool.Config("goldenKey", 20, GoldenKeyBase),
               GameObjectPool.Config("goldenLock", 20, GoldenLockBase),
               GameObjectPool.Config("blueKey", 20, BlueKeyBase),
               GameObjectPool.Config("blueLock", 20, BlueLockBase),
               GameObjectPool.Config("blueRedChange", 20, BlueRedChangeBase),
               GameObjectPool.Config("green", 20, GreenBase),
               GameObjectPool.Config("au", 20, UpArrow.gameObject),
               GameObjectPool.Config("ad", 20, DownArrow.gameObject),
               GameObjectPool.Config("al", 20, LeftArrow.gameObject),
               GameObjectPool.Config("ar", 20, RightArrow.gameObject),
               GameObjectPool.Config("hint", 20, Hint.gameObject),
               GameObjectPool.Config("borderLeft", 20, BorderLeftBase),
               GameObjectPool.Config("borderRight", 20, BorderRightBase),
               GameObjectPool.Config("borderUp", 20, BorderUpBase),
               GameObjectPool.Config("borderDown", 20, BorderDownBase),
                GameObjectPool.Config("starEffect", 20, StarEffectBase),
                GameObjectPool.Config(GET_GLODEN_KEY_EFFECT, 20, GetGlodenKeyEffectBase),
                GameObjectPool.Config(GET_SLIVER_KEY_EFFECT, 20, GetSliverKeyEffectBase),
                GameObjectPool.Config(OPEN_GLODEN_LOCK_EFFECT, 20, OpenGlodenLockEffectBase),
                GameObjectPool.Config(OPEN_SLIVER_LOCK_EFFECT, 20, OpenSliverLockEffectBase),
                GameObjectPool.Config(BLUE_CHANGING_EFFECT, 20, BlueChangingEffectBase),
                GameObjectPool.Config(RED_CHANGING_EFFECT, 20, RedChangingEffectBase),
                GameObjectPool.Config(BLOCK_CLICK_EFFECT, 20, BlockClickEffectBase),
                GameObjectPool.Config(BLUE_LIGHT, 20, BlueLightEffect),
                GameObjectPool.Config(RED_LIGHT, 20, RedLightEffect),
                GameObjectPool.Config(GREEN_LIGHT, 20, GreenLightEffect),
                GameObjectPool.Config("getKeyEffect", 20, GetKeyEffect));
        }
        /// <summary>
        /// 取消注册回调
        /// </summary>
        private void OnDestroy()
        {
            // Each singleton is checked for null before handlers are removed from it, so
            // destroying this object after either singleton is gone does not throw here.
            if (GridManager.Instance != null)
            {
                GridManager.Instance.OnBuildMapCallBack -= OnBuildMap;
                GridManager.Instance.OnLoadGridCallBack -= OnLoadGrid;
            }      
            if (PlayerControl.Instance != null)
            {
               PlayerControl.Instance.OnTouchGridEntryCallBack -= OnTouchTheGrid;
               PlayerControl.Instance.OnTouchGridLeaveCallBack -= OnTouchLeaveTheGrid;
            }
      
        }
        /// <summary>
        /// 打开对应方位的箭头提示
        /// </summary>
        private void OpenHint(int dir, GridManager.GridChild grid)
        {
            // Blue and red cells show an arrow only when the neighbour in that direction exists.
            if (grid is GridManager.BlueGrid || grid is GridManager.RedGrid)
            {
                // For blue and red cells the target is the linked neighbour object itself, so the
                // arrow sits on that neighbour's coordinates; DIRECTION_SELF targets the touched
                // cell, so the self hint always opens for these cells.
                GridManager.GridChild goalGrid = null;
                if (dir == GridManager.DIRECTION_UP)
                {
                    goalGrid = grid.Up;
                }
                else if (dir == GridManager.DIRECTION_DOWN)
                {
                    goalGrid = grid.Down;
                }
                else if (dir == GridManager.DIRECTION_RIGHT)
                {
                    goalGrid = grid.Right;
                }
                else if (dir == GridManager.DIRECTION_LEFT)
                {
                    goalGrid = grid.Left;
                }
                else if (dir == GridManager.DIRECTION_SELF)
                {
                    goalGrid = grid;
                }
                // Any other dir leaves goalGrid null, so nothing is opened for it.
                bool open = false;
                if (goalGrid != null)
                {
                    open = true;
                }
                if (open)
                {
                    // dir must be one of the five constants handled here; OnTouchTheGrid passes
                    // only these, and each one that reaches this point has set goalGrid.
                    GameObject obj = null;
                    if (dir == GridManager.DIRECTION_UP)
                    {
                        obj = gop.Open("au");
                    }
                    else if (dir == GridManager.DIRECTION_DOWN)
                    {
                        obj = gop.Open("ad");
                    }
                    else if (dir == GridManager.DIRECTION_LEFT)
                    {
                        obj = gop.Open("al");
                    }
                    else if (dir == GridManager.DIRECTION_RIGHT)
                    {
                        obj = gop.Open("ar");
                    }
                    else if (dir == GridManager.DIRECTION_SELF)
                    {
                        obj = gop.Open("hint");
                    }
                    // Placed at the target cell, not the touched one: touching (2,3) with an up
                    // neighbour at (2,4) puts that arrow at local (2,4).
                    obj.transform.SetParent(GridControl);
                    obj.transform.localPosition = goalGrid.X * Vector3.right + goalGrid.Y * Vector3.up;
                    // GopName records the key the object was opened with, so CloseHint returns it
                    // to the same pool entry; it must match the key chosen in the Open chain
                    // above.
                    MainHintPerformance mhp = obj.GetComponent<MainHintPerformance>();
                    if (dir == GridManager.DIRECTION_UP)
                    {
                        mhp.GopName = "au";
                    }
                    else if (dir == GridManager.DIRECTION_DOWN)
                    {
                        mhp.GopName = "ad";
                    }
                    else if (dir == GridManager.DIRECTION_LEFT)
                    {
                        mhp.GopName = "al";
                    }
                    else if (dir == GridManager.DIRECTION_RIGHT)
                    {
                        mhp.GopName = "ar";
                    }
                    else if (dir == GridManager.DIRECTION_SELF)
                    {
                        mhp.GopName = "hint";
                    }
                    // The hint keeps the touched cell, not the target cell.
                    mhp.Grid = grid;
                    // Only the first hint opened for a touch starts the light; later hints see
                    // currentLight set and skip it.
                    if (currentLight == null)
                    {
                        OpenLightEffect(grid);
                    }
                    if (arrowHintList == null)
                    {
                        arrowHintList = new List<MainHintPerformance>();
                    }
                    arrowHintList.Add(mhp);
                }
            }
            else if (grid is GridManager.GreenGrid)
            {
                // Green cells check only that the touched cell lies inside 0..MaxX and 0..MaxY;
                // the neighbour links are not consulted, so all five hints open for an in-range
                // green cell, and at the edge the arrow lands off the grid, e.g. a green cell at
                // (0,3) with DIRECTION_LEFT places its arrow at (-1,3).
                bool open = true;
                if (grid.X > GridManager.Instance.MaxX || grid.X < 0)
                {
                    open = false;
                }
                if (grid.Y > GridManager.Instance.MaxY || grid.Y < 0)
                {
                    open = false;
                }
                // px and py are the target cell, offset by one in the chosen direction. For
                // example, a green cell at (2,3) with DIRECTION_LEFT puts the left arrow at (1,3).
                int px = 0;
                int py = 0;
                if (open)
                {
                    // As in the blue and red branch, dir must be one of the five constants handled
                    // here for obj to be opened.
                    GameObject obj = null;
                    if (dir == GridManager.DIRECTION_UP)
                    {
                        px = grid.X;
                        py = grid.Y + 1;
                        obj = gop.Open("au");
                    }
                    else if (dir == GridManager.DIRECTION_DOWN)
                    {
                        px = grid.X;
                        py = grid.Y - 1;
                        obj = gop.Open("ad");
                    }
                    else if (dir == GridManager.DIRECTION_LEFT)
                    {
                        px = grid.X - 1;
                        py = grid.Y;
                        obj = gop.Open("al");
                    }
                    else if (dir == GridManager.DIRECTION_RIGHT)
                    {
                        px = grid.X + 1;
                        py = grid.Y;
                        obj = gop.Open("ar");
                    }
                    else if (dir == GridManager.DIRECTION_SELF)
                    {
                        px = grid.X;
                        py = grid.Y;
                        obj = gop.Open("hint");
                    }
                    // Unlike the blue and red branch, the position comes from px and py rather
                    // than from a neighbour object.
                    obj.transform.SetParent(GridControl);
                    obj.transform.localPosition = px * Vector3.right + py * Vector3.up;
                    MainHintPerformance mhp = obj.GetComponent<MainHintPerformance>();
                    if (dir == GridManager.DIRECTION_UP)
                    {
                        mhp.GopName = "au";
                    }
                    else if (dir == GridManager.DIRECTION_DOWN)
                    {
                        mhp.GopName = "ad";
                    }
                    else if (dir == GridManager.DIRECTION_LEFT)
                    {
                        mhp.GopName = "al";
                    }
                    else if (dir == GridManager.DIRECTION_RIGHT)
                    {
                        mhp.GopName = "ar";
                    }
                    else if (dir == GridManager.DIRECTION_SELF)
                    {
                        mhp.GopName = "hint";
                    }
                    mhp.Grid = grid;
                    if (currentLight == null)
                    {
                        OpenLightEffect(grid);
                    }
                    if (arrowHintList == null)
                    {
                        arrowHintList = new List<MainHintPerformance>();
                    }
                    arrowHintList.Add(mhp);
                }
            }
        }
        /// <summary>
        /// 关闭提示
        /// </summary>
        private void CloseHint()
        {
            // The light is closed before the list checks, so it is closed even when no hint is in
            // the list.
            CloseLightEffect();
            if (arrowHintList == null)
                return;
            if (arrowHintList.Count <= 0)
                return;
            // Each hint returns under the key stored on it, so arrows and self hints go back to
            // their own entries.
            for (int i = 0; i < arrowHintList.Count; i++)
            {
                gop.Close(arrowHintList[i].GopName, arrowHintList[i].gameObject);
            }
            // Cleared rather than set to null, so the next touch reuses the same list.
            arrowHintList.Clear();
        }
        /// <summary>
        /// 打开灯光效果 
        /// </summary>
        private void OpenLightEffect(GridManager.GridChild grid)
        {
            // The colour follows the cell type; OpenHint calls this only for blue, red or green
            // cells, so one branch always matches.
            if (grid is GridManager.BlueGrid)
            {
                currentLightName = BLUE_LIGHT;
            }
            else if (grid is GridManager.RedGrid)
            {
                currentLightName = RED_LIGHT;
            }
            else if (grid is GridManager.GreenGrid)
            {
                currentLightName = GREEN_LIGHT;
            }
            GameObject obj = gop.Open(currentLightName);
            // The light sits at the touched cell, not at any neighbour.
            obj.transform.parent = GridControl;
            obj.transform.localPosition = Vector3.right * grid.X + Vector3.up * grid.Y;
            obj.transform.localEulerAngles = Vector3.zero;
            // Stored so OpenHint skips further lights and CloseLightEffect can return this one.
            currentLight = obj;
        }
        /// <summary>
        /// 关闭灯光效果
        /// </summary>
        private void CloseLightEffect()
        {
            // Closes under the stored key before both fields are reset; the reset lets the next
            // touch open a new light.
            gop.Close(currentLightName, currentLight);
            currentLight = null;
            currentLightName = "";
        }

        /// <summary>
        /// Digit sprites indexed by digit value, so SetLvNum needs at least ten entries.
        /// </summary>
        public Sprite[] LevelNumberSprites;

        /// <summary>
        /// Picks the background by bands of 18 levels: 0-17 use BgSprites[0], 18-35 use [1] and so
        /// on, and 90 and above all use [5]. SelectionLevel 40 falls in 36-53 and gets
        /// BgSprites[2]. A negative level matches no branch and leaves the sprite as it was.
        /// </summary>
        private void BuildBg()
        {
            if (GameData.SelectionLevel >= 0 && GameData.SelectionLevel < 18)
            {
                BgSpriteRenderer.sprite = BgSprites[0];
            }
            else if (GameData.SelectionLevel >= 18 && GameData.SelectionLevel < 36)
            {
                BgSpriteRenderer.sprite = BgSprites[1];
            }
            else if (GameData.SelectionLevel >= 36 && GameData.SelectionLevel < 54)
            {
                BgSpriteRenderer.sprite = BgSprites[2];
            }
            else if (GameData.SelectionLevel >= 54 && GameData.SelectionLevel < 72)
            {
                BgSpriteRenderer.sprite = BgSprites[3];
            }
            else if (GameData.SelectionLevel >= 72 && GameData.SelectionLevel < 90)
            {
                BgSpriteRenderer.sprite = BgSprites[4];
            }
            else if (GameData.SelectionLevel >= 90)
            {
                BgSpriteRenderer.sprite = BgSprites[5];
            }
        }
        /// <summary>
        /// 当格子加载时
        /// </summary>
        private void OnLoadGrid(GridManager.GridChild grid)
        {
            // Created on the first loaded cell rather than in Awake.
            if (objectDictionary == null)
            {
                objectDictionary = new Dictionary<GridManager.GridChild, MainCubePerformance>();
            }
            // Each branch opens the view for the cell type, places it at the cell's coordinates
            // with no rotation, records it in objectDictionary and attaches the handlers that type
            // raises. Loading the same cell twice throws, since Dictionary.Add rejects a duplicate
            // key; a cell matched by no branch gets no view and no entry.
            if (grid is GridManager.BlueGrid)
            {
                GameObject obj = gop.Open("blue");
                obj.transform.parent = GridControl;
                obj.transform.localPosition = Vector3.right * grid.X + Vector3.up * grid.Y;
                obj.transform.localEulerAngles = Vector3.zero;
                MainCubePerformance mcp = obj.GetComponent<MainCubePerformance>();
                objectDictionary.Add(grid, mcp);
                GridManager.BlueGrid blue = (GridManager.BlueGrid)grid;
                // These three are removed again in OnBlueDisappear, the only place a "blue" view
                // is closed.
                blue.OnDisappearCallBack += OnBlueDisappear;
                blue.OnPosisitonChangeCallBack += OnBlueMove;
                blue.OnPushCallBack += OnPush;
            }
            else if (grid is GridManager.StarGrid)
            {
                GameObject obj = gop.Open("star");
                obj.transform.parent = GridControl;
                obj.transform.localPosition = Vector3.right * grid.X + Vector3.up * grid.Y;
                obj.transform.localEulerAngles = Vector3.zero;
                MainCubePerformance mcp = obj.GetComponent<MainCubePerformance>();
                objectDictionary.Add(grid, mcp);
                GridManager.StarGrid star = (GridManager.StarGrid)grid;
                // OnStarGet removes this handler once the star is collected, so it fires at most
                // once per star.
                star.OnGetCallBack += OnStarGet;
            }
            else if (grid is GridManager.BlockDontMoveGrid)
            {
                // No events are attached, so no handler in this class closes a view opened under
                // the "block" key.
                GameObject obj = gop.Open("block");
                obj.transform.parent = GridControl;
                obj.transform.localPosition = Vector3.right * grid.X + Vector3.up * grid.Y;
                obj.transform.localEulerAngles = Vector3.zero;
                MainCubePerformance mcp = obj.GetComponent<MainCubePerformance>();
                objectDictionary.Add(grid, mcp);
            }
            else if (grid is GridManager.RedGrid)
            {
                GameObject obj = gop.Open("red");
                obj.transform.parent = GridControl;
                obj.transform.localPosition = Vector3.right * grid.X + Vector3.up * grid.Y;
                obj.transform.localEulerAngles = Vector3.zero;
                MainCubePerformance mcp = obj.GetComponent<MainCubePerformance>();
                objectDictionary.Add(grid, mcp);
                GridManager.RedGrid red = (GridManager.RedGrid)grid;
                red.OnDisappearCallBack += OnRedDisappear;
                red.OnPosisitonChangeCallBack += OnRedMove;
            }
            else if (grid is GridManager.BlockClickGrid)
            {
                GameObject obj = gop.Open("blockClick");
                obj.transform.parent = GridControl;
                obj.transform.localPosition = Vector3.right * grid.X + Vector3.up * grid.Y;
                obj.transform.localEulerAngles = Vector3.zero;
                MainCubePerformance mcp = obj.GetComponent<MainCubePerformance>();
                objectDictionary.Add(grid, mcp);
                GridManager.BlockClickGrid click = (GridManager.BlockClickGrid)grid;
                // OnBlockClickDead detaches this handler and closes the view.
                click.OnDeadCallBack += OnBlockClickDead;
            }
            else if (grid is GridManager.GoldenKeyGrid)
            {
                GameObject obj = gop.Open("goldenKey");
                obj.transform.parent = GridControl;
                obj.transform.localPosition = Vector3.right * grid.X + Vector3.up * grid.Y;
                obj.transform.localEulerAngles = Vector3.zero;
                MainCubePerformance mcp = obj.GetComponent<MainCubePerformance>();
                objectDictionary.Add(grid, mcp);
                GridManager.GoldenKeyGrid goldenKey = (GridManager.GoldenKeyGrid)grid;
                goldenKey.OnGetCallBack += OnGoldenKeyGet;
            }
            else if (grid is GridManager.GoldenLock)
            {
                GameObject obj = gop.Open("goldenLock");
                obj.transform.parent = GridControl;
                obj.transform.localPosition = Vector3.right * grid.X + Vector3.up * grid.Y;
                obj.transform.localEulerAngles = Vector3.zero;
                MainCubePerformance mcp = obj.GetComponent<MainCubePerformance>();
                objectDictionary.Add(grid, mcp);
                GridManager.GoldenLock lk = (GridManager.GoldenLock)grid;
                // Success and failure are both attached; the success handler detaches both, while
                // a failure keeps the lock, its view and its handlers.
                lk.OnClickCallBack += OnOpenGoldenLock;
                lk.OnOpenLockFail += OnOpenGoldenLockFail;
            }
            else if (grid is GridManager.BlueKeyGrid)
            {
                GameObject obj = gop.Open("blueKey");
                obj.transform.parent = GridControl;
                obj.transform.localPosition = Vector3.right * grid.X + Vector3.up * grid.Y;
                obj.transform.localEulerAngles = Vector3.zero;
                MainCubePerformance mcp = obj.GetComponent<MainCubePerformance>();
                objectDictionary.Add(grid, mcp);
                GridManager.BlueKeyGrid blueKey = (GridManager.BlueKeyGrid)grid;
                blueKey.OnGetCallBack += OnBlueKeyGet;
            }
            else if (grid is GridManager.BlueLock)
            {
                GameObject obj = gop.Open("blueLock");
                obj.transform.parent = GridControl;
                obj.transform.localPosition = Vector3.right * grid.X + Vector3.up * grid.Y;
                obj.transform.localEulerAngles = Vector3.zero;
                MainCubePerformance mcp = obj.GetComponent<MainCubePerformance>();
                objectDictionary.Add(grid, mcp);
                GridManager.BlueLock blueLk = (GridManager.BlueLock)grid;
                blueLk.OnClickCallBack += OnOpenBlueLock;
                // The failure handler is the one named for silver locks; OnOpenBlueLock detaches
                // both.
                blueLk.OnOpenLockFail += OnOpenSilverLockFail;
            }
            else if (grid is GridManager.BlueRedChangeGrid)
            {
                GameObject obj = gop.Open("blueRedChange");
                obj.transform.parent = GridControl;
                obj.transform.localPosition = Vector3.right * grid.X + Vector3.up * grid.Y;
                obj.transform.localEulerAngles = Vector3.zero;
                MainCubePerformance mcp = obj.GetComponent<MainCubePerformance>();
                objectDictionary.Add(grid, mcp);
                GridManager.BlueRedChangeGrid blueRedChange = (GridManager.BlueRedChangeGrid)grid;
                // The change handler stays attached, and no handler here closes a "blueRedChange"
                // view.
                blueRedChange.OnChangeCallBack += OnBlueRedChange;
            }
            else if (grid is GridManager.GreenGrid)
            {
                GameObject obj = gop.Open("green");
                obj.transform.parent = GridControl;
                obj.transform.localPosition = Vector3.right * grid.X + Vector3.up * grid.Y;
                obj.transform.localEulerAngles = Vector3.zero;
                MainCubePerformance mcp = obj.GetComponent<MainCubePerformance>();
                objectDictionary.Add(grid, mcp);
                GridManager.GreenGrid green = (GridManager.GreenGrid)grid;
                // The three green events get the same response, and none of the green handlers
                // closes the view or detaches these.
                green.OnCrossRoleCallBack += OnGreenCrossRole;
                green.OnCrossSceneCallBack += OnGreenCrossScene;
                green.OnMoveCallBack += OnGreenMove;
            }
        }
        /// <summary>
        /// 当地图建立时
        /// </summary>
        private void OnBuildMap()
        {
            // Shows the board backgrounds and the level number, which is one-based, so
            // SelectionLevel 0 displays as 1.
            GridBg.gameObject.SetActive(true);
            EmptyGridBg.gameObject.SetActive(true);
            SetLvNum(GameData.SelectionLevel + 1);
            // Visits every cell of Map from (0,0) to (MaxX,MaxY) inclusive, so MaxX and MaxY are
            // last indexes, not sizes.
            for (int i = 0; i < GridManager.Instance.MaxX + 1; i++)
            {
                for (int j = 0; j < GridManager.Instance.MaxY + 1; j++)
                {
                    // A right border is drawn where the Right link is null but not on the last
                    // column: with MaxX 4, a cell at i 4 gets none even though Right is null,
                    // while a cell at i 2 with no Right link gets one at its own position.
                    if (GridManager.Instance.Map[i, j].Right == null)
                    {
                        if (i < GridManager.Instance.MaxX)
                        {
                            GameObject obj = gop.Open("borderRight");
                            obj.transform.parent = GridControl;
                            obj.transform.localPosition = Vector3.right * GridManager.Instance.Map[i, j].X + Vector3.up * GridManager.Instance.Map[i, j].Y;
                            obj.transform.localEulerAngles = Vector3.zero;
                        }
                    }
                    // Left and down borders skip index 0 and up borders skip the last row in the
                    // same way; two unlinked neighbours each draw their facing border, one at each
                    // cell.
                    if (GridManager.Instance.Map[i, j].Left == null)
                    {
                        if (i > 0)
                        {
                            GameObject obj = gop.Open("borderLeft");
                            obj.transform.parent = GridControl;
                            obj.transform.localPosition = Vector3.right * GridManager.Instance.Map[i, j].X + Vector3.up * GridManager.Instance.Map[i, j].Y;
                            obj.transform.localEulerAngles = Vector3.zero;
                        }
                    }
                    if (GridManager.Instance.Map[i, j].Up == null)
                    {
                        if (j < GridManager.Instance.MaxY)
                        {
                            GameObject obj = gop.Open("borderUp");
                            obj.transform.parent = GridControl;
                            obj.transform.localPosition = Vector3.right * GridManager.Instance.Map[i, j].X + Vector3.up * GridManager.Instance.Map[i, j].Y;
                            obj.transform.localEulerAngles = Vector3.zero;
                        }
                    }
                    if (GridManager.Instance.Map[i, j].Down == null)
                    {
                        if (j > 0)
                        {
                            GameObject obj = gop.Open("borderDown");
                            obj.transform.parent = GridControl;
                            obj.transform.localPosition = Vector3.right * GridManager.Instance.Map[i, j].X + Vector3.up * GridManager.Instance.Map[i, j].Y;
                            obj.transform.localEulerAngles = Vector3.zero;
                        }
                    }
                }
            }

            // The background is set after the borders are placed.
            BuildBg();
        }
        /// <summary>
        /// 设置关卡号
        /// </summary>
        private void SetLvNum(int id)
        {
            LvNum.gameObject.SetActive(true);
            // Splits id into three decimal digits. For id 127, hundreds is 1, decade (127 - 100) /
            // 10 = 2 and unit 127 - 100 - 20 = 7. Levels below 100 show a leading zero, and an id
            // of 1000 or more gives a hundreds value past 9.
            int hundreds = id / 100;
            int decade = (id - 100 * hundreds) / 10;
            int unit = id - 100 * hundreds - decade * 10;
            // Each digit is used as an index into LevelNumberSprites.
            LvHundredsNum.sprite = LevelNumberSprites[hundreds];
            LvDecadeNum.sprite = LevelNumberSprites[decade];
            LvUnitNum.sprite = LevelNumberSprites[unit];
        }
        /// <summary>
        /// 当玩家点击到某个格子时
        /// </summary>
        private void OnTouchTheGrid(GridManager.GridChild grid, GameFingerInput.Finger finger)
        {
            // All five directions are tried on every touch; OpenHint decides which of them open,
            // and the first one that opens also shows the light.
            OpenHint(GridManager.DIRECTION_UP, grid);
            OpenHint(GridManager.DIRECTION_DOWN, grid);
            OpenHint(GridManager.DIRECTION_LEFT, grid);
            OpenHint(GridManager.DIRECTION_RIGHT, grid);
            OpenHint(GridManager.DIRECTION_SELF, grid);
        }
        /// <summary>
        /// 当玩家离开了格子
        /// </summary>
        private void OnTouchLeaveTheGrid(GridManager.GridChild grid, GameFingerInput.Finger finger)
        {
            // Closes every open hint and the light, whichever cell is left.
            CloseHint();
        }
        /// <summary>
        /// 当蓝色方块移动时
        /// </summary>
        private void OnBlueMove(int lx, int ly, GridManager.BlueGrid blue)
        {
            // The cast requires the blue view's component to be a MainCubeAnimController, which
            // adds the move animation to the plain view type.
            MainCubeAnimController mcp = (MainCubeAnimController)objectDictionary[blue];

            // lx and ly are the position before the move, and blue.X/Y the position after it. A
            // move from (4,2) to (3,2) gives deltaX 1, which plays the DIRECTION_LEFT animation.
            int deltaX = lx - blue.X;
            int deltaY = ly - blue.Y;
            PlayCubeMoveAnim(deltaX, deltaY, mcp);
            // The direction animation starts first, then the view is moved to the cell's new local
            // position.
            mcp.MoveTo(Vector3.right * blue.X + Vector3.up * blue.Y);
         
            // The move sound plays once for each position change.
            GlobalLogic.Instance.OnPlayAudio(AudioConst.MOVE);
           
        }
        /// <summary>
        /// 播放方块移动动画
        /// </summary>
        private void PlayCubeMoveAnim(int deltaX, int deltaY, MainCubeAnimController cubeAnim)
        {
            // Only straight moves play an animation; a move where both deltas are non-zero plays
            // none, though the view is still moved. Negative deltaX, meaning a move to the right,
            // plays DIRECTION_RIGHT, and positive deltaX plays DIRECTION_LEFT. Negative deltaY,
            // meaning a move upward, plays DIRECTION_UP, and positive deltaY plays DIRECTION_DOWN.
            if (deltaY == 0)
            {
                if (deltaX < 0)
                {
                    cubeAnim.PlayMoveAnim(GridManager.DIRECTION_RIGHT);
                }
                else if (deltaX > 0)
                {
                    cubeAnim.PlayMoveAnim(GridManager.DIRECTION_LEFT);
                }
            }
            // Both checks run in turn; when both deltas are zero neither fires and nothing plays.
            if (deltaX == 0)
            {
                if (deltaY < 0)
                {
                    cubeAnim.PlayMoveAnim(GridManager.DIRECTION_UP);
                }
                else if (deltaY > 0)
                {
                    cubeAnim.PlayMoveAnim(GridManager.DIRECTION_DOWN);
                }
            }
        }
        /// <summary>
        /// 当蓝色方块推动时
        /// </summary>
        private void OnPush(GridManager.BlueGrid blue, GridManager.GridChild grid)
        {
            // Logs the pushed cell's name, then moves the pushed cell's view, not the blue one, to
            // where the grid now places it; the pushed cell must have an entry in
            // objectDictionary.
            Debug.Log(grid.Name);
            objectDictionary[grid].MoveTo(Vector3.right * grid.X + Vector3.up * grid.Y);
            GlobalLogic.Instance.OnPlayAudio(AudioConst.PUSH_OTHER);
        }
        /// <summary>
        /// 当蓝色方块消亡时
        /// </summary>
        private void OnBlueDisappear(GridManager.BlueGrid blue)
        {
            // The view returns to the pool before the entry is removed, since the lookup needs it;
            // the three handlers are then detached so no later callback from this cell looks up
            // the missing entry.
            gop.Close("blue", objectDictionary[blue].gameObject);
            objectDictionary.Remove(blue);
            blue.OnDisappearCallBack -= OnBlueDisappear;
            blue.OnPosisitonChangeCallBack -= OnBlueMove;
            blue.OnPushCallBack -= OnPush;
        }
        /// <summary>
        /// 当红色方块移动时
        /// </summary>
        private void OnRedMove(int lx, int ly, GridManager.RedGrid red)
        {
            // Same steps as OnBlueMove: a red cell moving from (1,1) to (1,2) gives deltaY -1 and
            // plays DIRECTION_UP.
            MainCubeAnimController mcp = (MainCubeAnimController)objectDictionary[red];

            int deltaX = lx - red.X;
            int deltaY = ly - red.Y;
            PlayCubeMoveAnim(deltaX, deltaY, mcp);
            mcp.MoveTo(Vector3.right * red.X + Vector3.up * red.Y);
            GlobalLogic.Instance.OnPlayAudio(AudioConst.MOVE);
        }
        /// <summary>
        /// 当红色方块消亡时
        /// </summary>
        private void OnRedDisappear(GridManager.RedGrid red)
        {
            // Removes the two handlers attached for red cells, after the view is closed and its
            // entry removed.
            gop.Close("red", objectDictionary[red].gameObject);
            objectDictionary.Remove(red);
            red.OnPosisitonChangeCallBack -= OnRedMove;
            red.OnDisappearCallBack -= OnRedDisappear;
        }
        /// <summary>
        /// 当星星被获取时
        /// </summary>
        private void OnStarGet(GridManager.StarGrid star, GridManager.GridChild from)
        {
            // The effect is scheduled first and reads star.X and star.Y when its timer fires,
            // while the star view is closed at once.
            OnOpenStarEffect(star);
            gop.Close("star", objectDictionary[star].gameObject);
            objectDictionary.Remove(star);
            star.OnGetCallBack -= OnStarGet;
        }
        /// <summary>
        /// 开启星星特效·
        /// </summary>
        private void OnOpenStarEffect(GridManager.StarGrid star)
        {
            // starCount rises now and falls 0.6 seconds after the effect appears. Two stars taken
            // while starCount is -1 get delays of 0 and 0.1 seconds.
            starCount += 1;
            GameTimer.OpenOnce(starCount * 0.1f, () =>
            {
                // The sound plays with each delayed effect rather than when the star is taken, so
                // it is staggered too.
                GlobalLogic.Instance.OnPlayAudio(AudioConst.GET_COINS);
                GameObject obj = gop.Open("starEffect");
                obj.transform.parent = GridControl;
                obj.transform.localPosition = Vector3.right * star.X + Vector3.up * star.Y;
                obj.transform.localEulerAngles = Vector3.zero;
                OnCloseStarEffect(obj);
            });
        }
        /// <summary>
        /// 关闭星星特效·
        /// </summary>
        private void OnCloseStarEffect(GameObject obj)
        {
            // The effect always lasts 0.6 seconds; lowering starCount here lets later stars start
            // with less delay once earlier effects end.
            GameTimer.OpenOnce(0.6f, () =>
            {
                gop.Close("starEffect", obj);
                starCount -= 1;
            });
        }
        /// <summary>
        /// 当单击地块死亡时
        /// </summary>
        private void OnBlockClickDead(GridManager.BlockClickGrid click)
        {
            // The block-click effect is not counted by AddEffectCount, so it opens with no delay
            // and closes after 0.7 seconds.
            GlobalLogic.Instance.OnPlayAudio(AudioConst.BLOCK_CLICK);
            OnOpenEffect(null, BLOCK_CLICK_EFFECT, click.X, click.Y);
            click.OnDeadCallBack -= OnBlockClickDead;
            gop.Close("blockClick", objectDictionary[click].gameObject);
            objectDictionary.Remove(click);
        }
        /// <summary>
        /// 当金钥匙被获取时
        /// </summary>
        private void OnGoldenKeyGet(GridManager.KeyGrid goldenKey, GridManager.GridChild fromGrid)
        {
            // Passing the key makes OnOpenEffect also play the key sound and launch the flying key
            // effect.
            OnOpenEffect(goldenKey, GET_GLODEN_KEY_EFFECT, goldenKey.X, goldenKey.Y);
            gop.Close("goldenKey", objectDictionary[goldenKey].gameObject);
            objectDictionary.Remove(goldenKey);
            goldenKey.OnGetCallBack -= OnGoldenKeyGet;
        }
        /// <summary>
        /// 当打开金色锁时
        /// </summary>
        private void OnOpenGoldenLock(GridManager.GridLock lk)
        {
            // A null key skips the key sound and flying effect, so only the lock effect opens.
            GlobalLogic.Instance.OnPlayAudio(AudioConst.OPEN_LOCK);
            OnOpenEffect(null, OPEN_GLODEN_LOCK_EFFECT, lk.X, lk.Y);
            gop.Close("goldenLock", objectDictionary[lk].gameObject);
            objectDictionary.Remove(lk);
            // Both handlers attached in OnLoadGrid are removed; the fail handler needs the
            // GoldenLock cast because it was attached on that type.
            lk.OnClickCallBack -= OnOpenGoldenLock;
            ((GridManager.GoldenLock)lk).OnOpenLockFail -= OnOpenGoldenLockFail;
        }
        /// <summary>
        /// 当打开金色锁失败时
        /// </summary>
        private void OnOpenGoldenLockFail(GridManager.GridLock lk)
        {
            GlobalLogic.Instance.OnPlayAudio(AudioConst.OPEN_LOCK_FAIL);
            // A failed opening keeps the lock view and only plays its fail animation, so the entry
            // must still be present.
            MainCubeAnimController mcp = (MainCubeAnimController)objectDictionary[lk];
            mcp.PlayOpenLockFail();
        }
        /// <summary>
        /// 当获取到蓝色钥匙时
        /// </summary>
        private void OnBlueKeyGet(GridManager.KeyGrid key, GridManager.GridChild fromGrid)
        {
            // Same flow as OnGoldenKeyGet with the silver-named effect; this handler is attached
            // only to BlueKeyGrid cells, so CloseGetKeyEffect later adds a blue key.
            OnOpenEffect(key, GET_SLIVER_KEY_EFFECT, key.X, key.Y);
            gop.Close("blueKey", objectDictionary[key].gameObject);
            objectDictionary.Remove(key);
            key.OnGetCallBack -= OnBlueKeyGet;
        }
        /// <summary>
        /// 当打开蓝色锁时
        /// </summary>
        private void OnOpenBlueLock(GridManager.GridLock lk)
        {
            // Mirrors OnOpenGoldenLock with the "blueLock" key and the silver-named effect.
            GlobalLogic.Instance.OnPlayAudio(AudioConst.OPEN_LOCK);
            OnOpenEffect(null, OPEN_SLIVER_LOCK_EFFECT, lk.X, lk.Y);
            gop.Close("blueLock", objectDictionary[lk].gameObject);
            objectDictionary.Remove(lk);
            lk.OnClickCallBack -= OnOpenBlueLock;
            ((GridManager.BlueLock)lk).OnOpenLockFail -= OnOpenSilverLockFail;
        }
        /// <summary>
        /// 当打开蓝色锁失败时
        /// </summary>
        private void OnOpenSilverLockFail(GridManager.GridLock lk)
        {
            GlobalLogic.Instance.OnPlayAudio(AudioConst.OPEN_LOCK_FAIL);
            MainCubeAnimController mcp = (MainCubeAnimController)objectDictionary[lk];
            mcp.PlayOpenLockFail();
        }
        /// <summary>
        /// 当打开效果
        /// </summary>
        private void OnOpenEffect(GridManager.KeyGrid key, string effectName, int X, int Y)
        {
            // The delay is the per-kind count times 0.1 seconds: the first pending effect of a
            // counted kind waits 0 seconds and each overlapping one 0.1 more, while any other name
            // gets count 0 and no delay. X and Y are captured now, so the effect appears where the
            // cell was when scheduled.
            GameTimer.OpenOnce(AddEffectCount(effectName) * 0.1f, () =>
            {
                if (key != null)
                {
                    GlobalLogic.Instance.OnPlayAudio(AudioConst.GET_KEY);
                    // The flying key effect starts in the same timer callback as the named effect.
                    OnOpenGeyKeyEffect(key, X, Y);
                }
                // Every call opens the named effect, whether or not a key was passed.
                GameObject obj = gop.Open(effectName);
                obj.transform.parent = GridControl;
                obj.transform.localPosition = Vector3.right * X + Vector3.up * Y;
                obj.transform.localEulerAngles = Vector3.zero;
                OnCloseEffect(effectName, obj);
            });
        }
        /// <summary>
        /// 增加计数
        /// </summary>
        private int AddEffectCount(string name)
        {
            // Names outside the four cases leave count at 0 and change no counter.
            int count = 0;
            switch (name)
            {
                case GET_GLODEN_KEY_EFFECT:
                    getGlodenKeyEffect += 1;
                    count = getGlodenKeyEffect;
                    break;
                case GET_SLIVER_KEY_EFFECT:
                    getSliverKeyEffect += 1;
                    count = getSliverKeyEffect;
                    break;
                case OPEN_GLODEN_LOCK_EFFECT:
                    openGlodenLockEffect += 1;
                    count = openGlodenLockEffect;
                    break;
                case OPEN_SLIVER_LOCK_EFFECT:
                    openSliverLockEffect += 1;
                    count = openSliverLockEffect;
                    break;
            }
            return count;
        }
        /// <summary>
        /// 当关闭效果时
        /// </summary>
        private void OnCloseEffect(string effectName, GameObject obj)
        {
            // Block-click effects close after 0.7 seconds and all others after 0.4; both paths
            // lower the matching counter once the object is back in the pool.
            if (effectName != BLOCK_CLICK_EFFECT)
            {
                GameTimer.OpenOnce(0.4f, () =>
                {
                    gop.Close(effectName, obj);
                    MinEffectCount(effectName);
                });
            }
            else
            {
                GameTimer.OpenOnce(0.7f, () =>
                {
                    gop.Close(effectName, obj);
                    MinEffectCount(effectName);
                });
            }
        }
        /// <summary>
        /// 减少计数
        /// </summary>
        private void MinEffectCount(string name)
        {
            // Names not counted in AddEffectCount fall through with no change, keeping the two
            // methods in balance.
            switch (name)
            {
                case GET_GLODEN_KEY_EFFECT:
                    getGlodenKeyEffect -= 1;
                    break;
                case GET_SLIVER_KEY_EFFECT:
                    getSliverKeyEffect -= 1;
                    break;
                case OPEN_GLODEN_LOCK_EFFECT:
                    openGlodenLockEffect -= 1;
                    break;
                case OPEN_SLIVER_LOCK_EFFECT:
                    openSliverLockEffect -= 1;
                    break;
            }
        }

        /// <summary>
        /// Opens under EffectRoot; the effect component gets CloseGetKeyEffect as its finish
        /// callback and is started with the key and its own object, which come back in that
        /// callback.
        /// </summary>
        private void OnOpenGeyKeyEffect(GridManager.KeyGrid key, int X, int Y)
        {
            GameObject obj = gop.Open("getKeyEffect");
            obj.transform.SetParent(EffectRoot);
            obj.transform.localPosition = Vector3.right * X + Vector3.up * Y;
            obj.transform.localEulerAngles = Vector3.zero;
            obj.GetComponent<MainGetKeyEffectPerformance>().OverToTarget = this.CloseGetKeyEffect;
            obj.GetComponent<MainGetKeyEffectPerformance>().OpenScript(key, obj);
        }

        /// <summary>
        /// Runs when the flying key effect finishes: the key total in GameData grows by one only at
        /// this point, then the effect returns to the pool. A key of neither type adds nothing but
        /// is still closed.
        /// </summary>
        private void CloseGetKeyEffect(GridManager.KeyGrid key, GameObject obj)
        {
            if (key is GridManager.BlueKeyGrid)
            {
                GameData.AddBlueKey(1);
            }
            else if (key is GridManager.GoldenKeyGrid)
            {
                GameData.AddGoldenKey(1);
            }
            gop.Close("getKeyEffect", obj);
        }
        /// <summary>
        /// 当蓝色红色方块互相转换时
        /// </summary>
        private void OnBlueRedChange(GridManager.BlueRedChangeGrid change, List<GridManager.GridChild> changelist)
        {
            // The change cell plays its animation, then each listed blue or red cell gets the
            // matching changing effect; these kinds are not counted, so all start at once, and
            // other cell types in the list are skipped.
            GlobalLogic.Instance.OnPlayAudio(AudioConst.CHANGE);
            MainCubeAnimController mcp = (MainCubeAnimController)objectDictionary[change];
            mcp.PlayChangingAnim();
            for (int i = 0; i < changelist.Count; i++)
            {
                if (changelist[i] is GridManager.BlueGrid)
                {
                    OnOpenEffect(null, BLUE_CHANGING_EFFECT, changelist[i].X, changelist[i].Y);
                }
                else if (changelist[i] is GridManager.RedGrid)
                {
                    OnOpenEffect(null, RED_CHANGING_EFFECT, changelist[i].X, changelist[i].Y);
                }
            }
        }
        /// <summary>
        /// 绿色方块移动
        /// </summary>
        private void OnGreenMove(int lx, int ly, GridManager.GreenGrid green)
        {
            // Green moves use the same delta rule as blue and red: (3,3) to (3,2) gives deltaY 1
            // and plays DIRECTION_DOWN.
            MainCubeAnimController mcp = (MainCubeAnimController)objectDictionary[green];
            int deltaX = lx - green.X;
            int deltaY = ly - green.Y;
            PlayCubeMoveAnim(deltaX, deltaY, mcp);
            mcp.MoveTo(green.X * Vector3.right + Vector3.up * green.Y);
            GlobalLogic.Instance.OnPlayAudio(AudioConst.MOVE);
        }
        /// <summary>
        /// 绿色方块进行场景穿越
        /// </summary>
        private void OnGreenCrossScene(int lx, int ly, GridManager.GreenGrid green)
        {
            // Same steps as OnGreenMove; the delta spans the old and new cells, so a jump from
            // (0,2) to (4,2) gives deltaX -4 and still plays DIRECTION_RIGHT.
            MainCubeAnimController mcp = (MainCubeAnimController)objectDictionary[green];
            int deltaX = lx - green.X;
            int deltaY = ly - green.Y;
            PlayCubeMoveAnim(deltaX, deltaY, mcp);
            mcp.MoveTo(green.X * Vector3.right + Vector3.up * green.Y);
            GlobalLogic.Instance.OnPlayAudio(AudioConst.MOVE);
        }
        /// <summary>
        /// 绿色方块进行角色穿越
        /// </summary>
        private void OnGreenCrossRole(int lx, int ly, GridManager.GreenGrid green)
        {
            // Identical to OnGreenMove and OnGreenCrossScene; the three differ only in which green
            // event triggers them.
            MainCubeAnimController mcp = (MainCubeAnimController)objectDictionary[green];
            int deltaX = lx - green.X;
            int deltaY = ly - green.Y;
            PlayCubeMoveAnim(deltaX, deltaY, mcp);
            mcp.MoveTo(green.X * Vector3.right + Vector3.up * green.Y);
            GlobalLogic.Instance.OnPlayAudio(AudioConst.MOVE);
        }
    }
}
