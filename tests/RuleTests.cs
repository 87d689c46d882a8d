using System;
using System.Collections.Generic;
using System.Linq;
using GameScript.Main.Data;
using GameScript.Main.GameEventControl;
using GameScript.Main.Map;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// The board rules, played through PlayerControl swipes and taps (LevelTests.Act). Levels 8 and 3
    /// are used as they are; the other boards keep level 3's walls (left of (2,2); top and left of
    /// (2,5)) and are rebuilt with only the pieces a case needs (BuildMap + BuildGrid after the ready-go).
    /// </summary>
    public class RuleTests
    {
        static readonly Dictionary<char, Type> Types = new Dictionary<char, Type>
        {
            { 'b', typeof(GridManager.BlueGrid) }, { 'r', typeof(GridManager.RedGrid) }, { 'g', typeof(GridManager.GreenGrid) },
            { 's', typeof(GridManager.StarGrid) }, { 'x', typeof(GridManager.BlockDontMoveGrid) },
            { 't', typeof(GridManager.BlockClickGrid) }, { 'k', typeof(GridManager.GoldenKeyGrid) },
            { 'l', typeof(GridManager.GoldenLock) }, { 'K', typeof(GridManager.BlueKeyGrid) },
            { 'L', typeof(GridManager.BlueLock) }, { 'c', typeof(GridManager.BlueRedChangeGrid) },
        };

        static void Enter(int level)
        {
            Harness.Boot();
            Harness.Wait(1f);
            LevelTests.EnterLevel(level);
        }

        /// <summary>Level 3 after the ready-go, its board rebuilt with pieces "b00 s01 ..." (letter, x, y), 99 moves.</summary>
        static void Board(string pieces)
        {
            Enter(3);
            GridManager grid = GridManager.Instance;
            grid.CubeList.Clear();
            grid.BuildMap();
            foreach (string p in pieces.Split(' '))
            {
                grid.BuildGrid(p[1] - '0', p[2] - '0', Types[p[0]]);
            }
            grid.SetGridMoveTrigger(true);
            GameData.SetMaxScore(99);
            GameData.SetCurrentMoveCount(99);
        }

        /// <summary>Plays the actions, then the board as "b01 r23 ..." (column by column) and the moves spent.</summary>
        static string Play(params string[] actions)
        {
            foreach (string action in actions)
            {
                LevelTests.Act(action);
            }
            var cells = new List<string>();
            foreach (GridManager.GridChild cell in GridManager.Instance.Map)
            {
                if (cell.Load != null)
                {
                    cells.Add(Types.First(t => t.Value == cell.Load.GetType()).Key + "" + cell.X + cell.Y);
                }
            }
            return string.Join(" ", cells) + " spent " + (99 - GameData.CurrentMoveCount);
        }

        [Fact]
        public void BorderCodesWallBothSides()
        {
            Enter(8);
            var m = GridManager.Instance.Map;
            // Level 8: (4,6) code 1 (up), (0,3) 6 (down, left), (1,6) a (left), (1,5) 9 (right, left);
            // the neighbours across those sides have code 0.
            Assert.Null(m[4, 6].Up);
            Assert.Null(m[4, 7].Down);
            Assert.Null(m[0, 3].Down);
            Assert.Null(m[0, 2].Up);
            Assert.Null(m[1, 6].Left);
            Assert.Null(m[0, 6].Right);
            Assert.Null(m[1, 5].Right);
            Assert.Null(m[2, 5].Left);
            Assert.Same(m[2, 6], m[1, 6].Right);
            Assert.Same(m[1, 6], m[2, 6].Left);
            Assert.Same(m[0, 4], m[0, 3].Up);
        }

        [Fact]
        public void BlueStepsAndPushesOnePieceButNotTwoNorIntoAWallNorABlockOntoAStar()
        {
            Board("b00 b03 r13 b06 r16 x26 r22 b32 b44 x45 s46 s20 r30 b40");
            Assert.Equal("b01 b06 b13 r16 r20 r22 r23 x26 b30 b32 b44 x45 s46 spent 3",
                Play("0,0,U", "0,3,R", "0,6,R", "3,2,L", "4,4,U", "4,0,L"));
            Assert.Equal(1, GameData.CurrentScore);
        }

        [Fact]
        public void RedSlidesUntilAnObstacleOrAWallCollectingStars()
        {
            Board("r00 s02 s04 x07 r45 b10 r40");
            Assert.Equal("r06 x07 b10 r20 r25 spent 3", Play("0,0,U", "4,5,L", "4,0,L"));
            Assert.Equal(2, GameData.CurrentScore);
        }

        [Fact]
        public void GreenStepsAndHopsWallsAndObstaclesButNotOntoAPiece()
        {
            Board("g22 g46 g34 x24 s14 g00 x01 b02");
            Assert.Equal("g00 x01 b02 g12 g14 x24 g47 spent 3", Play("2,2,L", "4,6,U", "3,4,L", "0,0,U"));
            Assert.Equal(1, GameData.CurrentScore);
        }

        [Fact]
        public void ATouchMovesOnlyByItsOwnSwipe()
        {
            Board("r17 r37 x47");
            // The first swipe pushes into the top edge; the second comes within 0.3 s, its way blocked.
            Harness.Swipe(1, 7, 0);
            Harness.Swipe(3, 7, 3);
            Assert.Equal("r17 r37 x47 spent 0", Play());

            // On iPhone the direction comes from the drag: a later tap with no drag moves nothing.
            Board("b10 b30");
            UnityEngine.Application.platform = UnityEngine.RuntimePlatform.IPhonePlayer;
            Harness.Drag(100, 0, 110, 60);
            Harness.Wait(0.35f);
            Harness.Tap(3, 0);
            UnityEngine.Application.platform = UnityEngine.RuntimePlatform.WindowsEditor;
            Assert.Equal("b11 b30 spent 1", Play());
        }

        [Fact]
        public void EachLockOpensOnlyWithItsOwnKeyAndConsumesIt()
        {
            Board("b00 K01 k11 L45 L46 l47");
            Play("0,0,U", "4,7,T");
            Assert.Equal(1, GameData.BlueKey);
            Assert.Equal("b01 k11 L45 L46 l47 spent 1", Play());
            Assert.Equal("b11 L45 spent 4", Play("4,6,T", "4,5,T", "0,1,R", "4,5,T", "4,7,T"));
            Assert.Equal((0, 0), (GameData.GoldenKey, GameData.BlueKey));
        }

        [Fact]
        public void SwitchSwapsEveryBlueAndRedAndTapBlocksVanishOnTap()
        {
            Board("b00 b41 r23 c47 t44");
            // After the switch the piece at (0,0) is red: it slides up to the top.
            Assert.Equal("r07 b23 r41 c47 spent 3", Play("4,7,T", "4,4,T", "0,0,U"));
        }

        [Fact]
        public void MoveBudgetChecksTheWinBeforeTheLoss()
        {
            // Level 3: 5 moves, blues at (0,6) and (2,3), its one star at (1,2).
            foreach (bool win in new[] { true, false })
            {
                Enter(3);
                bool won = false, lost = false;
                GameEventControl.Instance.OnGameWinCallBack += () => won = true;
                GameEventControl.Instance.OnGameLoseCallBack += () => lost = true;
                Play("0,6,D", "0,5,U", "0,6,D", win ? "2,3,L" : "0,5,U");
                Assert.False(won || lost);
                Play(win ? "1,3,D" : "0,6,D");
                Assert.Equal((win, !win, 0), (won, lost, GameData.CurrentMoveCount));
            }
        }
    }
}
