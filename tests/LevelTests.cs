/*
 * Replays each level's recorded moves through the harness input and checks the outcome. Solutions
 * parses the move file into lists keyed by level, EnterLevel loads a level by its 0-based
 * selection index, and Act turns one move into a tap or a swipe followed by a second of frames.
 * The test boots once, then plays levels 1 to 100 in turn, sharing one engine and the static
 * GameData between levels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GameScript.Main.Data;
using GameScript.Main.GameEventControl;
using UnityEngine;
using GameCode.Scene;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// Every level builds and is won by its move list in Data/LevelSolutions.txt, replayed as
    /// swipes and taps through PlayerControl, with the level's tutorial running.
    /// </summary>
    public class LevelTests
    {
        static Dictionary<int, string[]> Solutions()
        {
            var result = new Dictionary<int, string[]>();
            foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Data", "LevelSolutions.txt")))
            {
                if (line.StartsWith("#") || line.Trim().Length == 0)
                {
                    continue;
                }
                string[] parts = line.Split(':');
                // A line "3: 0,6,D 2,3,L" gives key 3 and the list ["0,6,D", "2,3,L"]; a repeated
                // level number keeps the later line.
                result[int.Parse(parts[0])] = parts[1].Trim().Split(' ');
            }
            return result;
        }

        /// <summary>Plays one action "x,y,D" (D = U/D/L/R swipe, T tap), then waits for its effects.</summary>
        internal static void Act(string action)
        {
            string[] p = action.Split(',');
            int x = int.Parse(p[0]);
            int y = int.Parse(p[1]);
            if (p[2] == "T")
            {
                Harness.Tap(x, y);
            }
            else
            {
                // "UDLR".IndexOf maps U, D, L and R to 0 to 3, the direction codes Harness.Swipe
                // expects.
                Harness.Swipe(x, y, "UDLR".IndexOf(p[2]));
            }
            Harness.Wait(1f);
        }

        /// <summary>Loads level N (1-based) in the game scene and waits out the ready-go.</summary>
        internal static void EnterLevel(int level)
        {
            GameData.SetEnergy(GameData.MaxEnergy);
            // Selection is 0-based, so level 1 is index 0.
            GameData.SetSelectionLevel(level - 1);
            GameSceneManager.Load(GameSceneManager.Current, 2);
            Harness.Wait(2.5f);
        }

        [Fact]
        public void EveryLevelIsWonByItsMoveList()
        {
            Harness.Boot();
            Harness.Wait(1f);
            var solutions = Solutions();
            var failed = new List<string>();
            for (int level = 1; level <= 100; level++)
            {
                EnterLevel(level);
                bool won = false;
                GameEventControl.Instance.OnGameWinCallBack += () => won = true;
                // The target is read before any move, and a level passes only if it is won with
                // the score exactly at that target.
                int maxScore = GameData.MaxScore;
                foreach (string action in solutions[level])
                {
                    if (won)
                    {
                        break;
                    }
                    Act(action);
                }
                if (!won || maxScore == 0 || GameData.CurrentScore != maxScore)
                {
                    failed.Add(level + " (score " + GameData.CurrentScore + "/" + maxScore + ", moves left " + GameData.CurrentMoveCount + ")");
                }
            }
            // Failures are gathered rather than asserted at once, so one run lists every failing
            // level with its score and moves left.
            Assert.Empty(failed);
        }
    }
}
