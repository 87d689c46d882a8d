/*
 * Boots the game through the test harness and plays it as a player would, using button handlers,
 * drags, taps, keys and timed waits, then checks the save files on disk, GameData values, active
 * UI objects and playing audio. Harness.Boot returns the save-data handle that SaveFile and a
 * later Boot(data:) take, so a test can edit the saves and restart on them. Write and Saved put
 * and read entries of a save file's {"Values":[...]} array, while Cell and Pages reduce board and
 * page state to one string for a single assert. Each Harness.Wait runs the game clock forward so
 * that scene loads, animations and stamina ticks finish before the asserts that depend on them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using GameCode.Common;
using GameCode.Scene;
using GameScript.Global;
using GameScript.Global.Logic;
using GameScript.Global.Performance;
using GameScript.Global.Performance.UI;
using GameScript.Main.Data;
using GameScript.Main.GameEventControl;
using GameScript.Main.Map;
using GameScript.Main.Performance;
using GameScript.Main.UI;
using GameScript.MainMenu;
using GameScript.MainMenu.UI;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>The start's jobs, each played through the scenes as a player would.</summary>
    public class StartTests
    {
        /// <summary>
        /// Replaces the whole save file with the values in order, e.g. ("CountDownTime", "30")
        /// gives {"Values":["30"]}; the values are pasted in between quotes unescaped.
        /// </summary>
        static void Write(string data, string name, params string[] values)
        {
            File.WriteAllText(Harness.SaveFile(data, name + ".json"), "{\"Values\":[\"" + string.Join("\",\"", values) + "\"]}");
        }

        /// <summary>
        /// Parses the file fresh on each call and returns entry index of Values; GetString throws
        /// if that entry is not a JSON string or null.
        /// </summary>
        static string Saved(string data, string name, int index = 0)
        {
            return JsonDocument.Parse(File.ReadAllText(Harness.SaveFile(data, name + ".json"))).RootElement.GetProperty("Values")[index].GetString();
        }

        /// <summary>
        /// True when any AudioSource in the scene is playing a clip with this name, e.g. "bg" for
        /// the menu music or "button" for a click.
        /// </summary>
        static bool Playing(string clip)
        {
            return UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip.name == clip);
        }

        /// <summary>The piece on cell (x, y), then the sprites of the views under GridControl standing there.</summary>
        static string Cell(int x, int y)
        {
            // The model side of the cell, whose Name is the first half of the result.
            GridManager.GridChild load = GridManager.Instance.GetGrid(x, y).Load;
            // Views are matched by local position, so this assumes the views sit at their cell
            // coordinates in grid units; Unity's Vector3 == allows a tiny tolerance.
            var views = Harness.Find<MainPerformance>().GridControl.GetComponentsInChildren<MainCubePerformance>()
                .Where(v => v.transform.localPosition == new Vector3(x, y, 0f)).Select(v => v.GetComponent<SpriteRenderer>().sprite.name);
            // An empty cell with no view left gives ":", and a tap block gives
            // "BlockClick:block_click".
            return (load == null ? "" : load.Name) + ":" + string.Join(",", views);
        }

        static string Pages()
        {
            GameObject[] pages = Harness.Find<MainMenuUISelectLevel>().Pages;
            // Active page indices, then the current page id; "1/1" means only page 1 is shown and
            // GameData agrees.
            return string.Join(",", Enumerable.Range(0, pages.Length).Where(i => pages[i].activeSelf)) + "/" + GameData.CurrentPageId;
        }

        [Fact]
        public void Start_WritesDefaults_RestoresOfflineStamina_PlaysMusic_ShowsMenu()
        {
            string data = Harness.Boot();
            // One frame is enough for the start to have written every default save file.
            Harness.Wait(Harness.Frame);
            foreach (string name in new[] { "Level", "PlayerEnergy", "QuitTime", "CountDownTime", "AudioSetting" })
            {
                Assert.True(File.Exists(Harness.SaveFile(data, name + ".json")), name);
            }
            // A fresh save starts at full energy, 50.
            Assert.Equal(50, GameData.Energy);

            // Restarts having quit the given seconds ago with that energy and 30 s left on the countdown.
            void RestartAfter(string energy, int secondsAway)
            {
                Write(data, "PlayerEnergy", energy);
                Write(data, "CountDownTime", "30");
                // QuitTime is saved as six strings (year, month, day, hour, minute, second),
                // formatted with the invariant culture so the digits do not depend on the
                // machine's locale.
                Write(data, "QuitTime", DateTime.Now.AddSeconds(-secondsAway).ToString("yyyy MM dd HH mm ss", CultureInfo.InvariantCulture).Split(' '));
                Harness.Boot(data: data);
                Harness.Wait(Harness.Frame);
            }

            // Quit 3 min 10 s ago with 10 energy: a point for each whole minute; the 10 s only shorten the 30 s countdown.
            RestartAfter("010", 190);
            Assert.Equal(13, GameData.Energy);
            // Energy is saved zero-padded to three digits.
            Assert.Equal("013", Saved(data, "PlayerEnergy"));
            // 30 − 10 = 20 s left; the lower bound of 19 leaves room for the clock to cross a
            // second between writing QuitTime and this read.
            Assert.InRange(GameData.GetEnergyTime, 19, 20);
            // 30 s left and 40 s away: a point, and the next one's minute has run for 10 s.
            RestartAfter("020", 40);
            // 40 s away: the first 30 s finish the countdown for one point, 20 + 1 = 21.
            Assert.Equal(21, GameData.Energy);
            // The new minute has already run for 10 s, so 60 − 10 = 50 s remain.
            Assert.InRange(GameData.GetEnergyTime, 49, 50);

            Harness.Wait(1f);
            // After a second, the menu shows with the music playing, scene 1 current, and the
            // level panel still closed.
            Assert.True(Playing("bg"));
            Assert.Equal(1, GameSceneManager.Current);
            Assert.True(Harness.Find<MainMenuSelectionButtonEvent>().EnterGame.gameObject.activeInHierarchy);
            Assert.False(Harness.Find<MainMenuUISelectLevel>().Root.gameObject.activeSelf);
        }

        [Fact]
        public void LevelPanel_OpensOnNewestLevelsPage_UnlocksNewLevels_TurnsPagesByButtonAndSwipe()
        {
            Harness.Boot();
            Harness.Wait(1f);
            for (int i = 0; i < 20; i++)
            {
                // Levels 1 to 20 (indices 0 to 19) are marked open before the panel is first
                // opened.
                GameData.LevelMessages[i].Status = 1;
            }
            Harness.Find<MainMenuSelectionButtonEvent>().GameStart();
            Harness.Wait(1f);
            Assert.True(Harness.Find<MainMenuUISelectLevel>().Root.gameObject.activeSelf);
            Assert.Equal("1/1", Pages());

            // Level 21 opened by a win: the next opening unlocks it with its animation, the older ones at once.
            GameData.LevelMessages[20].Status = 1;
            // The unlock pass runs when the panel opens, so the test goes back to the menu and
            // opens the panel again.
            Harness.Find<MainMenuSelectionButtonEvent>().BackToMainMenu();
            Harness.Wait(1f);
            MainMenuSelectionButtonEvent menu = Harness.Find<MainMenuSelectionButtonEvent>();
            menu.GameStart();
            Harness.Wait(1f);
            // The newly opened item plays the OpenLock animation with its hint still up, while the
            // older item 19 opens without any animation state.
            Assert.Equal("OpenLock", menu.Items[20].OpenLock.CurrentState);
            Assert.True(menu.Items[20].CloseHint.gameObject.activeSelf);
            Assert.Null(menu.Items[19].OpenLock.CurrentState);
            Assert.True(menu.Items[19].IsOpen);
            // One more second lets the animation end; item 21 stays closed because its Status was
            // never set.
            Harness.Wait(1f);
            Assert.True(menu.Items[20].IsOpen);
            Assert.False(menu.Items[20].CloseHint.gameObject.activeSelf);
            Assert.False(menu.Items[21].IsOpen);

            // Each page button and each horizontal drag turns exactly one page; each needs 0.5 s
            // before the pages settle.
            menu.ButtonDownNextPage();
            Harness.Wait(0.5f);
            Assert.Equal("2/2", Pages());
            menu.ButtonDownLastPage();
            Harness.Wait(0.5f);
            Assert.Equal("1/1", Pages());
            // Dragging from x 800 to x 300 (right to left) goes forward a page, and the reverse
            // drag goes back.
            Harness.Drag(800, 900, 300, 900);
            Harness.Wait(0.5f);
            Assert.Equal("2/2", Pages());
            Harness.Drag(300, 900, 800, 900);
            Harness.Wait(0.5f);
            Assert.Equal("1/1", Pages());
        }

        [Fact]
        public void EnterLevel_OpenOneByConfirmAlert_LockedOneOnlyClicks_LowEnergyOpensNoEnergyPanel()
        {
            string data = Harness.Boot();
            Harness.Wait(1f);
            MainMenuSelectionButtonEvent menu = Harness.Find<MainMenuSelectionButtonEvent>();
            GlobalAlertController alert = Harness.Find<GlobalAlertController>();
            menu.GameStart();
            Harness.Wait(1.5f);
            menu.ButtonDown(5); // level 6, locked
            // A locked level still plays the click sound, but after a second the alert root is
            // still hidden.
            Assert.True(Playing("button"));
            Harness.Wait(1f);
            Assert.False(alert.Root.gameObject.activeSelf);

            menu.ButtonDown(0);
            Harness.Wait(1f);
            // An open level first asks for confirmation with the ToLevelAlert.
            Assert.True(alert.AlertTransforms[AlertType.ToLevelAlert].gameObject.activeInHierarchy);
            // With 4 energy, confirming shows the video alert and loads no game scene.
            GameData.SetEnergy(4);
            alert.ButtonToLevel();
            Harness.Wait(1f);
            Assert.True(Harness.Find<GlobalPerformance>().PlayVideoAlert.gameObject.activeSelf);
            Assert.Null(Harness.Find<GameEventControl>());

            GameData.SetEnergy(50);
            alert.ButtonToLevel();
            Harness.Wait(1f);
            Assert.NotNull(Harness.Find<GameEventControl>());
            // Entering costs 5: 50 − 5 = 45, saved as "045".
            Assert.Equal(45, GameData.Energy);
            Assert.Equal("045", Saved(data, "PlayerEnergy"));
        }

        [Fact]
        public void Playing_TapBlockRedSlidePushKeyLock_MovesCountDown_BoardAndLabelsFollow()
        {
            Harness.Boot();
            Harness.Wait(1f);
            // Level 72: tap block (2,3); red (2,5) above star (2,2); blues (2,7) beside red (3,7) and (1,6) beside
            // golden key (0,6); golden locks (1,4) and (2,6). Each action below spends a move but the last.
            LevelTests.EnterLevel(72);
            GameUILevelAndMove labels = Harness.Find<GameUILevelAndMove>();
            Assert.Equal("72", labels.LevelLabel.text);
            Assert.Equal("9", labels.MoveLabel.text);
            // Model name, then the sprite of the view standing there.
            Assert.Equal("BlockClick:block_click", Cell(2, 3));

            LevelTests.Act("2,3,T");
            Assert.Equal(":", Cell(2, 3));
            // The red slides down past the star at (2,2) to the bottom edge, collecting it on the
            // way.
            LevelTests.Act("2,5,D");
            Assert.Equal(":", Cell(2, 5));
            Assert.Equal(":", Cell(2, 2));
            Assert.Equal("Red:red", Cell(2, 0));
            Assert.Equal(1, GameData.CurrentScore);
            // The blue steps right one cell and pushes the red from (3,7) to (4,7).
            LevelTests.Act("2,7,R");
            Assert.Equal("Blue:blue", Cell(3, 7));
            Assert.Equal("Red:red", Cell(4, 7));
            LevelTests.Act("1,6,L");
            Assert.Equal("Blue:blue", Cell(0, 6));
            Assert.Equal(1, GameData.GoldenKey);
            // Opening the lock spends the key, so the counter drops back to 0.
            LevelTests.Act("1,4,T");
            Assert.Equal(":", Cell(1, 4));
            Assert.Equal(0, GameData.GoldenKey);
            LevelTests.Act("2,6,T"); // no key left
            Assert.Equal("GoldenLock:golden_lock", Cell(2, 6));

            // 9 − 5 = 4, and the move label shows the same count.
            Assert.Equal(4, GameData.CurrentMoveCount);
            Assert.Equal("4", labels.MoveLabel.text);
        }

        [Fact]
        public void Playing_SwitchSwapsBlueAndRed_GreenHopsWall()
        {
            Harness.Boot();
            Harness.Wait(1f);
            // Level 51: blue (0,7), red (4,6) above star (4,5), switch (2,4).
            LevelTests.EnterLevel(51);
            // One tap on the switch swaps the colour of both the blue and the red.
            LevelTests.Act("2,4,T");
            Assert.Equal("Red:red", Cell(0, 7));
            Assert.Equal("Blue:blue", Cell(4, 6));
            // Now blue, the piece at (4,6) steps just one cell down onto the star instead of
            // sliding.
            LevelTests.Act("4,6,D");
            Assert.Equal("Blue:blue", Cell(4, 5));
            Assert.Equal(1, GameData.CurrentScore);

            // Level 81: a wall under (2, 1); the green steps to it, then hops the wall onto the star.
            LevelTests.EnterLevel(81);
            // The first move brings the green next to the wall; the second hops it.
            LevelTests.Act("2,2,D");
            Assert.Equal("Green:green", Cell(2, 1));
            LevelTests.Act("2,1,D");
            Assert.Equal("Green:green", Cell(2, 0));
            Assert.Equal(1, GameData.CurrentScore);
            Assert.Equal("4", Harness.Find<GameUILevelAndMove>().MoveLabel.text);
        }

        [Fact]
        public void Win_ShowsPanel_OpensAndSavesNextLevel_GivesEnergyBack_NextLoadsIt()
        {
            string data = Harness.Boot();
            Harness.Wait(1f);
            LevelTests.EnterLevel(3);
            // The blue at (2,3) moves left, then down from (1,3) onto level 3's only star, which
            // wins.
            LevelTests.Act("2,3,L");
            LevelTests.Act("1,3,D");
            Assert.True(Harness.Find<GameUIWinOrLose>().Win.gameObject.activeSelf);
            // The next level (index 3) is opened and its entry is saved in the Level file at index
            // 3.
            Assert.Equal(1, GameData.LevelMessages[3].Status);
            Assert.Equal("0_1", Saved(data, "Level", 3));
            // Entry's 5 energy is still spent when the win panel shows; 2 s later it is refunded
            // to 50 and saved.
            Assert.Equal(45, GameData.Energy);
            Harness.Wait(2f);
            Assert.Equal(50, GameData.Energy);
            Assert.Equal("050", Saved(data, "PlayerEnergy"));

            // Moving to level 4 charges the entry cost again, 50 − 5 = 45.
            Harness.Find<GameEventControl>().GameNextLevel();
            Harness.Wait(1f);
            Assert.Equal("4", Harness.Find<GameUILevelAndMove>().LevelLabel.text);
            Assert.False(Harness.Find<GameUIWinOrLose>().Win.gameObject.activeSelf);
            Assert.Equal(45, GameData.Energy);
        }

        [Fact]
        public void Lose_ShowsPanel_RetryCostsEnergy_BackToMenu()
        {
            string data = Harness.Boot();
            Harness.Wait(1f);
            LevelTests.EnterLevel(3);
            void Lose()
            {
                // Five moves shuttle the blue between (0,6) and (1,6) without reaching the star,
                // which uses up level 3's 5-move budget.
                foreach (string action in "0,6,R 1,6,L 0,6,R 1,6,L 0,6,R".Split(' '))
                {
                    LevelTests.Act(action);
                }
                Assert.True(Harness.Find<GameUIWinOrLose>().Lose.gameObject.activeSelf);
            }
            Lose();
            // A retry hides the lose panel, restores the 5 moves and pays the entry cost again: 50
            // − 5 − 5 = 40.
            Harness.Find<GameEventControl>().ResetGame();
            Harness.Wait(1f);
            Assert.False(Harness.Find<GameUIWinOrLose>().Lose.gameObject.activeSelf);
            Assert.Equal(5, GameData.CurrentMoveCount);
            Assert.Equal(40, GameData.Energy);
            Assert.Equal("040", Saved(data, "PlayerEnergy"));

            Harness.Wait(1.5f);
            Lose();
            // From the lose state, ChangeScene leaves the game scene and returns to the main menu.
            Harness.Find<GlobalAlertController>().ChangeScene();
            Harness.Wait(1f);
            Assert.Null(Harness.Find<GameEventControl>());
            Assert.NotNull(Harness.Find<MainMenuSelectionButtonEvent>());
        }

        [Fact]
        public void Stamina_OnePointAMinuteUpTo50_NumberAndFillShown_CountdownSaved()
        {
            string data = Harness.Boot();
            Harness.Wait(1f);
            Harness.Find<MainMenuSelectionButtonEvent>().GameStart();
            Harness.Wait(1f);
            GlobalUIEnergy energy = Harness.Find<GlobalUIEnergy>();
            Assert.True(energy.Root.gameObject.activeSelf);
            // Spending 2 from 50 leaves 48 and starts the refill countdown.
            GlobalLogic.Instance.OnMinEnergyNum(2);
            Assert.Equal("48", energy.EnergyNum.text);

            Harness.Wait(15.5f);
            // 15 s of a 60 s minute fills a quarter of the image, and the saved countdown is 60 −
            // 15 = 45.
            Assert.Equal(0.25f, energy.EnergyImg.fillAmount, 3);
            Assert.Equal("45", Saved(data, "CountDownTime"));
            // A loop tick drops its overshoot: at 60 frames a second the minute lasts 61 frames a tick.
            Harness.Wait(47f);
            // At 62.5 s in total the first point has arrived, even with the minute running
            // slightly long.
            Assert.Equal(49, GameData.Energy);
            Assert.Equal("49", energy.EnergyNum.text);
            // 130 s more covers the second point, reaching 50 with the image full.
            Harness.Wait(130f);
            Assert.Equal(50, GameData.Energy);
            Assert.Equal("50", energy.EnergyNum.text);
            Assert.Equal(1f, energy.EnergyImg.fillAmount);
        }

        [Fact]
        public void Fps_CounterOpenedAtLoading()
        {
            Harness.Boot();
            Harness.Wait(1f);
            Assert.True(GameFPS.Instance.OpenShow);
            Assert.Equal(0.5f, GameFPS.Instance.Interval);
            Assert.Equal(40, Application.targetFrameRate);
            // The measured rate follows the harness's 60 frames a second, not the target of 40.
            Assert.Equal(60f, GameFPS.Instance.FPS, 1);
        }

        [Fact]
        public void Quit_FromMenu_ByBackKeyAlertAndByCloseButton()
        {
            Harness.Boot();
            Harness.Wait(1f);
            // Escape opens the quit alert, and a quit is requested only once Yes is pressed.
            Harness.Key(KeyCode.Escape);
            Harness.Wait(0.5f);
            GlobalAlertController alert = Harness.Find<GlobalAlertController>();
            Assert.True(alert.AlertTransforms[GlobalAlertController.QUIT_ALERT].gameObject.activeInHierarchy);
            Assert.False(Engine.QuitRequested);
            alert.Yes();
            Assert.True(Engine.QuitRequested);

            Harness.Boot();
            Harness.Wait(1f);
            // The menu's close button requests a quit directly, with no alert.
            Harness.Find<MainMenuSelectionButtonEvent>().Close();
            Assert.True(Engine.QuitRequested);
        }
    }
}
