/*
 * Checks UI pieces held by the start scene and the level scene: both energy alerts through one
 * shared routine, the level 1 hint and the timing of the sprite effect. The shared routine takes
 * an alert's root, animator and open and close actions, and checks the root's visibility and the
 * animator state around each action. All timing comes from Harness.Wait, so every check lands at a
 * known point after an action.
 */
using System;
using GameCode.Scene;
using GameScript.Main.Anim;
using GameScript.Main.UI;
using GameScript.MainMenu.UI;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>The hint, the two energy alerts and the sprite effect, as the scenes of the start hold them.</summary>
    public class ComponentTests
    {
        /// <summary>Open shows the root and plays the open clip; close plays the close clip and hides the root 0.6 s later.</summary>
        static void OpensAndClosesAfterClip(Transform root, Animator anim, Action open, Action close)
        {
            Assert.False(root.gameObject.activeSelf);
            open();
            Assert.True(root.gameObject.activeSelf);
            Assert.Equal("LifeAlertOpen", anim.CurrentState);
            close();
            Assert.Equal("LifeAlertClose", anim.CurrentState);
            // The 0.5 s and 0.2 s waits bracket the 0.6 s hide: the root is still shown at 0.5 s
            // and hidden by 0.7 s.
            Harness.Wait(0.5f);
            Assert.True(root.gameObject.activeSelf);
            Harness.Wait(0.2f);
            Assert.False(root.gameObject.activeSelf);
        }

        [Fact]
        public void MainMenuEnergyAlert_OpensWithItsClip_HidesAfterTheCloseClip()
        {
            Harness.Boot();
            Harness.Wait(1f);
            MainMenuUIEnergyAlert alert = Harness.Find<MainMenuUIEnergyAlert>();
            OpensAndClosesAfterClip(alert.Root, alert.SelfAnim, alert.OpenRoot, alert.CloseRoot);
        }

        [Fact]
        public void LevelEnergyAlert_OpensWithItsClip_HidesAfterTheCloseClip()
        {
            Harness.Boot();
            Harness.Wait(1f);
            LevelTests.EnterLevel(1);
            GameUIEnergyAlert alert = Harness.Find<GameUIEnergyAlert>();
            OpensAndClosesAfterClip(alert.UIEnergyAlert, alert.UIEnergyAlertAnim, alert.OpenEnergyAlert, alert.CloseEnergyAlert);
        }

        [Fact]
        public void LevelHint_OnlyLv1Opens_StaysUntilATouch()
        {
            Harness.Boot();
            Harness.Wait(1f);
            LevelTests.EnterLevel(1);
            GameUIHints hints = Harness.Find<GameUIHints>();
            // Only lv1 has a hint here: lv2 shows nothing, while lv1 is shown a second later and
            // stays until a touch at (540, 1500) hides it.
            hints.OpenHints("lv2");
            Harness.Wait(0.1f);
            Assert.False(hints.Lv1Hints.gameObject.activeSelf);
            hints.OpenHints("lv1");
            Harness.Wait(1f);
            Assert.True(hints.Lv1Hints.gameObject.activeSelf);
            Harness.Click(540, 1500);
            Assert.False(hints.Lv1Hints.gameObject.activeSelf);
        }

        [Fact]
        public void LevelEffect_PlaysItsFrames2sIn_ThenAgain6sLater()
        {
            Harness.Boot();
            Harness.Wait(1f);
            // Loads scene 2 straight from the current one, so the timing starts at this call.
            GameSceneManager.Load(GameSceneManager.Current, 2);
            Harness.Wait(1.9f);
            SpriteRenderer effect = Harness.Find<MainEffectAnimController>().SelfSprite;
            Assert.Null(effect.sprite);
            Harness.Wait(0.6f);
            // At 1.9 s no frame is set, and by 2.5 s the frame main_effect_3 shows; it still shows
            // at 8.4 s and has changed by 8.7 s, when the effect plays again.
            Assert.Equal("main_effect_3", effect.sprite.name);
            Harness.Wait(5.9f);
            Assert.Equal("main_effect_3", effect.sprite.name);
            Harness.Wait(0.3f);
            Assert.NotEqual("main_effect_3", effect.sprite.name);
        }
    }
}
