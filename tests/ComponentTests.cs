using System;
using GameScript.Main.Anim;
using GameScript.Main.UI;
using GameScript.MainMenu.UI;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>The components that no scene of the start uses, each built on its own GameObject.</summary>
    public class ComponentTests
    {
        static GameObject Hidden(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        /// <summary>Open shows the root and plays the open clip; close plays the close clip and hides the root 0.6 s later.</summary>
        static void OpensAndClosesAfterClip(GameObject root, Animator anim, Action open, Action close)
        {
            open();
            Assert.True(root.activeSelf);
            Assert.Equal("LifeAlertOpen", anim.CurrentState);
            close();
            Assert.Equal("LifeAlertClose", anim.CurrentState);
            Harness.Wait(0.5f);
            Assert.True(root.activeSelf);
            Harness.Wait(0.2f);
            Assert.False(root.activeSelf);
        }

        [Fact]
        public void MainEffectAnimController_PlaysFramesAfter2s_ThenRepeatsAfter6s()
        {
            Engine.Reset();
            GameObject go = new GameObject("Effect");
            MainEffectAnimController effect = go.AddComponent<MainEffectAnimController>();
            effect.SelfSprite = go.AddComponent<SpriteRenderer>();
            effect.AnimSprites = new[] { new Sprite("a"), new Sprite("b"), new Sprite("c") };
            effect.UpdateTime = 0.1f;
            Harness.Wait(2f);
            Assert.Null(effect.SelfSprite.sprite);
            Harness.Wait(0.15f);
            Assert.Equal("a", effect.SelfSprite.sprite.name);
            Harness.Wait(0.2f);
            Assert.Equal("c", effect.SelfSprite.sprite.name);
            Harness.Wait(5.9f);
            Assert.Equal("c", effect.SelfSprite.sprite.name);
            Harness.Wait(0.2f);
            Assert.Equal("a", effect.SelfSprite.sprite.name);
        }

        [Fact]
        public void GameUIEnergyAlert_OpensAndClosesAfterItsClip()
        {
            Engine.Reset();
            GameUIEnergyAlert alert = new GameObject("EnergyAlert").AddComponent<GameUIEnergyAlert>();
            alert.UIEnergyAlert = Hidden("Root").transform;
            alert.UIEnergyAlertAnim = alert.gameObject.AddComponent<Animator>();
            OpensAndClosesAfterClip(alert.UIEnergyAlert.gameObject, alert.UIEnergyAlertAnim, alert.OpenEnergyAlert, alert.CloseEnergyAlert);
        }

        [Fact]
        public void MainMenuUIEnergyAlert_OpensAndClosesAfterItsClip()
        {
            Engine.Reset();
            MainMenuUIEnergyAlert alert = new GameObject("EnergyAlert").AddComponent<MainMenuUIEnergyAlert>();
            alert.Root = Hidden("Root").transform;
            alert.SelfAnim = alert.gameObject.AddComponent<Animator>();
            OpensAndClosesAfterClip(alert.Root.gameObject, alert.SelfAnim, alert.OpenRoot, alert.CloseRoot);
        }

        [Fact]
        public void GameUIHints_ShowsOnlyTheFirstLevelsHint()
        {
            Engine.Reset();
            GameUIHints hints = new GameObject("Hints").AddComponent<GameUIHints>();
            hints.Lv1Hints = Hidden("Lv1").transform;
            hints.OpenHints("lv2");
            Harness.Wait(0.1f);
            Assert.False(hints.Lv1Hints.gameObject.activeSelf);
            hints.OpenHints("lv1");
            Harness.Wait(0.1f);
            Assert.True(hints.Lv1Hints.gameObject.activeSelf);
        }
    }
}
