/*
 * Drives the rewarded-video flow for energy through the harness, mostly booted as Android. Each
 * test opens either the global video alert through GlobalLogic.ButtonToPlayVideo or the no-energy
 * panel, which is reached by confirming a level with too little energy. It then presses the video
 * button through GlobalPerformance.OnPlayVideo or closes an award video through
 * TGSDK.AdCloseCallback. Assertions read which init or fail image is active, the energy in
 * GameData and in the saved energy file, and the scene number from GameSceneManager, where 1 is
 * the menu and 2 a level.
 */
using System.IO;
using GameCode.Scene;
using GameScript.Global;
using GameScript.Global.Logic;
using GameScript.Global.Performance;
using GameScript.Main.Data;
using GameScript.Main.GameEventControl;
using GameScript.MainMenu;
using TG;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// Rewarded video for energy: on Android through the ad SDK stand-in, which has no ad
    /// to show; a closed award video is the test's own TGSDK.AdCloseCallback call.
    /// </summary>
    public class AdTests
    {
        static GlobalPerformance Perf => Harness.Find<GlobalPerformance>();

        /// <summary>
        /// Reads the energy save under the data folder that Harness.Boot returns; the tests look
        /// for the zero-padded value, so 8 energy appears as "008".
        /// </summary>
        static string EnergyFile(string data) => File.ReadAllText(Path.Combine(data, "Persistent", "0.0.1", "PlayerEnergy.json"));

        /// <summary>
        /// Passes the award scene of the TGInterface found at call time; award false means the
        /// video closed before its reward, which leaves energy unchanged.
        /// </summary>
        static void CloseAwardVideo(bool award = true) => Together.TGSDK.AdCloseCallback(Harness.Find<TGInterface>().AwardADScene, "", award);

        /// <summary>Menu, level 1 picked with too little energy: the no-energy panel opens.</summary>
        static void OpenNoEnergyPanelInMenu(int energy)
        {
            Harness.Wait(1f);
            // Energy is set after boot and before the pick, so the confirm in ButtonToLevel checks
            // this value; callers pass 3, which the final assertion shows is too little for level
            // 1.
            GameData.SetEnergy(energy);
            MainMenuSelectionButtonEvent menu = Harness.Find<MainMenuSelectionButtonEvent>();
            menu.GameStart();
            Harness.Wait(0.5f);
            // Button 0 opens the level confirm alert, and ButtonToLevel on it opens the no-energy
            // panel in place of loading the level.
            menu.ButtonDown(0);
            Harness.Wait(0.5f);
            Harness.Find<GlobalAlertController>().ButtonToLevel();
            Harness.Wait(0.1f);
            Assert.True(Perf.PlayVideoAlert.gameObject.activeSelf);
        }

        [Fact]
        public void PlayVideo_NoAdToShow_ShowsFailureTextOnAlertAndPanel_GrantsNothing()
        {
            // The first half uses the global video alert, whose images are
            // AlertPlayVideoAlertImgInit and AlertPlayVideoAlertImgFail; the second half uses the
            // no-energy panel, whose images are PlayVideoAlertInitImg and PlayVideoAlertFailImg.
            Harness.Boot(RuntimePlatform.Android);
            Harness.Wait(1f);
            GameData.SetEnergy(40);
            Harness.Find<GlobalLogic>().ButtonToPlayVideo();
            Harness.Wait(0.1f);
            Assert.True(Harness.Find<GlobalAlertController>().AlertTransforms[GlobalAlertController.PLAY_VIDEO_ALERT].gameObject.activeSelf);
            Assert.True(Perf.AlertPlayVideoAlertImgInit.gameObject.activeSelf);

            // With no ad to show on Android, the button swaps the init image for the fail image
            // and leaves energy at 40.
            Perf.OnPlayVideo();
            Harness.Wait(0.5f);
            Assert.False(Perf.AlertPlayVideoAlertImgInit.gameObject.activeSelf);
            Assert.True(Perf.AlertPlayVideoAlertImgFail.gameObject.activeSelf);
            Assert.Equal(40, GameData.Energy);

            // The alert is closed first so the menu route that follows starts with no alert open.
            Harness.Find<GlobalAlertController>().OnCloseAlert();
            OpenNoEnergyPanelInMenu(3);
            Assert.True(Perf.PlayVideoAlertInitImg.gameObject.activeSelf);
            Perf.OnPlayVideo();
            Harness.Wait(0.5f);
            Assert.True(Perf.PlayVideoAlertFailImg.gameObject.activeSelf);
            Assert.False(Perf.PlayVideoAlertInitImg.gameObject.activeSelf);
            Assert.True(Perf.PlayVideoAlert.gameObject.activeSelf);
            Assert.Equal(3, GameData.Energy);
            // The panel stays open and the game stays on the menu scene.
            Assert.Equal(1, GameSceneManager.Current);
        }

        [Fact]
        public void AwardVideoClosed_InMenu_AddsFiveSavesAndEntersLevel()
        {
            string data = Harness.Boot(RuntimePlatform.Android);
            OpenNoEnergyPanelInMenu(3);

            // Closed before its award: no energy, the panel stays, no level.
            CloseAwardVideo(false);
            Assert.Equal(3, GameData.Energy);
            Harness.Wait(1f);
            Assert.True(Perf.PlayVideoAlert.gameObject.activeSelf);
            Assert.Equal(1, GameSceneManager.Current);

            // A full award adds five: 3 becomes 8 at once, saved as "008", and the panel closes.
            CloseAwardVideo();
            Assert.Equal(8, GameData.Energy);
            Assert.Contains("\"008\"", EnergyFile(data));
            Assert.False(Perf.PlayVideoAlert.gameObject.activeSelf);
            Harness.Wait(1f);
            // A second later the award has entered the level that was picked, level 0, and energy
            // reads 3 again: 8 minus the 5 the entry spends.
            Assert.Equal(2, GameSceneManager.Current);
            Assert.Equal(0, GameData.SelectionLevel);
            Assert.Equal(3, GameData.Energy);
        }

        [Fact]
        public void AwardVideoClosed_InLevel_AddsFiveAndRestartsLevel()
        {
            string data = Harness.Boot(RuntimePlatform.Android);
            Harness.Wait(1f);
            LevelTests.EnterLevel(3);
            GameEventControl before = GameEventControl.Instance;
            GameData.SetEnergy(2);
            // With only 2 energy, a restart opens the no-energy panel and keeps the same
            // GameEventControl, so no reload has happened yet.
            before.ResetGame();
            Harness.Wait(0.1f);
            Assert.True(Perf.PlayVideoAlert.gameObject.activeSelf);
            Assert.Same(before, GameEventControl.Instance);

            // The award raises 2 to 7 and saves "007".
            CloseAwardVideo();
            Assert.Equal(7, GameData.Energy);
            Assert.Contains("\"007\"", EnergyFile(data));
            Harness.Wait(0.5f);
            Assert.False(Perf.PlayVideoAlert.gameObject.activeSelf);
            // A new GameEventControl instance shows the level was reloaded, still in scene 2, and
            // energy is back to 2: 7 minus the 5 the restart spends.
            Assert.NotSame(before, GameEventControl.Instance);
            Assert.Equal(2, GameSceneManager.Current);
            Assert.Equal(2, GameData.Energy);
        }

        [Fact]
        public void EditorPlatform_VideoButtonsOnlyLog()
        {
            // Boot without a platform argument, the case the test name calls the editor, where
            // neither video button changes an image.
            Harness.Boot();
            OpenNoEnergyPanelInMenu(3);
            Perf.OnPlayVideo();
            Harness.Wait(0.5f);
            Assert.True(Perf.PlayVideoAlertInitImg.gameObject.activeSelf);
            Assert.False(Perf.PlayVideoAlertFailImg.gameObject.activeSelf);

            // The panel is closed before the global alert is opened, so the second check runs on
            // the alert alone; energy and scene stay unchanged throughout.
            Perf.OnCloseNoEnoughEnergy();
            Harness.Find<GlobalLogic>().ButtonToPlayVideo();
            Harness.Wait(0.5f);
            Perf.OnPlayVideo();
            Harness.Wait(0.5f);
            Assert.True(Perf.AlertPlayVideoAlertImgInit.gameObject.activeSelf);
            Assert.False(Perf.AlertPlayVideoAlertImgFail.gameObject.activeSelf);
            Assert.Equal(3, GameData.Energy);
            Assert.Equal(1, GameSceneManager.Current);
        }

        [Fact]
        public void TGTest_InitsOnStart_ShowAwardReportsFailure()
        {
            Harness.Boot(RuntimePlatform.Android);
            Harness.Wait(1f);
            // Banners are cleared after boot, so the check below can only pass if the new TGTest
            // registered the banner scene itself.
            Together.TGSDK.Banners.Clear();
            TGTest test = new GameObject("TGTest").AddComponent<TGTest>();
            // The short wait lets the new component start.
            Harness.Wait(0.1f);
            Assert.True(Together.TGSDK.Banners.ContainsKey(Harness.Find<TGInterface>().BannerADScene));

            // ShowAward has no ad to show either, and the failure shows on the global alert image
            // without any wait.
            test.ShowAward();
            Assert.True(Perf.AlertPlayVideoAlertImgFail.gameObject.activeSelf);
        }
    }
}
