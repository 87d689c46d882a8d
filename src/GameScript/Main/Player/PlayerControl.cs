/*
 * Turns finger touches on the board into block moves and cell clicks. Awake subscribes to
 * GameFingerInput's entry, drag and leave events. An accepted entry maps the touch through the
 * main camera to a GridManager cell and remembers it, and on iPhone a drag keeps a direction taken
 * from the finger's offset to that cell. A release picks a direction (a screen swipe in the
 * Windows editor, the buffered drag direction on iPhone), moves blue, red or green blocks,
 * triggers button, lock and colour-switch cells, and raises OnControlSccueedCallBack for each
 * success. canInput gates all three handlers, and after each accepted entry a one-shot timer
 * refuses new entries for INPUT_INTERVAL.
 */
using GameCode;
using GameCode.Common;
using UnityEngine;
using GameCode.FingerInput;
using GameScript.Main.Map;
using static GameScript.Main.Map.GridManager;

namespace GameScript.Main.Player
{
    //玩家控制
    public class PlayerControl : GameMonoSingleton<PlayerControl>
    {
        /// <summary>
        /// Passed to CreateTimer in Awake, before any entry can open a timer; INPUT_INTERVAL_TIMER
        /// (0) is the only timer id this class uses.
        /// </summary>
        private const int TIMER_LENGHT = 1;

        //简易格子触发计时器
        private const int INPUT_INTERVAL_TIMER = 0;
        /// <summary>
        /// Delay given to OpenTimerOnce after each accepted entry; until it elapses, further
        /// entries are refused and clear the selected cell.
        /// </summary>
        public const float INPUT_INTERVAL = 0.3f;

        //触发输入间隔
        private bool inputInterval = true;

        //********************************************
        //点击了什么有可能触发的东西
        private GridManager.GridChild currentSelectedGrid;

        //********************************************
        //手指进入的位置
        private Vector3 gridEnterPosition;

        //********************************************
        //是否可以输入
        private bool canInput=false;
        /// <summary>
        /// canInput starts false, so every touch handler returns at once until SetCanInput(true) is
        /// called. GameUIWinOrLose turns it off while its win or lose panels are up and back on
        /// when they close.
        /// </summary>
        public bool CanInput => canInput;
        public void SetCanInput(bool trigger)
        {
            canInput = trigger;
        }

        /// <summary>
        /// The int argument is always 1.
        /// </summary>
        public event GameAction<GridChild, GameFingerInput.Finger, int> OnControlSccueedCallBack = GameEvent<GridChild, GameFingerInput.Finger, int>.CreateEvent();
        /// <summary>
        /// Raised from OnTouchEntry with the touched cell's Load, and only when that Load is not
        /// null.
        /// </summary>
        public event GameAction<GridChild, GameFingerInput.Finger> OnTouchGridEntryCallBack = GameEvent<GridChild, GameFingerInput.Finger>.CreateEvent();
        /// <summary>
        /// Raised at the end of every release while input is enabled, with the selected cell itself
        /// rather than its Load. It is null when the touch missed the board or was refused by the
        /// input interval.
        /// </summary>
        public event GameAction<GridChild, GameFingerInput.Finger> OnTouchGridLeaveCallBack = GameEvent<GridChild, GameFingerInput.Finger>.CreateEvent();

        /// <summary>
        /// Subscribes before any touch can arrive and creates the timer that OnTouchEntry reopens
        /// on every accepted touch.
        /// </summary>
        private void Awake()
        {
            GameMonoSingleton<GameFingerInput>.Instance.OnTouchEntryCallBack += OnTouchEntry;
            GameMonoSingleton<GameFingerInput>.Instance.OnTouchDragCallBack += OnTouchDrag;
            GameMonoSingleton<GameFingerInput>.Instance.OnTouchLeaveCallBack += OnTouchLeave;

            CreateTimer(TIMER_LENGHT);
        }

        private void OnDestroy()
        {
            // The finger input singleton may have no instance left during teardown, and
            // unsubscribing is skipped then.
            if (GameMonoSingleton<GameFingerInput>.Instance != null)
            {
                GameMonoSingleton<GameFingerInput>.Instance.OnTouchEntryCallBack -= OnTouchEntry;
                GameMonoSingleton<GameFingerInput>.Instance.OnTouchDragCallBack -= OnTouchDrag;
                GameMonoSingleton<GameFingerInput>.Instance.OnTouchLeaveCallBack -= OnTouchLeave;
            }
        }

        //进入
        void OnTouchEntry(GameFingerInput.Finger finger)
        {
            //不可输入
            if (canInput == false)
            {
                return;
            }

            //可以输入检测
            if (inputInterval == false)
            {
                // A dropped touch must not leave its release acting on the earlier touch's cell.
                currentSelectedGrid = null;
                return;
            }

            // fingerInPos is recorded only on the first accepted entry. The shown code never sets
            // fristFingerIn back to true, and the iPhone release branch zeroes fingerInPos.
            if (fristFingerIn)
            {
                fristFingerIn = false;
                fingerInPos = finger.Position;
            }

            //输入间隔
            inputInterval = false;
            OpenTimerOnce(INPUT_INTERVAL_TIMER, INPUT_INTERVAL, () => {
                inputInterval = true;
            });

            // Screen to world, then shift by half a cell and round. World x 2.3 becomes 2.8 and
            // rounds to cell 3, while 1.6 becomes 2.1 and rounds to 2, so cell n covers world x
            // from n − 1 to n, and y works the same way.
            Vector3 worldPos = Camera.main.ScreenToWorldPoint(finger.Position);
            worldPos.x += 0.5f;
            worldPos.y += 0.5f;

            int x = Mathf.RoundToInt(worldPos.x);
            int y = Mathf.RoundToInt(worldPos.y);

            // A miss clears the selection, so the following release only raises
            // OnTouchGridLeaveCallBack with null.
            GridManager.GridChild grid = GameMonoSingleton<GridManager>.Instance.GetGrid(x, y);
            if (grid == null)
            {
                Debug.Log("没有格子 x : " + x + ",y : " + y);
                currentSelectedGrid = null;
                return;
            }
            else
            {
                currentSelectedGrid = grid;
            }

            // Screen-space start point that the Windows editor release measures the swipe from.
            gridEnterPosition = finger.Position;
            // Each touch starts with no iPhone direction, so a tap moves nothing.
            touchDirectionBuffer = -1;

            // The cell stays selected even when it has no Load; only the entry event needs one.
            var load = grid.Load;
            if (load != null)
            {
                OnTouchGridEntryCallBack(load, finger);
            }
        }

        bool fristFingerIn = true;
        Vector3 fingerInPos = Vector3.zero;

        /// <summary>
        /// Swipe threshold in screen units for the Windows editor release: a swipe must pass 15 on
        /// one axis while staying within 15 on the other.
        /// </summary>
        const int DRAG_DISTANCE=15;

        /// <summary>
        /// Last direction computed by OnTouchDrag and read by the iPhone release. OnTouchEntry
        /// resets it to -1 whenever it selects a cell, so the initial 0 is replaced before any
        /// release reads it.
        /// </summary>
        int touchDirectionBuffer = 0;

        /// <summary>
        /// -1 allows every direction; any other value makes CubeTranslateLogic ignore all other
        /// directions. It filters only block moves, and clickable cells in OnTouchLeave still
        /// react.
        /// </summary>
        int onlyDirection = -1;
        public void SetOnlyDirection(int dir)
        {
            onlyDirection = dir;
        }

        //移动
        void OnTouchDrag(GameFingerInput.Finger finger)
        {
            //不能操作
            if (canInput == false)
            {
                return;
            }

            // Only iPhone builds track direction while dragging; on other platforms
            // touchDirectionBuffer stays as OnTouchEntry set it.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // Same half-cell shift as OnTouchEntry, so the offset below is measured from the
                // selected cell's centre in that shifted space.
                Vector3 worldPos = Camera.main.ScreenToWorldPoint(finger.Position);
                worldPos.x += 0.5f;
                worldPos.y += 0.5f;

                // With no selected cell the buffer keeps its previous value.
                if (currentSelectedGrid == null)
                {
                    return;
                }

                var gridPos = currentSelectedGrid.X * Vector3.right + currentSelectedGrid.Y * Vector3.up;
                var realPos = worldPos - gridPos;

                int direction = -1;

                realPos.z = 0;

                // Within 0.25 of the centre the buffer is cleared, so dragging back to the centre
                // before release cancels the move.
                if (realPos.magnitude < 0.25f)
                {
                    direction = -1;
                    touchDirectionBuffer = direction;
                    return;
                }

                //正
                if (realPos.x > 0 && realPos.y > 0)
                {
                    // In each quadrant the larger axis wins, and a tie goes to the vertical
                    // direction: offset (0.6, 0.3) gives right and (-0.2, -0.7) gives down. An
                    // offset with x or y exactly 0 fits no quadrant and leaves -1.
                    if (Mathf.Abs(realPos.x) > Mathf.Abs(realPos.y))
                    {
                        direction = DIRECTION_RIGHT;
                    }
                    else
                    {
                        direction = DIRECTION_UP;
                    }
                }
                //左
                if (realPos.x < 0 && realPos.y > 0)
                {
                    if (Mathf.Abs(realPos.x) > Mathf.Abs(realPos.y))
                    {
                        direction = DIRECTION_LEFT;
                    }
                    else
                    {
                        direction = DIRECTION_UP;
                    }
                }
                //右
                if (realPos.x > 0 && realPos.y < 0)
                {
                    if (Mathf.Abs(realPos.x) > Mathf.Abs(realPos.y))
                    {
                        direction = DIRECTION_RIGHT;
                    }
                    else
                    {
                        direction = DIRECTION_DOWN;
                    }
                }//back
                if (realPos.x < 0 && realPos.y < 0)
                {
                    if (Mathf.Abs(realPos.x) > Mathf.Abs(realPos.y))
                    {
                        direction = DIRECTION_LEFT;
                    }
                    else
                    {
                        direction = DIRECTION_DOWN;
                    }
                }
                // Overwritten on every drag event, so the last sample before release decides the
                // iPhone move.
                touchDirectionBuffer = direction;
            }
        }

        //离开
        void OnTouchLeave(GameFingerInput.Finger finger)
        {
            //不能操作
            if (canInput == false)
            {
                return;
            }



            // With no selected cell nothing moves or clicks, but the leave event below still
            // fires.
            if (currentSelectedGrid != null)
            {
                // Enter minus release, so a positive x means the finger moved left, which maps to
                // DIRECTION_LEFT, matching the iPhone drag mapping.
                Vector3 distance = gridEnterPosition - finger.Position;
                // Stays -1 when no rule matches, such as a short tap or a diagonal swipe past the
                // threshold on both axes.
                int direction = -1;

                if (Application.platform == RuntimePlatform.WindowsEditor)
                {
                    // The four tests exclude each other: (40, 5) passes only the first and gives
                    // left, (-3, -20) gives up, and (30, 30) passes none.
                    if (distance.x > DRAG_DISTANCE && distance.y < DRAG_DISTANCE && distance.y > -DRAG_DISTANCE)
                    {
                        direction = DIRECTION_LEFT;
                    }
                    if (distance.x < -DRAG_DISTANCE && distance.y < DRAG_DISTANCE && distance.y > -DRAG_DISTANCE)
                    {
                        direction = DIRECTION_RIGHT;
                    }
                    if (distance.y > DRAG_DISTANCE && distance.x < DRAG_DISTANCE && distance.x > -DRAG_DISTANCE)
                    {
                        direction = DIRECTION_DOWN;
                    }
                    if (distance.y < -DRAG_DISTANCE && distance.x < DRAG_DISTANCE && distance.x > -DRAG_DISTANCE)
                    {
                        direction = DIRECTION_UP;
                    }

                    // The block move runs first, then click handling on the same Load; every
                    // release in this branch reaches both, whatever the direction.
                    CubeTranslateLogic(direction, finger);

                    //按钮
                    if (currentSelectedGrid.Load is BlockClickGrid)
                    {
                        BlockClickGrid blockClickGrid = (BlockClickGrid)currentSelectedGrid.Load;
                        blockClickGrid.Disppear();

                        OnControlSccueedCallBack(blockClickGrid, finger, 1);
                    }
                    else if (currentSelectedGrid.Load is GoldenLock)
                    {
                        GoldenLock goldenLock = (GoldenLock)currentSelectedGrid.Load;
                        if (goldenLock.OpenLock())
                        {
                            OnControlSccueedCallBack(goldenLock, finger, 1);
                        }
                    }
                    else if (currentSelectedGrid.Load is BlueLock)
                    {
                        BlueLock blueLock = (BlueLock)currentSelectedGrid.Load;
                        if (blueLock.OpenLock())
                        {
                            OnControlSccueedCallBack(blueLock, finger, 1);
                        }
                    }
                    else if (currentSelectedGrid.Load is BlueRedChangeGrid)
                    {
                        BlueRedChangeGrid blueRedChange = (BlueRedChangeGrid)currentSelectedGrid.Load;
                        blueRedChange.Change();
                        OnControlSccueedCallBack(blueRedChange, finger, 1);
                    }
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    // Only x and y count in the distance test.
                    fingerInPos.z = 0;

                    // Once this branch has run, fingerInPos stays at zero, so later releases are
                    // compared with the screen origin.
                    if (Vector3.Distance(finger.Position,fingerInPos) > 0.05f)
                    {
                        fingerInPos = Vector3.zero;
                        fristFingerIn = false;

                        Debug.Log("touchDirectionBuffer::" + touchDirectionBuffer);                         

                        // Uses the buffered drag direction; a tap or a release near the cell
                        // centre leaves it at -1, which moves nothing.
                        CubeTranslateLogic(touchDirectionBuffer, finger);

                        //按钮
                        if (currentSelectedGrid.Load is BlockClickGrid)
                        {
                            BlockClickGrid blockClickGrid = (BlockClickGrid)currentSelectedGrid.Load;
                            blockClickGrid.Disppear();

                            OnControlSccueedCallBack(blockClickGrid, finger, 1);
                        }
                        else if (currentSelectedGrid.Load is GoldenLock)
                        {
                            GoldenLock goldenLock = (GoldenLock)currentSelectedGrid.Load;
                            if (goldenLock.OpenLock())
                            {
                                OnControlSccueedCallBack(goldenLock, finger, 1);
                            }
                        }
                        else if (currentSelectedGrid.Load is BlueLock)
                        {
                            BlueLock blueLock = (BlueLock)currentSelectedGrid.Load;
                            if (blueLock.OpenLock())
                            {
                                OnControlSccueedCallBack(blueLock, finger, 1);
                            }
                        }
                        else if (currentSelectedGrid.Load is BlueRedChangeGrid)
                        {
                            BlueRedChangeGrid blueRedChange = (BlueRedChangeGrid)currentSelectedGrid.Load;
                            blueRedChange.Change();
                            OnControlSccueedCallBack(blueRedChange, finger, 1);
                        }
                    }
                }
            }

            // Raised on every release while input is enabled, even when no cell was selected.
            OnTouchGridLeaveCallBack(currentSelectedGrid, finger);
        }

        void Update()
        {
            // Advances the timer created in Awake every frame.
            TimerUpdate();
        }

#region Function

        //方块位移
        void CubeTranslateLogic(int direction, GameFingerInput.Finger finger)
        {
            // Both callers pass a selected cell. When a direction is forced, any other direction
            // returns here before a block is touched.
            if (onlyDirection != -1)
            {
                if (direction != onlyDirection)
                {
                    return;
                }
            }

            // -1 means no move. Blue blocks use MoveTo, red and green use Move; each reports
            // success only when that call returns true, and any other Load is ignored.
            if (direction != -1)
            {
                if (currentSelectedGrid.Load is BlueGrid)
                {
                    BlueGrid blue = (BlueGrid)currentSelectedGrid.Load;
                    if (blue.MoveTo(direction))
                    {
                        OnControlSccueedCallBack(blue, finger, 1);
                    }
                }
                else if (currentSelectedGrid.Load is RedGrid)
                {
                    RedGrid red = (RedGrid)currentSelectedGrid.Load;

                    if (red.Move(direction))
                    {
                        OnControlSccueedCallBack(red, finger, 1);
                    }
                }
                else if (currentSelectedGrid.Load is GreenGrid)
                {
                    GreenGrid green = (GreenGrid)currentSelectedGrid.Load;

                    if (green.Move(direction))
                    {
                        OnControlSccueedCallBack(green, finger, 1);
                    }
                }
            }
        }

#endregion
    }
}
