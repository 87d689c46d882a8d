/*
 * Plays real levels through Harness and checks the helper classes by their visible effect on the
 * board, the menu and the effects layer. Play boots the game, runs a second of frames and enters a
 * level through LevelTests. Moves are given to LevelTests.Act as "x,y,letter" strings. Board views
 * are found by their local position, which equals their cell, and by clone name, so the tests can
 * see where a view moved, which animator state it shows and how many copies exist.
 */
using GameScript.Global;
using GameScript.Main.Data;
using GameScript.Main.Map;
using GameScript.Main.Performance;
using GameScript.MainMenu;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// The project's own classes (GameFingerInput, GameObjectPool, OBJScale, OBJMove,
    /// MainCubeAnimController) through the jobs that use them.
    /// </summary>
    public class OwnClassTests
    {
        /// <summary>
        /// The parent of all board views, looked up again from the scene's MainPerformance on each
        /// use.
        /// </summary>
        static Transform Board => Harness.Find<MainPerformance>().GridControl;

        /// <summary>
        /// The piece loaded in the grid cell, null when the cell is empty.
        /// </summary>
        static GridManager.GridChild Piece(int x, int y) => GridManager.Instance.GetGrid(x, y).Load;

        /// <summary>The active view under the board at cell (x, y).</summary>
        static Transform ViewAt(int x, int y)
        {
            for (int i = 0; i < Board.childCount; i++)
            {
                Transform t = Board.GetChild(i);
                // Inactive children are skipped, since views that are done stay under the board,
                // deactivated.
                if (t.gameObject.activeSelf && t.localPosition == new Vector3(x, y, 0))
                {
                    return t;
                }
            }
            return null;
        }

        static int CountOnBoard(string name)
        {
            int n = 0;
            for (int i = 0; i < Board.childCount; i++)
            {
                // Active and inactive children are counted alike, so this gives how many copies
                // were ever made.
                n += Board.GetChild(i).name == name ? 1 : 0;
            }
            return n;
        }

        static void Play(int level)
        {
            Harness.Boot();
            Harness.Wait(1f);
            LevelTests.EnterLevel(level);
        }

        [Fact]
        public void Swipe_MovesPieceAndItsView_WithMoveAnimation()
        {
            Play(3);
            Transform view = ViewAt(2, 3);
            Animator anim = view.GetComponent<Animator>();

            // Moving left shifts both the grid piece and its view by one cell, and the animator
            // plays MoveLeft; the next move down reuses the same view.
            LevelTests.Act("2,3,L");
            Assert.IsType<GridManager.BlueGrid>(Piece(1, 3));
            Assert.Null(Piece(2, 3));
            Assert.Equal(new Vector3(1, 3, 0), view.localPosition);
            Assert.Equal("MoveLeft", anim.CurrentState);

            LevelTests.Act("1,3,D");
            Assert.Equal(new Vector3(1, 2, 0), view.localPosition);
            Assert.Equal("MoveDown", anim.CurrentState);
        }

        [Fact]
        public void TapOnLock_FailsWithoutKey_OpensWithKey()
        {
            Play(17);
            Transform lockView = ViewAt(1, 6);
            // Without a key the tap plays OpenLockFail and leaves the lock and its view in place,
            // yet the move count still reads 7 after this one action.
            LevelTests.Act("1,6,T");
            Assert.Equal("OpenLockFail", lockView.GetComponent<Animator>().CurrentState);
            Assert.IsType<GridManager.GoldenLock>(Piece(1, 6));
            Assert.True(lockView.gameObject.activeSelf);
            Assert.Equal(7, GameData.CurrentMoveCount);

            // Swiping the piece at 4,0 up picks up a key; the tap then removes the lock, hides its
            // view and spends the key, and all three actions each took a move, leaving 5.
            LevelTests.Act("4,0,U");
            Assert.Equal(1, GameData.GoldenKey);
            LevelTests.Act("1,6,T");
            Assert.Null(Piece(1, 6));
            Assert.False(lockView.gameObject.activeSelf);
            Assert.Equal(0, GameData.GoldenKey);
            Assert.Equal(5, GameData.CurrentMoveCount);
        }

        [Fact]
        public void PickedKey_CountsOnlyWhenItsFlyingEffectArrives()
        {
            Play(17);
            Transform effects = Harness.Find<MainPerformance>().EffectRoot;
            // The swipe is made directly so the waits can be timed: 0.2 s in, the key effect is
            // still flying and the key is not yet counted.
            Harness.Swipe(4, 0, 0);
            Assert.Null(Piece(4, 1));
            Harness.Wait(0.2f);
            Transform effect = effects.Find("GetKeyEffect(Clone)");
            OBJMove move = effect.GetComponent<OBJMove>();
            Assert.True(effect.gameObject.activeSelf);
            Assert.NotEqual(move.Target.position, effect.position);
            Assert.Equal(0, GameData.GoldenKey);

            // After another 0.5 s the effect has reached its target and been deactivated, and only
            // then is the key added.
            Harness.Wait(0.5f);
            Assert.Equal(1, GameData.GoldenKey);
            Assert.Equal(move.Target.position, effect.position);
            Assert.False(effect.gameObject.activeSelf);
        }

        [Fact]
        public void PickingLevel_PlaysPulse_ThenOpensConfirmAlertAtItsPeak()
        {
            Harness.Boot();
            Harness.Wait(1f);
            MainMenuSelectionButtonEvent menu = Harness.Find<MainMenuSelectionButtonEvent>();
            menu.GameStart();
            Harness.Wait(0.5f);
            Transform item = menu.ItemsScale[0].transform;
            GameObject alert = Harness.Find<GlobalAlertController>().AlertTransforms[AlertType.ToLevelAlert].gameObject;

            // At 0.1 s the first item is scaled above 1 while the alert is still closed, by 0.2 s
            // the alert is open, and at 0.4 s the scale is back to one.
            menu.ButtonDown(0);
            Harness.Wait(0.1f);
            Assert.True(item.localScale.x > 1f);
            Assert.False(alert.activeSelf);
            Harness.Wait(0.1f);
            Assert.True(alert.activeSelf);
            Harness.Wait(0.2f);
            Assert.Equal(Vector3.one, item.localScale);
        }

        [Fact]
        public void PooledViews_AreReusedAcrossMoves_CloseOfNothingIgnored()
        {
            Play(5);
            // A tap on an empty cell closes the (absent) glow: name "" and null, ignored.
            LevelTests.Act("0,0,T");
            Assert.Equal(6, GameData.CurrentMoveCount);

            LevelTests.Act("4,4,L");
            LevelTests.Act("3,4,U");
            Assert.Equal(2, GameData.CurrentScore);
            // Each move touched a blue (glow) and collected a star (effect): one object each, reused.
            Assert.Equal(1, CountOnBoard("BlueLight(Clone)"));
            Assert.Equal(1, CountOnBoard("StarEffect(Clone)"));
            // The one glow is inactive once the moves are over, and stays under the board for
            // reuse.
            Assert.False(Board.Find("BlueLight(Clone)").gameObject.activeSelf);
        }
    }
}
