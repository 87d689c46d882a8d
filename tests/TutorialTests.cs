using System.Linq;
using GameScript.Global;
using GameScript.Main.Data;
using GameScript.Main.GameEventControl;
using GameScript.Main.Guide;
using GameScript.Main.Map;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// Each tutorial followed hint by hint to a win. A script is a list of tokens:
    /// "KMxy" the overlay shows step K (Lvs/LvN/StepK) with pointer M (U D L R swipe, C click, S clicks)
    /// and its hole over cell (x, y); "x,y,D" an action as in LevelTests.Act; "!x,y,D" an action that
    /// the guide's locks or direction limit refuse: the board, the keys and the moves stay as they were.
    /// </summary>
    public class TutorialTests
    {
        [Theory]
        [InlineData(1, "1C22 !2,2,T 2S22 !2,2,T 3U22 !2,2,D 2,2,U 4U23 2,3,U")]
        [InlineData(2, "1L32 !3,2,U 3,2,L 2L22 2,2,L 0,2,U 0,3,U")]
        [InlineData(4, "1L44 !3,4,L 4,4,L 2L34 3,4,L 2,4,D 2,3,D")]
        [InlineData(6, "1D26 !2,6,L 2,6,D 2D22 2,2,D 2,1,D")]
        [InlineData(7, "1R14 !2,4,R 1,4,R 2R24 2,4,R 4,4,U")]
        [InlineData(16, "1U20 !2,0,R 2,0,U 2C21 !2,1,T 3C25 2,5,T 4C21 !2,1,T 2,7,D")]
        [InlineData(31, "1L11 1,1,L 2C03 0,3,T 0,1,U")]
        [InlineData(51, "1C24 !0,7,D 2,4,T 2C07 !0,7,T 4,6,D 0,7,D")]
        [InlineData(71, "1C04 !1,0,U 0,4,T 2C05 !0,5,T 1,0,U 0,5,D 0,4,D")]
        [InlineData(81, "1D22 !2,5,D 2,2,D 2D21 2,1,D 3D25 2,5,D")]
        [InlineData(82, "1U24 !2,4,D 2,4,U 2U26 2,6,U 4,1,L")]
        public void TutorialIsFollowedHintByHintToAWin(int level, string script)
        {
            Harness.Boot();
            Harness.Wait(1f);
            Follow(level, script);
        }

        /// <summary>A guide left half way keeps no handler on the next scene's input.</summary>
        [Fact]
        public void TutorialLeftEarly_MenuTapsAndTheTutorialAgainStillWork()
        {
            Harness.Boot();
            Harness.Wait(1f);
            LevelTests.EnterLevel(1);
            Harness.Key(KeyCode.Escape);
            Harness.Wait(0.5f);
            Harness.Find<GlobalAlertController>().YesToMainMenu();
            Harness.Wait(1f);
            Harness.Click(540, 960);
            Follow(1, "1C22 2,2,T 2S22 2,2,T 3U22 2,2,U 4U23 2,3,U");
        }

        static void Follow(int level, string script)
        {
            LevelTests.EnterLevel(level);
            bool won = false;
            GameEventControl.Instance.OnGameWinCallBack += () => won = true;
            foreach (string token in script.Split(' '))
            {
                if (!token.Contains(','))
                {
                    AssertHint(level, token);
                    continue;
                }
                Assert.False(won);
                string before = Board();
                LevelTests.Act(token.TrimStart('!'));
                if (token[0] == '!')
                {
                    Assert.Equal(before, Board());
                }
            }
            Assert.True(won);
            Assert.Equal(GameData.MaxScore, GameData.CurrentScore);
        }

        static void AssertHint(int level, string hint)
        {
            GuideController guide = Harness.Find<GuideController>();
            Assert.NotNull(guide);
            Transform steps = guide.transform.parent.Find("Lvs/Lv" + level);
            var shown = Enumerable.Range(0, steps.childCount).Select(i => steps.GetChild(i).gameObject)
                .Where(g => g.activeSelf).Select(g => g.name);
            Assert.Equal(new[] { "Step" + hint[0] }, shown);

            int mode = "UDLRCS".IndexOf(hint[1]);
            Assert.True((mode < 4 ? guide.Finger : guide.Click).gameObject.activeSelf);
            Assert.Equal(new[] { "Up", "Down", "Left", "Right", "Click", "Clicks" }[mode],
                (mode < 4 ? guide.FingerAnim : guide.ClickAnim).CurrentState);

            // The hole (mesh vertices 4 and 3: its lower left and upper right corners, in the overlay's
            // space) is centred on the cell's canvas pixel (100x, 100y).
            var v = guide.Mesh.Positions;
            Vector3 centre = guide.transform.localPosition + (v[4] + v[3]) * 0.5f;
            Assert.Equal((100 * (hint[2] - '0'), 100 * (hint[3] - '0')), (Mathf.RoundToInt(centre.x), Mathf.RoundToInt(centre.y)));
            Assert.Equal(100, Mathf.RoundToInt(v[3].x - v[4].x));
        }

        static string Board()
        {
            return string.Join(" ", GridManager.Instance.CubeList) + " keys " + GameData.GoldenKey + "/" + GameData.BlueKey
                + " moves " + GameData.CurrentMoveCount;
        }
    }
}
