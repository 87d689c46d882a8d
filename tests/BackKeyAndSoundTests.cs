/*
 * Presses Escape through the harness in each state the game can be in and checks where it leads.
 * In the menu it opens the quit alert; with alerts or panels open it closes the innermost one
 * first; in a level it opens the quit-level alert; after a loss or win it goes to the menu. Other
 * tests cover the level confirm alert, including a level that is still unlocking, and the music
 * and effects toggles with their saved file. Alerts, Menu, Shown and PanelOpen look objects up
 * again on every use, so they follow whichever scene is loaded. GameSceneManager.Current reads 1
 * for the menu and 2 for a level here.
 */
using System.IO;
using System.Linq;
using GameCode.Scene;
using GameScript.Global;
using GameScript.Global.Logic;
using GameScript.Global.Performance;
using GameScript.Main.Data;
using GameScript.Main.Player;
using GameScript.MainMenu;
using GameScript.MainMenu.UI;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// The back key's route in each state (ESCControlType), the level confirm alert
    /// (AlertType.ToLevelAlert) and the two sound toggles (AudioSetting).
    /// </summary>
    public class BackKeyAndSoundTests
    {
        static GlobalAlertController Alerts => Harness.Find<GlobalAlertController>();

        static MainMenuSelectionButtonEvent Menu => Harness.Find<MainMenuSelectionButtonEvent>();

        /// <summary>
        /// Both the alert root and the one alert must be active; otherwise a child left active
        /// under a hidden root would count as shown.
        /// </summary>
        static bool Shown(int alert) => Alerts.Root.gameObject.activeSelf && Alerts.AlertTransforms[alert].gameObject.activeSelf;

        static bool PanelOpen => Harness.Find<MainMenuUISelectLevel>().Root.gameObject.activeSelf;

        static void Back()
        {
            Harness.Key(KeyCode.Escape);
            Harness.Wait(0.5f);
        }

        static void OpenLevelPanel()
        {
            Harness.Boot();
            Harness.Wait(1f);
            Menu.GameStart();
            Harness.Wait(0.5f);
        }

        [Fact]
        public void Menu_BackOpensQuitAlert_BackOrNoCloses_YesQuits()
        {
            Harness.Boot();
            Harness.Wait(1f);
            // In the menu the first Escape opens the quit alert, and a second one closes it.
            Back();
            Assert.True(Shown(GlobalAlertController.QUIT_ALERT));
            Back();
            Assert.False(Alerts.Root.gameObject.activeSelf);
            // Back as the level panel opens: after No, the panel turns pages by swipe again.
            Menu.GameStart();
            // Escape comes right after GameStart with no wait, while the level panel is still
            // opening.
            Back();
            Alerts.No();
            Harness.Wait(0.5f);
            Assert.False(Alerts.Root.gameObject.activeSelf);
            // A leftward drag from x 800 to x 300 moves the panel to page 1, which shows that
            // swiping works again once the alert has closed.
            Harness.Drag(800, 900, 300, 900);
            Harness.Wait(0.5f);
            Assert.Equal(1, GameData.CurrentPageId);
            Back();
            Assert.True(Shown(GlobalAlertController.QUIT_ALERT));
            // Yes only sets the engine's quit request, and that flag is what the test can observe.
            Assert.False(Engine.QuitRequested);
            Alerts.Yes();
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void LevelPanel_BackClosesLevelAlertThenPanel()
        {
            OpenLevelPanel();
            Menu.ButtonDown(0);
            Harness.Wait(0.5f);
            // Button 0 opens the level confirm alert over the panel; Escape closes the alert first
            // and closes the panel only on the next press, without leaving the menu scene.
            Assert.True(Shown(GlobalAlertController.MAIN_MENU_ENERGY_ALERT));
            Back();
            Assert.False(Alerts.Root.gameObject.activeSelf);
            Assert.True(PanelOpen);
            Back();
            Assert.False(PanelOpen);
            Assert.Equal(1, GameSceneManager.Current);
        }

        [Fact]
        public void EnergyAlerts_BackClosesVideoAlert_NoEnergyPanelThenLevelAlert()
        {
            OpenLevelPanel();
            // 3 energy is too little for level 0, so confirming below opens the no-energy panel.
            GameData.SetEnergy(3);
            Harness.Find<GlobalLogic>().ButtonToPlayVideo();
            Harness.Wait(0.5f);
            Assert.True(Shown(GlobalAlertController.PLAY_VIDEO_ALERT));
            Back();
            Assert.False(Alerts.Root.gameObject.activeSelf);

            Menu.ButtonDown(0);
            Harness.Wait(0.5f);
            // The no-energy panel opens on top of the confirm alert; Escape closes the panel
            // first, then the alert, and leaves the level panel open.
            Alerts.ButtonToLevel();
            Harness.Wait(0.1f);
            Transform panel = Harness.Find<GlobalPerformance>().PlayVideoAlert;
            Assert.True(panel.gameObject.activeSelf);
            Back();
            Assert.False(panel.gameObject.activeSelf);
            Assert.True(Shown(GlobalAlertController.MAIN_MENU_ENERGY_ALERT));
            Back();
            Assert.False(Alerts.Root.gameObject.activeSelf);
            Assert.True(PanelOpen);
        }

        [Fact]
        public void InLevel_BackAsksToQuit_NoKeepsPlaying_YesGoesToMenu()
        {
            OpenLevelPanel();
            LevelTests.EnterLevel(3);
            Back();
            Assert.True(Shown(GlobalAlertController.QUIT_LEVEL_ALERT));
            // While the quit-level alert is open the player cannot move; closing it with Escape
            // gives input back.
            Assert.False(PlayerControl.Instance.CanInput);
            Back();
            Assert.False(Alerts.Root.gameObject.activeSelf);
            Assert.True(PlayerControl.Instance.CanInput);
            // The move is accepted, and a move count of 4 shows that play went on after the alert.
            LevelTests.Act("2,3,L");
            Assert.Equal(4, GameData.CurrentMoveCount);

            Back();
            Assert.True(Shown(GlobalAlertController.QUIT_LEVEL_ALERT));
            // From a level, Yes goes to the menu scene and leaves no alert open.
            Alerts.YesToMainMenu();
            Harness.Wait(0.5f);
            Assert.Equal(1, GameSceneManager.Current);
            Assert.False(Alerts.Root.gameObject.activeSelf);
        }

        [Fact]
        public void InLevel_AfterAnotherAlertCloses_BackAsksToQuit_YesGoesToLevelPanel()
        {
            OpenLevelPanel();
            LevelTests.EnterLevel(3);
            // A video alert opened and closed inside the level must hand Escape back to the level,
            // so the next press asks to quit again.
            Harness.Find<GlobalLogic>().ButtonToPlayVideo();
            Harness.Wait(0.5f);
            Back();
            Assert.False(Alerts.Root.gameObject.activeSelf);
            Back();
            Assert.True(Shown(GlobalAlertController.QUIT_LEVEL_ALERT));
            Alerts.YesToMainMenu();
            Harness.Wait(0.5f);
            Assert.Equal(1, GameSceneManager.Current);
            // Here the menu opens with the level panel shown.
            Assert.True(PanelOpen);
        }

        [Fact]
        public void AfterLossOrWin_BackGoesToMenu()
        {
            OpenLevelPanel();
            LevelTests.EnterLevel(3);
            // With one move left, the single move below loses the level, and Escape then goes
            // straight to the menu.
            GameData.SetCurrentMoveCount(1);
            LevelTests.Act("2,3,L");
            Back();
            Assert.Equal(1, GameSceneManager.Current);

            LevelTests.EnterLevel(3);
            // Two moves win level 3; two seconds later the level scene is still loaded, and Escape
            // goes to the menu from there as well.
            LevelTests.Act("2,3,L");
            LevelTests.Act("1,3,D");
            Harness.Wait(2f);
            Assert.Equal(2, GameSceneManager.Current);
            Back();
            Assert.Equal(1, GameSceneManager.Current);
        }

        [Fact]
        public void PickingOpenLevel_ConfirmAlertButtonEntersIt()
        {
            OpenLevelPanel();
            // Button 1 opens no alert, while button 0 shows the confirm alert, and its button
            // enters level 0.
            Menu.ButtonDown(1);
            Harness.Wait(0.5f);
            Assert.False(Alerts.Root.gameObject.activeSelf);
            Menu.ButtonDown(0);
            Harness.Wait(0.5f);
            Assert.True(Shown(GlobalAlertController.MAIN_MENU_ENERGY_ALERT));
            Alerts.ButtonToLevel();
            Harness.Wait(0.5f);
            Assert.Equal(2, GameSceneManager.Current);
            Assert.Equal(0, GameData.SelectionLevel);
            Assert.False(Alerts.Root.gameObject.activeSelf);
        }

        [Fact]
        public void StartWhileALevelUnlocks_DoesNothing_ThenEntersOnceOpen()
        {
            OpenLevelPanel();
            LevelTests.EnterLevel(3);
            LevelTests.Act("2,3,L");
            LevelTests.Act("1,3,D");
            Harness.Wait(2f);
            // After the win, a confirm pressed 0.3 s after picking button 3 does nothing while
            // that level is still unlocking: the alert stays and the scene is still the menu.
            Back();
            Menu.ButtonDown(3);
            Harness.Wait(0.3f);
            Alerts.ButtonToLevel();
            Harness.Wait(0.5f);
            Assert.Equal(1, GameSceneManager.Current);
            Assert.True(Shown(GlobalAlertController.MAIN_MENU_ENERGY_ALERT));

            // After another 1.5 s, the same button enters the level, with selection 3.
            Harness.Wait(1.5f);
            Alerts.ButtonToLevel();
            Harness.Wait(0.5f);
            Assert.Equal(2, GameSceneManager.Current);
            Assert.Equal(3, GameData.SelectionLevel);
        }

        [Fact]
        public void SoundToggles_FlipSaveAndApply()
        {
            string data = Harness.Boot();
            Harness.Wait(1f);
            string file = Harness.SaveFile(data, "AudioSetting.json");
            // The music is the one looping AudioSource; effects counts the non-looping sources
            // that are playing.
            AudioSource music = Object.FindObjectsOfType<AudioSource>().Single(s => s.loop);
            System.Func<int> effects = () => Object.FindObjectsOfType<AudioSource>().Count(s => !s.loop && s.isPlaying);
            Assert.True(music.isPlaying && !music.mute);

            Menu.BgmSetting();
            Harness.Wait(0.2f);
            Assert.Equal((int)AudioSetting.close, GameData.BGMStatus);
            // The saved pair holds music then effects, with "1" for closed: closing music writes
            // ["1","0"], and closing effects later writes ["0","1"].
            Assert.Contains("[\"1\",\"0\"]", File.ReadAllText(file));
            Assert.True(music.mute);
            Menu.BgmSetting();
            Harness.Wait(0.2f);
            // Reopening leaves the music playing and unmuted.
            Assert.Equal((int)AudioSetting.open, GameData.BGMStatus);
            Assert.True(music.isPlaying && !music.mute);

            Menu.OtherAudioSetting();
            Harness.Wait(2f);
            Assert.Equal((int)AudioSetting.close, GameData.OtherAudioStatus);
            Assert.Contains("[\"0\",\"1\"]", File.ReadAllText(file));
            Menu.ButtonDown(99); // a locked level: only the click sound
            // With effects closed the click starts no effect source; after reopening, the same
            // click starts one.
            Assert.Equal(0, effects());
            Menu.OtherAudioSetting();
            Harness.Wait(0.2f);
            Assert.Equal((int)AudioSetting.open, GameData.OtherAudioStatus);
            Assert.Contains("[\"0\",\"0\"]", File.ReadAllText(file));
            Menu.ButtonDown(99);
            Assert.Equal(1, effects());
        }
    }
}
