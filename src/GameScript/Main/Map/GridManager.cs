/*
 * Models a puzzle board: GridManager keeps a (MaxX+1) by (MaxY+1) array of GridChild cells linked
 * to their four neighbours, and every piece, itself a GridChild subtype, stands on a cell through
 * that cell's Load and is listed in cubeList. BuildMap must run first to create and link the
 * cells, cutting links where LevelConfig reports borders; BuildGrid then places pieces and copies
 * each cell's links into its piece. Blue pieces step one cell and can push one piece, red pieces
 * slide until stopped, and green pieces step or hop over one piece or border; all of them collect
 * the stars and keys they land on. Every move keeps three things in step: the piece's X and Y, the
 * Load of the old and new cells, and the piece's copied links. Locks, clickable blocks and the
 * blue/red switch remove or swap pieces, and each change is reported through GameAction events.
 */
using System;
using System.Collections.Generic;
using GameCode.Common;
using UnityEngine;
using GameScript.Main.GameEventControl;
using GameScript.Main.Config;

namespace GameScript.Main.Map
{
    /// <summary>
    /// Nested piece classes reach the board through GameMonoSingleton&lt;GridManager&gt;.Instance,
    /// so every piece method reads and changes the map and cubeList of that single instance.
    /// </summary>
    public class GridManager : GameMonoSingleton<GridManager>
    {
        /// <summary>
        /// Direction codes for the move methods. Up means y+1 and down y-1, as BuildMap links the
        /// cells. DIRECTION_SELF has no case of its own: BlueGrid.MoveTo and GreenGrid.Move take
        /// their else branch, which reads the down link, and RedGrid.Move fails on it.
        /// </summary>
        public const int DIRECTION_UP = 0;
        public const int DIRECTION_DOWN = 1;
        public const int DIRECTION_LEFT = 2;
        public const int DIRECTION_RIGHT = 3;
        public const int DIRECTION_SELF = 4;

        /// <summary>
        /// Border codes returned by LevelConfig.BuildMapConfig for one cell. Each letter after
        /// BORDER_ names a side whose link BuildMap cuts (U up, D down, L left, R right); BORDER_E
        /// and any value without a branch in BuildMap cut nothing, and BORDER_ALL cuts all four.
        /// </summary>
        public const int BORDER_E = 0;
        public const int BORDER_U = 1;
        public const int BORDER_U_L = 2;
        public const int BORDER_U_D = 3;
        public const int BORDER_U_R = 4;
        public const int BORDER_D = 5;
        public const int BORDER_D_L = 6;
        public const int BORDER_D_R = 7;
        public const int BORDER_R = 8;
        public const int BORDER_R_L = 9;
        public const int BORDER_L = 10;
        public const int BORDER_U_R_D = 11;
        public const int BORDER_U_L_D = 12;
        public const int BORDER_D_L_R = 13;
        public const int BORDER_U_L_R = 14;
        public const int BORDER_ALL = 15;

        /// <summary>
        /// Serves both as a board cell and as a piece. BuildMap creates cells named "Empty" whose
        /// Load points at the piece standing on them; pieces are subclasses that keep their own X
        /// and Y and a copy of their cell's four links.
        /// </summary>
        public class GridChild
        {
            string name;
            int x;
            int y;
            /// <summary>
            /// On a cell these are the linked adjacent cells, null at the board edge or a border.
            /// On a piece they are copies of its cell's links and must be refreshed with
            /// SetNeighbor after every move, because the move code reads the piece's own Up, Down,
            /// Left and Right to find the next cell.
            /// </summary>
            GridChild up;
            GridChild down;
            GridChild left;
            GridChild right;
            /// <summary>
            /// Set only on map cells in this file: the piece on the cell, or null when the cell is
            /// free. The move code treats null as passable.
            /// </summary>
            GridChild load;
            /// <summary>
            /// Starts false, so a new piece ignores MoveTo, Move, Change and
            /// BlockClickGrid.Disppear until SetCanControlTrigger, SetGridMoveTrigger or
            /// SetGridControlTrigger turns it on.
            /// </summary>
            bool controlTirgger;

            public GridChild(int x, int y, string name)
            {
                SetCoordinate(x, y);
                SetName(name);
            }

            public void SetName(string name)
            {
                this.name = name;
            }

            public string Name
            {
                get { return name; }
            }

            /// <summary>
            /// A cell at (2,3) prints as "Empty(X:2,Y:3)".
            /// </summary>
            public override string ToString()
            {
                return Name + "(X:" + X + ",Y:" + Y + ")";
            }

            public int X
            {
                get { return x; }
            }

            public int Y
            {
                get { return y; }
            }

            /// <summary>
            /// Changes only the stored numbers. Moving a piece also needs the old cell's Load
            /// cleared, the new cell's Load set and SetNeighbor called with the new cell's links;
            /// the move methods do all four together.
            /// </summary>
            public void SetCoordinate(int x, int y)
            {
                this.x = x;
                this.y = y;
            }

            public GridChild Up
            {
                get { return up; }
            }

            public GridChild Down
            {
                get { return down; }
            }

            public GridChild Left
            {
                get { return left; }
            }

            public GridChild Right
            {
                get { return right; }
            }

            /// <summary>
            /// Replaces all four links at once; a null argument means no passage that way.
            /// </summary>
            public void SetNeighbor(GridChild up, GridChild down, GridChild left, GridChild right)
            {
                this.up = up;
                this.down = down;
                this.left = left;
                this.right = right;
            }

            public GridChild Load
            {
                get { return load; }
            }

            /// <summary>
            /// Replaces the reference without touching the piece's coordinates or the previous
            /// cell, so callers clear the old cell themselves.
            /// </summary>
            public void SetLoad(GridChild grid)
            {
                this.load = grid;
            }

            /// <summary>
            /// Checked by the move methods, BlueRedChangeGrid.Change and BlockClickGrid.Disppear;
            /// the lock classes use their own canControl flag instead.
            /// </summary>
            public bool ControlTrigger
            {
                get { return controlTirgger; }
            }

            public void SetCanControlTrigger(bool trigger)
            {
                this.controlTirgger = trigger;
            }
        }

        /// <summary>
        /// A piece that moves one cell per call and can push one neighbouring piece one cell
        /// further.
        /// </summary>
        public class BlueGrid : GridChild
        {
            /// <summary>
            /// OnPosisitonChangeCallBack is raised at the end of every MoveTo that passes the
            /// ControlTrigger check, with the coordinates held before the call, even when the move
            /// fails; a receiver can compare them with X and Y to see whether it moved.
            /// OnPushCallBack receives the pusher and the pushed piece.
            /// </summary>
            public event GameAction<int, int, BlueGrid> OnPosisitonChangeCallBack = GameEvent<int, int, BlueGrid>.CreateEvent();
            public event GameAction<BlueGrid, GridChild> OnPushCallBack = GameEvent<BlueGrid, GridChild>.CreateEvent();
            public event GameAction<BlueGrid> OnDisappearCallBack = GameEvent<BlueGrid>.CreateEvent();

            public BlueGrid(int x, int y, string name) : base(x, y, name)
            {
                SetCoordinate(x, y);
                SetName(name);
            }

            /// <summary>
            /// Returns true when the piece moved. The target is the neighbour cell in dir: an empty
            /// cell is entered, a star or key is collected and then entered, and a pushable piece
            /// is moved one more cell if the cell beyond allows it, after which the blue piece
            /// takes its place.
            /// </summary>
            public bool MoveTo(int dir)
            {
                // Returns before recording anything, so a disabled piece raises no position event.
                if (!ControlTrigger)
                {
                    return(false);
                }

                bool result = true;
                int lastX = -1;
                int lastY = -1;
                // Looks up the cell by the piece's stored X and Y, so those must match the cell
                // whose Load holds this piece.
                GridChild self = GameMonoSingleton<GridManager>.Instance.GetGrid(this.X, this.Y);
                lastX = self.X;
                lastY = self.Y;
                
                GridChild tempTarget = null;
                // Any value other than right, left or up, including DIRECTION_SELF, reads the down
                // link.
                if (dir == DIRECTION_RIGHT)
                {
                    tempTarget = Right;
                }
                else if (dir == DIRECTION_LEFT)
                {
                    tempTarget = Left;
                }
                else if (dir == DIRECTION_UP)
                {
                    tempTarget = Up;
                }
                else
                {
                    tempTarget = Down;
                }

                // A null link means the board edge or a border cut in BuildMap.
                if (tempTarget == null)
                {
                    result = false;
                }

                if (result)
                {
                    // The star and key Get calls clear tempTarget's Load, so after them result is
                    // still true and the block at the end moves the piece onto the freed cell.
                    if (tempTarget.Load != null)
                    {
                        if (tempTarget.Load is StarGrid)
                        {
                            ((StarGrid) tempTarget.Load).Get(this);
                        }
                        else if (tempTarget.Load is KeyGrid)
                        {
                            ((KeyGrid) tempTarget.Load).Get(this);
                        }
                        else if (tempTarget.Load is BlockDontMoveGrid || tempTarget.Load is RedGrid || tempTarget.Load is BlueGrid || tempTarget.Load is BlockClickGrid ||
                                 tempTarget.Load is BlueRedChangeGrid)
                        {
                            // Only these occupant types can be pushed; a GreenGrid, a GridLock or
                            // a plain BlockGrid ends in the failing else branch further down.
                            GridChild beTestWall = tempTarget.Load;
                            GridChild testTargetNext = null;

                            // Uses the pushed piece's own copied links. These are separate ifs, so
                            // a dir outside 0 to 3 leaves testTargetNext null and the push fails,
                            // even though tempTarget came from the down link.
                            if (dir == DIRECTION_RIGHT)
                            {
                                testTargetNext = beTestWall.Right;
                            }

                            if (dir == DIRECTION_LEFT)
                            {
                                testTargetNext = beTestWall.Left;
                            }

                            if (dir == DIRECTION_UP)
                            {
                                testTargetNext = beTestWall.Up;
                            }

                            if (dir == DIRECTION_DOWN)
                            {
                                testTargetNext = beTestWall.Down;
                            }

                            // Null means the pushed piece sits against an edge or border, so
                            // nothing moves.
                            if (testTargetNext != null)
                            {
                                // The pushed piece is moved first so tempTarget is free before the
                                // pusher enters it. OnPushCallBack fires between the two updates,
                                // when the pushed piece already has its new coordinates and the
                                // pusher still has its old ones.
                                if (testTargetNext.Load == null)
                                {
                                    beTestWall.SetCoordinate(testTargetNext.X, testTargetNext.Y);
                                    tempTarget.SetLoad(null);
                                    testTargetNext.SetLoad(beTestWall);
                                    beTestWall.SetNeighbor(testTargetNext.Up, testTargetNext.Down, testTargetNext.Left, testTargetNext.Right);
                                    OnPushCallBack.Invoke(this, beTestWall);

                                    this.SetCoordinate(tempTarget.X, tempTarget.Y);
                                    self.SetLoad(null);
                                    tempTarget.SetLoad(this);
                                    this.SetNeighbor(tempTarget.Up, tempTarget.Down, tempTarget.Left, tempTarget.Right);
                                }
                                else if (testTargetNext.Load is StarGrid)
                                {
                                    // BlockDontMoveGrid and BlockClickGrid derive from BlockGrid,
                                    // so they can be pushed only into an empty cell; a pushed
                                    // BlueGrid, RedGrid or BlueRedChangeGrid can also be pushed
                                    // onto a star or key, which it collects.
                                    if (beTestWall is BlockGrid)
                                    {
                                        result = false;
                                    }

                                    if (result)
                                    {
                                        ((StarGrid) testTargetNext.Load).Get(beTestWall);
                                        // Get has already cleared testTargetNext, and the
                                        // collector passed to it is the pushed piece, not the
                                        // pusher.
                                        beTestWall.SetCoordinate(testTargetNext.X, testTargetNext.Y);
                                        tempTarget.SetLoad(null);
                                        testTargetNext.SetLoad(beTestWall);
                                        beTestWall.SetNeighbor(testTargetNext.Up, testTargetNext.Down, testTargetNext.Left,
                                            testTargetNext.Right);
                                        OnPushCallBack.Invoke(this, beTestWall);

                                        this.SetCoordinate(tempTarget.X, tempTarget.Y);
                                        self.SetLoad(null);
                                        tempTarget.SetLoad(this);
                                        this.SetNeighbor(tempTarget.Up, tempTarget.Down, tempTarget.Left, tempTarget.Right);
                                    }
                                }
                                else if (testTargetNext.Load is KeyGrid)
                                {
                                    // Same rule as for a star: block pieces fail, other pushable
                                    // pieces collect the key and take its cell.
                                    if (beTestWall is BlockGrid)
                                    {
                                        result = false;
                                    }

                                    if (result)
                                    {
                                        ((KeyGrid) testTargetNext.Load).Get(beTestWall);
                                        beTestWall.SetCoordinate(testTargetNext.X, testTargetNext.Y);
                                        tempTarget.SetLoad(null);
                                        testTargetNext.SetLoad(beTestWall);
                                        beTestWall.SetNeighbor(testTargetNext.Up, testTargetNext.Down, testTargetNext.Left,
                                            testTargetNext.Right);
                                        OnPushCallBack.Invoke(this, beTestWall);

                                        this.SetCoordinate(tempTarget.X, tempTarget.Y);
                                        self.SetLoad(null);
                                        tempTarget.SetLoad(this);
                                        this.SetNeighbor(tempTarget.Up, tempTarget.Down, tempTarget.Left, tempTarget.Right);
                                    }
                                }
                                else
                                {
                                    // The cell beyond holds another piece, so the push is refused
                                    // and nothing moves.
                                    result = false;
                                }
                            }
                            else
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            // Occupants outside the pushable list block the move.
                            result = false;
                        }
                    }

                    // Reached for an empty target, a collected star or key, or a finished push; in
                    // the last case it writes the same values the push branch already wrote.
                    if (result)
                    {
                        this.SetCoordinate(tempTarget.X, tempTarget.Y);
                        self.SetLoad(null);
                        tempTarget.SetLoad(this);
                        this.SetNeighbor(tempTarget.Up, tempTarget.Down, tempTarget.Left, tempTarget.Right);
                    }
                }

                // Raised after the ControlTrigger check on both success and failure.
                OnPosisitonChangeCallBack.Invoke(lastX, lastY, this);

                return (result);
            }

            /// <summary>
            /// Removes the piece from its cell and from cubeList, then raises OnDisappearCallBack.
            /// It does not check ControlTrigger, so BlueRedChangeGrid.Change can remove the piece
            /// whatever its trigger.
            /// </summary>
            public void Disppear()
            {
                GameMonoSingleton<GridManager>.Instance.GetGrid(this.X, this.Y).SetLoad(null);
                GameMonoSingleton<GridManager>.Instance.cubeList.Remove(this);

                OnDisappearCallBack.Invoke(this);
            }
        }

        /// <summary>
        /// A collectible that blue, red, green and pushed pieces pick up by entering its cell.
        /// </summary>
        public class StarGrid : GridChild
        {
            public event GameAction<StarGrid, GridChild> OnGetCallBack = GameEvent<StarGrid, GridChild>.CreateEvent();

            public StarGrid(int x, int y, string name) : base(x, y, name)
            {
                SetCoordinate(x, y);
                SetName(name);
            }

            /// <summary>
            /// Clears the star's cell and cubeList entry, passes 1 to GameEventControl.AddScore,
            /// then raises OnGetCallBack with the star and its collector, whichever piece that was.
            /// </summary>
            public void Get(GridChild getFrom)
            {
                GameMonoSingleton<GridManager>.Instance.GetGrid(this.X, this.Y).SetLoad(null);
                GameMonoSingleton<GridManager>.Instance.cubeList.Remove(this);

                GameMonoSingleton<GameEventControl.GameEventControl>.Instance.AddScore(1);

                OnGetCallBack.Invoke(this, getFrom);
            }
        }

        /// <summary>
        /// Has no behaviour of its own; the move code tests for this type and its subclasses to
        /// decide what blocks a move or can be pushed.
        /// </summary>
        public class BlockGrid : GridChild
        {
            public BlockGrid(int x, int y, string name) : base(x, y, name)
            {
                SetCoordinate(x, y);
                SetName(name);
            }
        }

        /// <summary>
        /// A blue piece can push it into an empty cell, since BlueGrid.MoveTo lists it as pushable;
        /// as a BlockGrid it cannot be pushed onto a star or key.
        /// </summary>
        public class BlockDontMoveGrid : BlockGrid
        {
            public BlockDontMoveGrid(int x, int y, string name) : base(x, y, name)
            {
                SetCoordinate(x, y);
                SetName(name);
            }
        }

        /// <summary>
        /// A piece that slides in a straight line until stopped, collecting stars and keys on the
        /// way.
        /// </summary>
        public class RedGrid : GridChild
        {
            public event GameAction<RedGrid> OnDisappearCallBack = GameEvent<RedGrid>.CreateEvent();
            /// <summary>
            /// Raised at the end of each Move that passes the ControlTrigger check, with the
            /// starting coordinates, whether or not the piece moved.
            /// </summary>
            public event GameAction<int, int, RedGrid> OnPosisitonChangeCallBack = GameEvent<int, int, RedGrid>.CreateEvent();

            public RedGrid(int x, int y, string name) : base(x, y, name)
            {
                SetCoordinate(x, y);
                SetName(name);
            }

            /// <summary>
            /// Returns true if the piece moved at least one cell. Example: a red piece at (0,3)
            /// moving right past an empty (1,3), a star at (2,3) and a blue piece at (3,3) counts
            /// moveDis 1, collects the star and counts 2, then stops at the blue piece, landing on
            /// (2,3).
            /// </summary>
            public bool Move(int dir)
            {
                if (!ControlTrigger)
                {
                    return(false);
                }

                bool result = true;
                int lastX = -1;
                int lastY = -1;
                GridChild self = GameMonoSingleton<GridManager>.Instance.GetGrid(this.X, this.Y);
                lastX = self.X;
                lastY = self.Y;
                
                // Number of cells the piece will travel; stays 0 when the first cell holds a
                // blocking piece.
                int moveDis = 0;
                GridChild nextGrid = null;
                // Separate ifs with no fallback: a dir outside 0 to 3 leaves nextGrid null and the
                // move fails.
                if (dir == GridManager.DIRECTION_RIGHT)
                {
                    nextGrid = Right;
                }

                if (dir == GridManager.DIRECTION_LEFT)
                {
                    nextGrid = Left;
                }

                if (dir == GridManager.DIRECTION_UP)
                {
                    nextGrid = Up;
                }

                if (dir == GridManager.DIRECTION_DOWN)
                {
                    nextGrid = Down;
                }

                if (nextGrid == null)
                {
                    result = false;
                }

                if (result)
                {
                    // Caps the scan at the longest possible slide. With MaxX 4 a row has five
                    // cells, so from x 0 the piece can travel at most 4 cells; vertically the cap
                    // is MaxY.
                    int maxLen = GameMonoSingleton<GridManager>.Instance.MaxX;
                    if (dir == GridManager.DIRECTION_RIGHT || dir == GridManager.DIRECTION_LEFT)
                    {
                        maxLen = GameMonoSingleton<GridManager>.Instance.MaxX;
                    }

                    if (dir == GridManager.DIRECTION_UP || dir == GridManager.DIRECTION_DOWN)
                    {
                        maxLen = GameMonoSingleton<GridManager>.Instance.MaxY;
                    }

                    // Each pass either counts one more cell and steps on, or, when the cell holds
                    // any other piece, leaves nextGrid unchanged so the remaining passes do
                    // nothing; a null link ends the loop.
                    for (int c = 0; c < maxLen; c++)
                    {
                        if (nextGrid == null) break;
                        // An empty cell adds one to the distance and the scan steps to the next
                        // link in dir.
                        if (nextGrid.Load == null)
                        {
                            moveDis++;

                            if (dir == GridManager.DIRECTION_RIGHT)
                            {
                                nextGrid = nextGrid.Right;
                            }

                            if (dir == GridManager.DIRECTION_LEFT)
                            {
                                nextGrid = nextGrid.Left;
                            }

                            if (dir == GridManager.DIRECTION_UP)
                            {
                                nextGrid = nextGrid.Up;
                            }

                            if (dir == GridManager.DIRECTION_DOWN)
                            {
                                nextGrid = nextGrid.Down;
                            }
                        }
                        else if (nextGrid.Load is StarGrid)
                        {
                            ((StarGrid) nextGrid.Load).Get(this);
                            // Stars and keys are collected during the scan and count as passable,
                            // so the piece always ends on or beyond their cells.
                            moveDis++;

                            if (dir == GridManager.DIRECTION_RIGHT)
                            {
                                nextGrid = nextGrid.Right;
                            }

                            if (dir == GridManager.DIRECTION_LEFT)
                            {
                                nextGrid = nextGrid.Left;
                            }

                            if (dir == GridManager.DIRECTION_UP)
                            {
                                nextGrid = nextGrid.Up;
                            }

                            if (dir == GridManager.DIRECTION_DOWN)
                            {
                                nextGrid = nextGrid.Down;
                            }
                        }
                        else if (nextGrid.Load is KeyGrid)
                        {
                            ((KeyGrid) nextGrid.Load).Get(this);
                            moveDis++;

                            if (dir == GridManager.DIRECTION_RIGHT)
                            {
                                nextGrid = nextGrid.Right;
                            }

                            if (dir == GridManager.DIRECTION_LEFT)
                            {
                                nextGrid = nextGrid.Left;
                            }

                            if (dir == GridManager.DIRECTION_UP)
                            {
                                nextGrid = nextGrid.Up;
                            }

                            if (dir == GridManager.DIRECTION_DOWN)
                            {
                                nextGrid = nextGrid.Down;
                            }
                        }
                    }

                    // The landing cell is found by coordinates, not by following links, which
                    // works because each link joins cells one coordinate apart. Up adds to Y and
                    // down subtracts, matching BuildMap: a piece at (1,6) moving down 3 lands on
                    // (1,3).
                    if (moveDis > 0)
                    {
                        int targetX = X;
                        int targetY = Y;
                        if (dir == GridManager.DIRECTION_RIGHT)
                        {
                            targetX += moveDis;
                        }

                        if (dir == GridManager.DIRECTION_LEFT)
                        {
                            targetX -= moveDis;
                        }

                        if (dir == GridManager.DIRECTION_UP)
                        {
                            targetY += moveDis;
                        }

                        if (dir == GridManager.DIRECTION_DOWN)
                        {
                            targetY -= moveDis;
                        }


                        // The piece's coordinates change before the old cell is cleared; self was
                        // fetched earlier, so the clear still hits the starting cell.
                        SetCoordinate(targetX, targetY);
                        self.SetLoad(null);

                        // Every counted cell was reached through links, so the computed
                        // coordinates stay on the board and GetGrid returns that cell.
                        GridChild target = GameMonoSingleton<GridManager>.Instance.GetGrid(targetX, targetY);
                        target.SetLoad(this);
                        SetNeighbor(target.Up, target.Down, target.Left, target.Right);
                    }
                    else
                    {
                        result = false;
                    }
                }

                // Raised on both outcomes, including when moveDis stayed 0.
                OnPosisitonChangeCallBack.Invoke(lastX, lastY, this);

                return (result);
            }

            /// <summary>
            /// Removes the piece from its cell and cubeList without a ControlTrigger check, then
            /// raises OnDisappearCallBack.
            /// </summary>
            public void Disppear()
            {
                GameMonoSingleton<GridManager>.Instance.GetGrid(this.X, this.Y).SetLoad(null);
                GameMonoSingleton<GridManager>.Instance.cubeList.Remove(this);

                OnDisappearCallBack.Invoke(this);
            }
        }

        /// <summary>
        /// A block that is removed by calling Disppear, and that BlueGrid.MoveTo can push into an
        /// empty cell.
        /// </summary>
        public class BlockClickGrid : BlockGrid
        {
            public event GameAction<BlockClickGrid> OnDeadCallBack = GameEvent<BlockClickGrid>.CreateEvent();

            public BlockClickGrid(int x, int y, string name) : base(x, y, name)
            {
                SetCoordinate(x, y);
                SetName(name);
            }

            /// <summary>
            /// Does nothing while ControlTrigger is false; otherwise frees the cell, drops the
            /// block from cubeList and raises OnDeadCallBack.
            /// </summary>
            public void Disppear()
            {
                if (!ControlTrigger)
                {
                    return;
                }
                
                GameMonoSingleton<GridManager>.Instance.GetGrid(this.X, this.Y).SetLoad(null);
                GameMonoSingleton<GridManager>.Instance.cubeList.Remove(this);

                OnDeadCallBack.Invoke(this);
            }
        }

        /// <summary>
        /// A collectible picked up by moving onto it; GoldenKeyGrid and BlueKeyGrid are the
        /// variants BuildGrid places.
        /// </summary>
        public class KeyGrid : GridChild
        {
            public event GameAction<KeyGrid, GridChild> OnGetCallBack = GameEvent<KeyGrid, GridChild>.CreateEvent();

            public KeyGrid(int x, int y, string name) : base(x, y, name)
            {
                SetCoordinate(x, y);
                SetName(name);
            }

            /// <summary>
            /// Frees the key's cell and cubeList entry and raises OnGetCallBack with the key and
            /// its collector. The move code calls it through the KeyGrid type, so overrides run for
            /// either variant.
            /// </summary>
            public virtual void Get(GridChild getFrom)
            {
                GameMonoSingleton<GridManager>.Instance.GetGrid(this.X, this.Y).SetLoad(null);
                GameMonoSingleton<GridManager>.Instance.cubeList.Remove(this);

                OnGetCallBack.Invoke(this, getFrom);
            }
        }

        /// <summary>
        /// Its Get only calls the base, so a golden key is picked up the same way as any KeyGrid.
        /// </summary>
        public class GoldenKeyGrid : KeyGrid
        {
            public GoldenKeyGrid(int x, int y, string name) : base(x, y, name)
            {
                SetCoordinate(x, y);
                SetName(name);
            }

            public override void Get(GridChild getFrom)
            {
                base.Get(getFrom);
            }
        }

        /// <summary>
        /// A piece removed through OpenLock rather than by movement; green pieces can hop over it,
        /// blue pieces cannot push it and red pieces stop at it.
        /// </summary>
        public class GridLock : GridChild
        {
            public event GameAction<GridLock> OnClickCallBack = GameEvent<GridLock>.CreateEvent();
            /// <summary>
            /// Gates OpenLock in the subclasses in place of ControlTrigger; unlike ControlTrigger
            /// it starts true.
            /// </summary>
            protected bool canControl = true;

            public void CloseControl()
            {
                canControl = false;
            }

            public void OpenControl()
            {
                canControl = true;
            }

            public GridLock(int x, int y, string name) : base(x, y, name)
            {
                SetCoordinate(x, y);
                SetName(name);
            }

            /// <summary>
            /// The base lock never opens.
            /// </summary>
            public virtual bool OpenLock()
            {
                return (false);
            }

            /// <summary>
            /// Frees the lock's cell and cubeList entry, then raises OnClickCallBack. Protected, so
            /// only a subclass's OpenLock reaches it.
            /// </summary>
            protected void Disppear()
            {
                GameMonoSingleton<GridManager>.Instance.GetGrid(this.X, this.Y).SetLoad(null);
                GameMonoSingleton<GridManager>.Instance.cubeList.Remove(this);

                OnClickCallBack.Invoke(this);
            }
        }

        /// <summary>
        /// A lock opened by the golden key count held in Data.GameData.
        /// </summary>
        public class GoldenLock : GridLock
        {
            public event GameAction<GridLock> OnOpenLockSucceed = GameEvent<GridLock>.CreateEvent();
            public event GameAction<GridLock> OnOpenLockFail = GameEvent<GridLock>.CreateEvent();

            public GoldenLock(int x, int y, string name) : base(x, y, name)
            {
                SetCoordinate(x, y);
                SetName(name);
            }

            /// <summary>
            /// Returns false without any event while canControl is false. Otherwise, if
            /// Data.GameData.GoldenKey is above zero, it calls MinGoldenKey(1) and removes the
            /// lock; either way it then raises OnOpenLockSucceed or OnOpenLockFail to match the
            /// result.
            /// </summary>
            public override bool OpenLock()
            {
                if (!canControl)
                {
                    return(false);
                }

                bool result = false;
                if (Data.GameData.GoldenKey > 0)
                {
                    Data.GameData.MinGoldenKey(1);
                    // Disppear raises OnClickCallBack before OnOpenLockSucceed fires below.
                    Disppear();
                    result = true;
                }

                if (result)
                {
                    OnOpenLockSucceed.Invoke(this);
                }
                else
                {
                    OnOpenLockFail.Invoke(this);
                }

                return (result);
            }
        }

        /// <summary>
        /// Its Get only calls the base, so a blue key is picked up the same way as any KeyGrid.
        /// </summary>
        public class BlueKeyGrid : KeyGrid
        {
            public BlueKeyGrid(int x, int y, string name) : base(x, y, name)
            {
                SetCoordinate(x, y);
                SetName(name);
            }

            public override void Get(GridChild getFrom)
            {
                base.Get(getFrom);
            }
        }

        /// <summary>
        /// A lock opened by the blue key count held in Data.GameData.
        /// </summary>
        public class BlueLock : GridLock
        {
            public event GameAction<GridLock> OnOpenLockSucceed = GameEvent<GridLock>.CreateEvent();
            public event GameAction<GridLock> OnOpenLockFail = GameEvent<GridLock>.CreateEvent();
            
            public BlueLock(int x, int y, string name) : base(x, y, name)
            {
                SetCoordinate(x, y);
                SetName(name);
            }

            /// <summary>
            /// Same flow as GoldenLock.OpenLock but checks Data.GameData.BlueKey and calls
            /// MinBlueKey(1); with a count of zero it raises OnOpenLockFail and leaves the lock in
            /// place.
            /// </summary>
            public override bool OpenLock()
            {
                if (!canControl)
                {
                    return(false);
                }
                
                bool result = false;
                if (Data.GameData.BlueKey > 0)
                {
                    Data.GameData.MinBlueKey(1);
                    Disppear();
                    result = true;
                }

                if (result)
                {
                    OnOpenLockSucceed.Invoke(this);
                }
                else
                {
                    OnOpenLockFail.Invoke(this);
                }

                return (result);
            }
        }

        /// <summary>
        /// A switch that, when Change is called, turns every blue piece into a red one and every
        /// red piece into a blue one on the same cell.
        /// </summary>
        public class BlueRedChangeGrid : GridChild
        {
            public event GameAction<BlueRedChangeGrid, List<GridChild>> OnChangeCallBack = GameEvent<BlueRedChangeGrid, List<GridChild>>.CreateEvent();

            public BlueRedChangeGrid(int x, int y, string name) : base(x, y, name)
            {
                SetCoordinate(x, y);
                SetName(name);
            }

            /// <summary>
            /// Returns at once while ControlTrigger is false.
            /// </summary>
            public void Change()
            {
                if (!ControlTrigger)
                {
                    return;
                }
                
                // Snapshot first because the loop below removes old pieces from cubeList and
                // appends new ones; walking cubeList itself would skip entries and reach the fresh
                // pieces, turning them back.
                List<GridChild> tempList = new List<GridChild>();
                for (int c = 0; c < GameMonoSingleton<GridManager>.Instance.cubeList.Count; c++)
                {
                    GridChild temp = GameMonoSingleton<GridManager>.Instance.cubeList[c];
                    if (temp is BlueGrid || temp is RedGrid)
                    {
                        tempList.Add(temp);
                    }
                }

                for (int c = 0; c < tempList.Count; c++)
                {
                    GridChild temp = tempList[c];
                    if (temp is BlueGrid)
                    {
                        BlueGrid blue = (BlueGrid) temp;
                        int targetX = 0;
                        int targetY = 0;
                        targetX = blue.X;
                        targetY = blue.Y;
                        // Disppear frees the cell, drops the old piece from cubeList and raises
                        // its OnDisappearCallBack before the replacement exists, so receivers see
                        // the removal first.
                        blue.Disppear();

                        // The replacement starts with ControlTrigger true whatever the old piece's
                        // setting was, and takes the same name BuildGrid gives that colour.
                        RedGrid red = new RedGrid(targetX, targetY, "Red");
                        red.SetCanControlTrigger(true);
                        // Indexes map directly with the old piece's coordinates, then copies that
                        // cell's links into the new piece as BuildGrid does.
                        GridChild cell = GameMonoSingleton<GridManager>.Instance.map[targetX, targetY];
                        cell.SetLoad(red);
                        red.SetNeighbor(cell.Up, cell.Down, cell.Left, cell.Right);
                        // Raised as BuildGrid raises it, before the new piece joins cubeList.
                        GameMonoSingleton<GridManager>.Instance.OnLoadGridCallBack.Invoke(red);
                        GameMonoSingleton<GridManager>.Instance.cubeList.Add(red);
                    }
                    else if (temp is RedGrid)
                    {
                        RedGrid red = (RedGrid) temp;
                        int targetX = 0;
                        int targetY = 0;
                        targetX = red.X;
                        targetY = red.Y;
                        red.Disppear();

                        BlueGrid blue = new BlueGrid(targetX, targetY, "Blue");
                        blue.SetCanControlTrigger(true);
                        GridChild cell = GameMonoSingleton<GridManager>.Instance.map[targetX, targetY];
                        cell.SetLoad(blue);
                        blue.SetNeighbor(cell.Up, cell.Down, cell.Left, cell.Right);
                        GameMonoSingleton<GridManager>.Instance.OnLoadGridCallBack.Invoke(blue);
                        GameMonoSingleton<GridManager>.Instance.cubeList.Add(blue);
                    }
                }
                
                // tempList holds the removed pieces and is cleared right after the call, so a
                // receiver that keeps the list must copy it during the callback.
                OnChangeCallBack.Invoke(this, tempList);
                tempList.Clear();
                tempList = null;
            }
        }

        /// <summary>
        /// A piece that steps one cell, or crosses a border or hops over one piece, collecting
        /// stars and keys where it lands.
        /// </summary>
        public class GreenGrid : GridChild
        {
            /// <summary>
            /// OnMoveCallBack reports a plain one-cell step and OnCrossSceneCallBack a crossing or
            /// hop, both with the starting coordinates. Neither fires when Move fails.
            /// </summary>
            public event GameAction<int, int, GreenGrid> OnCrossSceneCallBack = GameEvent<int, int, GreenGrid>.CreateEvent();
            public event GameAction<int, int, GreenGrid> OnCrossRoleCallBack = GameEvent<int, int, GreenGrid>.CreateEvent();
            public event GameAction<int, int, GreenGrid> OnMoveCallBack = GameEvent<int, int, GreenGrid>.CreateEvent();

            public GreenGrid(int x, int y, string name) : base(x, y, name)
            {
                SetCoordinate(x, y);
                SetName(name);
            }

            /// <summary>
            /// Returns true if the piece moved. Example: a green piece at (1,2) moving right, with
            /// a blue piece on (2,2) and an empty, linked (3,2), hops to (3,2) and raises
            /// OnCrossSceneCallBack(1, 2, this).
            /// </summary>
            public bool Move(int dir)
            {
                if (!ControlTrigger)
                {
                    return(false);
                }
                
                bool result = false;
                GridChild nextGrid = null;
                // Indexes map directly by the stored coordinates, so they must be in range.
                GridChild self = GameMonoSingleton<GridManager>.Instance.map[X, Y];
                // Any dir other than left, right or up takes the down link.
                if (dir == DIRECTION_LEFT)
                {
                    nextGrid = Left;
                }
                else if (dir == DIRECTION_RIGHT)
                {
                    nextGrid = Right;
                }
                else if (dir == DIRECTION_UP)
                {
                    nextGrid = Up;
                }
                else
                {
                    nextGrid = Down;
                }

                // No link: either the board edge or a border. The cell across is found by
                // coordinates, so an in-board border is crossed while the edge fails the bounds
                // check.
                if (nextGrid == null)
                {
                    int tempX = 0;
                    int tempY = 0;
                    tempX = X;
                    tempY = Y;
                    GridChild finalGrid = null;
                    // Steps one coordinate in dir from the piece's own position; left and down
                    // fail below 0, right and up above MaxX and MaxY.
                    if (dir == DIRECTION_LEFT)
                    {
                        tempX--;
                        if (tempX < 0)
                        {
                            result = false;
                        }
                        else
                        {
                            finalGrid = GameMonoSingleton<GridManager>.Instance.map[tempX, tempY];
                        }
                    }
                    else if (dir == DIRECTION_RIGHT)
                    {
                        // Example: at x 4 with MaxX 4, tempX becomes 5, so finalGrid stays null
                        // and the move fails.
                        tempX++;
                        if (tempX > GameMonoSingleton<GridManager>.Instance.MaxX)
                        {
                            result = false;
                        }
                        else
                        {
                            finalGrid = GameMonoSingleton<GridManager>.Instance.map[tempX, tempY];
                        }
                    }
                    else if (dir == DIRECTION_UP)
                    {
                        tempY++;
                        if (tempY > GameMonoSingleton<GridManager>.Instance.MaxY)
                        {
                            result = false;
                        }
                        else
                        {
                            finalGrid = GameMonoSingleton<GridManager>.Instance.map[tempX, tempY];
                        }
                    }
                    else
                    {
                        tempY--;
                        if (tempY < 0)
                        {
                            result = false;
                        }
                        else
                        {
                            finalGrid = GameMonoSingleton<GridManager>.Instance.map[tempX, tempY];
                        }
                    }

                    if (finalGrid != null)
                    {
                        // A star or key across the border is collected first, which frees
                        // finalGrid so the else branch below moves onto it.
                        if (finalGrid.Load is KeyGrid || finalGrid.Load is StarGrid)
                        {
                            if (finalGrid.Load is KeyGrid)
                            {
                                ((KeyGrid) finalGrid.Load).Get(this);
                            }
                            else if (finalGrid.Load is StarGrid)
                            {
                                ((StarGrid) finalGrid.Load).Get(this);
                            }
                        }

                        // A piece across the border is hopped over: the landing becomes the cell
                        // beyond it in dir.
                        if (finalGrid.Load is BlockGrid || finalGrid.Load is BlueGrid || finalGrid.Load is RedGrid || finalGrid.Load is BlueRedChangeGrid ||
                            finalGrid.Load is GreenGrid || finalGrid.Load is GridLock)
                        {
                            GridChild nextGridNext = null;
                            if (dir == DIRECTION_LEFT)
                            {
                                nextGridNext = finalGrid.Left;
                            }
                            else if (dir == DIRECTION_RIGHT)
                            {
                                nextGridNext = finalGrid.Right;
                            }
                            else if (dir == DIRECTION_UP)
                            {
                                nextGridNext = finalGrid.Up;
                            }
                            else
                            {
                                nextGridNext = finalGrid.Down;
                            }

                            // With a link past the obstacle, an empty cell or a star or key is
                            // entered; any other occupant leaves result false and the piece where
                            // it was.
                            if (nextGridNext != null)
                            {
                                if (nextGridNext.Load == null)
                                {
                                    int fromX = X;
                                    int fromY = Y;
                                    SetCoordinate(nextGridNext.X, nextGridNext.Y);
                                    self.SetLoad(null);
                                    nextGridNext.SetLoad(this);
                                    SetNeighbor(nextGridNext.Up, nextGridNext.Down, nextGridNext.Left, nextGridNext.Right);
                                    result = true;
                                    OnCrossSceneCallBack.Invoke(fromX, fromY, this);
                                }
                                else if (nextGridNext.Load is StarGrid || nextGridNext.Load is KeyGrid)
                                {
                                    if (nextGridNext.Load is KeyGrid)
                                    {
                                        ((KeyGrid) nextGridNext.Load).Get(this);
                                    }
                                    else if (nextGridNext.Load is StarGrid)
                                    {
                                        ((StarGrid) nextGridNext.Load).Get(this);
                                    }

                                    int fromX = X;
                                    int fromY = Y;
                                    SetCoordinate(nextGridNext.X, nextGridNext.Y);
                                    self.SetLoad(null);
                                    nextGridNext.SetLoad(this);
                                    SetNeighbor(nextGridNext.Up, nextGridNext.Down, nextGridNext.Left, nextGridNext.Right);
                                    result = true;
                                    OnCrossSceneCallBack.Invoke(fromX, fromY, this);
                                }
                            }
                            else
                            {
                                // Another border right after the obstacle: the cell beyond is
                                // again found by coordinates, so the piece can cross two borders
                                // in one move when the bounds allow.
                                GridChild nextNext = null;
                                int finalFinalGridX = 0;
                                int finalFinalGridY = 0;
                                finalFinalGridX = finalGrid.X;
                                finalFinalGridY = finalGrid.Y;

                                if (dir == DIRECTION_LEFT)
                                {
                                    finalFinalGridX -= 1;
                                    if (finalFinalGridX < 0)
                                    {
                                        result = false;
                                    }
                                    else
                                    {
                                        nextNext = GameMonoSingleton<GridManager>.Instance.map[finalFinalGridX, finalFinalGridY];
                                    }
                                }
                                else if (dir == DIRECTION_RIGHT)
                                {
                                    finalFinalGridX += 1;
                                    if (finalFinalGridX > GameMonoSingleton<GridManager>.Instance.MaxX)
                                    {
                                        result = false;
                                    }
                                    else
                                    {
                                        nextNext = GameMonoSingleton<GridManager>.Instance.map[finalFinalGridX, finalFinalGridY];
                                    }
                                }
                                else if (dir == DIRECTION_UP)
                                {
                                    finalFinalGridY += 1;
                                    if (finalFinalGridY > GameMonoSingleton<GridManager>.Instance.MaxY)
                                    {
                                        result = false;
                                    }
                                    else
                                    {
                                        nextNext = GameMonoSingleton<GridManager>.Instance.map[finalFinalGridX, finalFinalGridY];
                                    }
                                }
                                else
                                {
                                    finalFinalGridY -= 1;
                                    if (finalFinalGridY < 0)
                                    {
                                        result = false;
                                    }
                                    else
                                    {
                                        nextNext = GameMonoSingleton<GridManager>.Instance.map[finalFinalGridX, finalFinalGridY];
                                    }
                                }

                                if (nextNext != null)
                                {
                                    // Only a free cell, a star or a key can receive the piece
                                    // here.
                                    if (nextNext.Load is KeyGrid || nextNext.Load is StarGrid || nextNext.Load == null)
                                    {
                                        if (nextNext.Load is KeyGrid)
                                        {
                                            ((KeyGrid) nextNext.Load).Get(this);
                                        }
                                        else if (nextNext.Load is StarGrid)
                                        {
                                            ((StarGrid) nextNext.Load).Get(this);
                                        }

                                        int fromX = X;
                                        int fromY = Y;
                                        SetCoordinate(nextNext.X, nextNext.Y);
                                        self.SetLoad(null);
                                        nextNext.SetLoad(this);
                                        SetNeighbor(nextNext.Up, nextNext.Down, nextNext.Left, nextNext.Right);
                                        result = true;
                                        OnCrossSceneCallBack.Invoke(fromX, fromY, this);
                                    }
                                    else
                                    {
                                        result = false;
                                    }
                                }
                                else
                                {
                                    result = false;
                                }
                            }
                        }
                        else
                        {
                            // finalGrid is empty here, either from the start or after a collection
                            // above.
                            int fromX = X;
                            int fromY = Y;
                            SetCoordinate(finalGrid.X, finalGrid.Y);
                            self.SetLoad(null);
                            finalGrid.SetLoad(this);
                            SetNeighbor(finalGrid.Up, finalGrid.Down, finalGrid.Left, finalGrid.Right);
                            result = true;
                            OnCrossSceneCallBack.Invoke(fromX, fromY, this);
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    // A link exists, so the first cell is reached by following it.
                    GridChild nextLoad = nextGrid.Load;
                    // A free neighbour gives a plain step reported through OnMoveCallBack.
                    if (nextLoad == null)
                    {
                        int fromX = X;
                        int fromY = Y;
                        SetCoordinate(nextGrid.X, nextGrid.Y);
                        self.SetLoad(null);
                        nextGrid.SetLoad(this);
                        SetNeighbor(nextGrid.Up, nextGrid.Down, nextGrid.Left, nextGrid.Right);
                        result = true;
                        OnMoveCallBack.Invoke(fromX, fromY, this);
                    }
                    else
                    {
                        // A neighbour occupied by one of these types is hopped over, landing one
                        // cell beyond it.
                        if (nextLoad is GridLock || nextLoad is BlueGrid || nextLoad is RedGrid || nextLoad is BlockGrid || nextLoad is BlueRedChangeGrid ||
                            nextLoad is GreenGrid)
                        {
                            GridChild nextGridNext = null;
                            if (dir == DIRECTION_LEFT)
                            {
                                nextGridNext = nextGrid.Left;
                            }
                            else if (dir == DIRECTION_RIGHT)
                            {
                                nextGridNext = nextGrid.Right;
                            }
                            else if (dir == DIRECTION_UP)
                            {
                                nextGridNext = nextGrid.Up;
                            }
                            else
                            {
                                nextGridNext = nextGrid.Down;
                            }

                            // A border or edge just past the obstacle: the landing is found by
                            // coordinates from the obstacle's cell, as in the no-link case above.
                            if (nextGridNext == null)
                            {
                                GridChild finalGrid = null;
                                int tempX = 0;
                                int tempY = 0;
                                tempX = nextGrid.X;
                                tempY = nextGrid.Y;
                                if (dir == DIRECTION_LEFT)
                                {
                                    tempX--;
                                    if (tempX < 0)
                                    {
                                        result = false;
                                    }
                                    else
                                    {
                                        finalGrid = GameMonoSingleton<GridManager>.Instance.map[tempX, tempY];
                                    }
                                }
                                else if (dir == DIRECTION_RIGHT)
                                {
                                    tempX++;
                                    if (tempX > GameMonoSingleton<GridManager>.Instance.MaxX)
                                    {
                                        result = false;
                                    }
                                    else
                                    {
                                        finalGrid = GameMonoSingleton<GridManager>.Instance.map[tempX, tempY];
                                    }
                                }
                                else if (dir == DIRECTION_UP)
                                {
                                    tempY++;
                                    if (tempY > GameMonoSingleton<GridManager>.Instance.MaxY)
                                    {
                                        result = false;
                                    }
                                    else
                                    {
                                        finalGrid = GameMonoSingleton<GridManager>.Instance.map[tempX, tempY];
                                    }
                                }
                                else
                                {
                                    tempY--;
                                    if (tempY < 0)
                                    {
                                        result = false;
                                    }
                                    else
                                    {
                                        finalGrid = GameMonoSingleton<GridManager>.Instance.map[tempX, tempY];
                                    }
                                }

                                // No in-range cell beyond: the obstacle sits at the board edge, so
                                // the hop fails.
                                if (finalGrid == null)
                                {
                                    result = false;
                                }
                                else if (finalGrid.Load is KeyGrid || finalGrid.Load is StarGrid || finalGrid.Load == null)
                                {
                                    if (finalGrid.Load is KeyGrid)
                                    {
                                        ((KeyGrid) finalGrid.Load).Get(this);
                                    }
                                    else if (finalGrid.Load is StarGrid)
                                    {
                                        ((StarGrid) finalGrid.Load).Get(this);
                                    }

                                    int fromX = X;
                                    int fromY = Y;
                                    SetCoordinate(finalGrid.X, finalGrid.Y);
                                    self.SetLoad(null);
                                    finalGrid.SetLoad(this);
                                    SetNeighbor(finalGrid.Up, finalGrid.Down, finalGrid.Left, finalGrid.Right);
                                    result = true;
                                    OnCrossSceneCallBack.Invoke(fromX, fromY, this);
                                }
                                else
                                {
                                    result = false;
                                }
                            }
                            else
                            {
                                // The landing is recomputed by coordinates one step past nextGrid;
                                // because links join cells one coordinate apart, tempGrid is the
                                // same cell as nextGridNext.
                                if (nextGridNext.Load == null)
                                {
                                    int tempGridx = 0;
                                    int tempGridy = 0;
                                    GridChild tempGrid = null;

                                    if (dir == DIRECTION_LEFT)
                                    {
                                        tempGridx = nextGrid.X - 1;
                                        tempGridy = nextGrid.Y;

                                        if (tempGridx < 0)
                                        {
                                            result = false;
                                        }
                                        else
                                        {
                                            tempGrid = GameMonoSingleton<GridManager>.Instance.map[tempGridx, tempGridy];
                                        }
                                    }
                                    else if (dir == DIRECTION_RIGHT)
                                    {
                                        tempGridx = nextGrid.X + 1;
                                        tempGridy = nextGrid.Y;

                                        if (tempGridx > GameMonoSingleton<GridManager>.Instance.MaxX)
                                        {
                                            result = false;
                                        }
                                        else
                                        {
                                            tempGrid = GameMonoSingleton<GridManager>.Instance.map[tempGridx, tempGridy];
                                        }
                                    }
                                    else if (dir == DIRECTION_UP)
                                    {
                                        tempGridx = nextGrid.X;
                                        tempGridy = nextGrid.Y + 1;

                                        if (tempGridy > GameMonoSingleton<GridManager>.Instance.MaxY)
                                        {
                                            result = false;
                                        }
                                        else
                                        {
                                            tempGrid = GameMonoSingleton<GridManager>.Instance.map[tempGridx, tempGridy];
                                        }
                                    }
                                    else
                                    {
                                        tempGridx = nextGrid.X;
                                        tempGridy = nextGrid.Y - 1;

                                        if (tempGridy < 0)
                                        {
                                            result = false;
                                        }
                                        else
                                        {
                                            tempGrid = GameMonoSingleton<GridManager>.Instance.map[tempGridx, tempGridy];
                                        }
                                    }

                                    if (tempGrid == null)
                                    {
                                        result = false;
                                    }
                                    else
                                    {
                                        int fromX = X;
                                        int fromY = Y;
                                        SetCoordinate(tempGrid.X, tempGrid.Y);
                                        self.SetLoad(null);
                                        tempGrid.SetLoad(this);
                                        SetNeighbor(tempGrid.Up, tempGrid.Down, tempGrid.Left, tempGrid.Right);
                                        result = true;
                                        OnCrossSceneCallBack.Invoke(fromX, fromY, this);
                                    }
                                }


                                // Also reached after the empty-landing branch, but by then
                                // nextGridNext holds this piece, so the test is false there.
                                if (nextGridNext.Load is KeyGrid || nextGridNext.Load is StarGrid)
                                {
                                    if (nextGridNext.Load is KeyGrid)
                                    {
                                        ((KeyGrid) nextGridNext.Load).Get(this);
                                    }
                                    else if (nextGridNext.Load is StarGrid)
                                    {
                                        ((StarGrid) nextGridNext.Load).Get(this);
                                    }

                                    int fromX = X;
                                    int fromY = Y;
                                    SetCoordinate(nextGridNext.X, nextGridNext.Y);
                                    self.SetLoad(null);
                                    nextGridNext.SetLoad(this);
                                    SetNeighbor(nextGridNext.Up, nextGridNext.Down, nextGridNext.Left, nextGridNext.Right);
                                    result = true;
                                    OnCrossSceneCallBack.Invoke(fromX, fromY, this);
                                }
                            }
                        }

                        // A star or key on the neighbour is collected and entered as a plain step.
                        // nextLoad was read before any change, so this test never overlaps the hop
                        // branch above.
                        if (nextLoad is KeyGrid || nextLoad is StarGrid)
                        {
                            if (nextLoad is KeyGrid)
                            {
                                ((KeyGrid) nextLoad).Get(this);
                            }
                            else if (nextLoad is StarGrid)
                            {
                                ((StarGrid) nextLoad).Get(this);
                            }

                            int fromX = X;
                            int fromY = Y;
                            SetCoordinate(nextGrid.X, nextGrid.Y);
                            self.SetLoad(null);
                            nextGrid.SetLoad(this);
                            SetNeighbor(nextGrid.Up, nextGrid.Down, nextGrid.Left, nextGrid.Right);
                            result = true;
                            OnMoveCallBack.Invoke(fromX, fromY, this);
                        }
                    }
                }


                // Failed moves leave result false and raise no event, unlike the blue and red
                // moves.
                return (result);
            }
        }


        /// <summary>
        /// Null until the first BuildGrid call.
        /// </summary>
        public List<GridChild> CubeList
        {
            get { return cubeList; }
        }

        /// <summary>
        /// Writes each listed piece's name to the Unity console.
        /// </summary>
        private void ShowList()
        {
            for (int c = 0; c < cubeList.Count; c++)
            {
                Debug.Log("LIST :: " + cubeList[c].Name);
            }
        }

        /// <summary>
        /// Every piece currently on the board; pieces leave it through their Get or Disppear
        /// methods, and BlueRedChangeGrid.Change swaps entries. Created by the first BuildGrid
        /// call, so SetGridMoveTrigger and SetGridControlTrigger need at least one BuildGrid call
        /// before them.
        /// </summary>
        List<GridChild> cubeList = null;
        /// <summary>
        /// Indexed [x, y] and filled by BuildMap.
        /// </summary>
        GridChild[,] map = null;
        /// <summary>
        /// Inclusive maxima: with MaxY 7 and MaxX 4 the board is 5 columns by 8 rows, 40 cells. Set
        /// them before BuildMap; GetGrid and the move code read them on each call, so changing them
        /// later lets their bounds disagree with the array.
        /// </summary>
        public int MaxY = 7;
        public int MaxX = 4;

        public GridChild[,] Map
        {
            get { return map; }
        }

        /// <summary>
        /// Returns null for coordinates outside 0..MaxX or 0..MaxY, so GetGrid(5, 0) is null with
        /// MaxX 4.
        /// </summary>
        public GridChild GetGrid(int x, int y)
        {
            if (x > MaxX || x < 0)
            {
                return null;
            }

            if (y > MaxY || y < 0)
            {
                return null;
            }

            return map[x, y];
        }

        /// <summary>
        /// Builds the board in three passes: create every cell, link neighbours and apply each
        /// cell's border code, then drop one-sided links. Must run before BuildGrid, and raises
        /// OnBuildMapCallBack when done.
        /// </summary>
        public void BuildMap()
        {
            // Sized MaxX+1 by MaxY+1 because the maxima are inclusive.
            map = new GridChild[MaxX + 1, MaxY + 1];
            for (int x = 0; x < MaxX + 1; x++)
            {
                for (int y = 0; y < MaxY + 1; y++)
                {
                    map[x, y] = new GridChild(x, y, "Empty");
                }
            }

            // Links are filled only after all cells exist, so each neighbour lookup finds a
            // created cell.
            for (int x = 0; x < MaxX + 1; x++)
            {
                for (int y = 0; y < MaxY + 1; y++)
                {
                    int currentUp = y + 1;
                    int currentDown = y - 1;
                    int currentLeft = x - 1;
                    int currentRight = x + 1;

                    GridChild up = null;
                    GridChild down = null;
                    GridChild left = null;
                    GridChild right = null;

                    // Queried once per cell with its x and y.
                    int border = LevelConfig.BuildMapConfig(x, y);

                    if (currentUp <= MaxY)
                    {
                        up = map[x, currentUp];
                    }

                    if (currentDown >= 0)
                    {
                        down = map[x, currentDown];
                    }

                    if (currentLeft >= 0)
                    {
                        left = map[currentLeft, y];
                    }


                    if (currentRight <= MaxX)
                    {
                        right = map[currentRight, y];
                    }

                    // Each code clears the links its letters name; a code with no branch keeps all
                    // four.
                    if (border == BORDER_R)
                    {
                        right = null;
                    }
                    else if (border == BORDER_R_L)
                    {
                        right = null;
                        left = null;
                    }
                    else if (border == BORDER_L)
                    {
                        left = null;
                    }
                    else if (border == BORDER_D)
                    {
                        down = null;
                    }
                    else if (border == BORDER_D_L)
                    {
                        left = null;
                        down = null;
                    }
                    else if (border == BORDER_D_R)
                    {
                        right = null;
                        down = null;
                    }
                    else if (border == BORDER_U)
                    {
                        up = null;
                    }
                    else if (border == BORDER_U_L)
                    {
                        up = null;
                        left = null;
                    }
                    else if (border == BORDER_U_D)
                    {
                        up = null;
                        down = null;
                    }
                    else if (border == BORDER_U_R)
                    {
                        up = null;
                        right = null;
                    }
                    else if (border == BORDER_U_R_D)
                    {
                        up = null;
                        down = null;
                        right = null;
                    }
                    else if (border == BORDER_U_L_D)
                    {
                        up = null;
                        down = null;
                        left = null;
                    }
                    else if (border == BORDER_D_L_R)
                    {
                        right = null;
                        down = null;
                        left = null;
                    }
                    else if (border == BORDER_U_L_R)
                    {
                        up = null;
                        right = null;
                        left = null;
                    }
                    else if (border == BORDER_ALL)
                    {
                        up = null;
                        down = null;
                        left = null;
                        right = null;
                    }
                    
                    map[x, y].SetNeighbor(up, down, left, right);
                }
            }

            // Makes every link two-way: a link is kept only when the neighbour links back.
            // Example: if (2,3) has BORDER_R, its right is cut in the second pass; here (3,3)
            // finds its left pointing to (2,3), whose Right is null, and drops it too. Cells
            // changed earlier in this pass are read in their updated form, which gives the same
            // result in any visiting order.
            for (int x = 0; x < MaxX + 1; x++)
            {
                for (int y = 0; y < MaxY + 1; y++)
                {
                    GridChild up = null;
                    GridChild down = null;
                    GridChild left = null;
                    GridChild right = null;
                    up = map[x, y].Up;
                    down = map[x, y].Down;
                    left = map[x, y].Left;
                    right = map[x, y].Right;

                    if (up != null && up.Down == null)
                    {
                        up = null;
                    }

                    if (down != null && down.Up == null)
                    {
                        down = null;
                    }

                    if (left != null && left.Right == null)
                    {
                        left = null;
                    }

                    if (right != null && right.Left == null)
                    {
                        right = null;
                    }

                    map[x, y].SetNeighbor(up, down, left, right);
                }
            }

            // Raised after all links are final.
            OnBuildMapCallBack.Invoke();
        }

        public event GameAction OnBuildMapCallBack = GameEvent.CreateEvent();

        /// <summary>
        /// Places one piece of the exact given type on cell (x, y), copies that cell's links into
        /// it, raises OnLoadGridCallBack and adds it to cubeList. Types without a branch, including
        /// the base classes BlockGrid, KeyGrid and GridLock, place nothing.
        /// </summary>
        public void BuildGrid(int x, int y, Type type)
        {
            // GetGrid returns null outside the board, so x and y must be in range and BuildMap
            // must have run.
            GridChild grid = GetGrid(x, y);
            if (cubeList == null)
            {
                cubeList = new List<GridChild>();
            }

            // Type.Equals compares exact types, so a subclass is not matched by its base's branch.
            if (type.Equals(typeof(BlueGrid)))
            {
                BlueGrid blue = new BlueGrid(x, y, "Blue");
                grid.SetLoad(blue);
                blue.SetNeighbor(grid.Up, grid.Down, grid.Left, grid.Right);

                // Raised before the piece joins cubeList, while its ControlTrigger is still false.
                OnLoadGridCallBack.Invoke(blue);

                cubeList.Add(blue);
            }
            else if (type.Equals(typeof(StarGrid)))
            {
                StarGrid star = new StarGrid(x, y, "Star");
                grid.SetLoad(star);
                star.SetNeighbor(grid.Up, grid.Down, grid.Left, grid.Right);

                OnLoadGridCallBack.Invoke(star);

                cubeList.Add(star);
            }
            else if (type.Equals(typeof(BlockDontMoveGrid)))
            {
                BlockDontMoveGrid block = new BlockDontMoveGrid(x, y, "Block");
                grid.SetLoad(block);
                block.SetNeighbor(grid.Up, grid.Down, grid.Left, grid.Right);

                OnLoadGridCallBack.Invoke(block);

                cubeList.Add(block);
            }
            else if (type.Equals(typeof(RedGrid)))
            {
                RedGrid red = new RedGrid(x, y, "Red");
                grid.SetLoad(red);
                red.SetNeighbor(grid.Up, grid.Down, grid.Left, grid.Right);

                OnLoadGridCallBack.Invoke(red);

                cubeList.Add(red);
            }
            else if (type.Equals(typeof(BlockClickGrid)))
            {
                BlockClickGrid blockClick = new BlockClickGrid(x, y, "BlockClick");
                grid.SetLoad(blockClick);
                blockClick.SetNeighbor(grid.Up, grid.Down, grid.Left, grid.Right);

                OnLoadGridCallBack.Invoke(blockClick);

                cubeList.Add(blockClick);
            }
            else if (type.Equals(typeof(GoldenKeyGrid)))
            {
                GoldenKeyGrid goldenKey = new GoldenKeyGrid(x, y, "GoldenKey");
                grid.SetLoad(goldenKey);
                goldenKey.SetNeighbor(grid.Up, grid.Down, grid.Left, grid.Right);

                OnLoadGridCallBack.Invoke(goldenKey);

                cubeList.Add(goldenKey);
            }
            else if (type.Equals(typeof(GoldenLock)))
            {
                GoldenLock goldenLock = new GoldenLock(x, y, "GoldenLock");
                grid.SetLoad(goldenLock);
                goldenLock.SetNeighbor(grid.Up, grid.Down, grid.Left, grid.Right);

                OnLoadGridCallBack.Invoke(goldenLock);

                cubeList.Add(goldenLock);
            }
            else if (type.Equals(typeof(BlueLock)))
            {
                BlueLock blueLock = new BlueLock(x, y, "BlueLock");
                grid.SetLoad(blueLock);
                blueLock.SetNeighbor(grid.Up, grid.Down, grid.Left, grid.Right);

                OnLoadGridCallBack.Invoke(blueLock);

                cubeList.Add(blueLock);
            }
            else if (type.Equals(typeof(BlueKeyGrid)))
            {
                BlueKeyGrid blueKey = new BlueKeyGrid(x, y, "BlueKey");
                grid.SetLoad(blueKey);
                blueKey.SetNeighbor(grid.Up, grid.Down, grid.Left, grid.Right);

                OnLoadGridCallBack.Invoke(blueKey);

                cubeList.Add(blueKey);
            }
            else if (type.Equals(typeof(BlueRedChangeGrid)))
            {
                BlueRedChangeGrid changeButton = new BlueRedChangeGrid(x, y, "BlueRedChange");
                grid.SetLoad(changeButton);
                changeButton.SetNeighbor(grid.Up, grid.Down, grid.Left, grid.Right);

                OnLoadGridCallBack.Invoke(changeButton);

                cubeList.Add(changeButton);
            }
            else if (type.Equals(typeof(GreenGrid)))
            {
                GreenGrid greenGrid = new GreenGrid(x, y, "Green");
                grid.SetLoad(greenGrid);
                greenGrid.SetNeighbor(grid.Up, grid.Down, grid.Left, grid.Right);

                OnLoadGridCallBack.Invoke(greenGrid);

                cubeList.Add(greenGrid);
            }
        }

        public event GameAction<GridChild> OnLoadGridCallBack = GameEvent<GridChild>.CreateEvent();

        /// <summary>
        /// Sets ControlTrigger on every piece in cubeList, enabling or freezing all moves at once.
        /// </summary>
        public void SetGridMoveTrigger(bool trigger)
        {
            for (int c = 0; c < cubeList.Count; c++)
            {
                cubeList[c].SetCanControlTrigger(trigger);
            }
        }

        /// <summary>
        /// Sets ControlTrigger on each piece whose stored X and Y match; if none does, nothing
        /// changes.
        /// </summary>
        public void SetGridControlTrigger(int x, int y, bool trigger)
        {
            for (int c = 0; c < cubeList.Count; c++)
            {
                if (cubeList[c].X == x && cubeList[c].Y == y)
                {
                    cubeList[c].SetCanControlTrigger(trigger);
                }
            }
        }
    }
}
