/*
 * Exercises the shared helpers in GameCode.Common and GameCode.Util through small hand-built
 * objects on a freshly reset engine. Most tests call a helper and then read back plain engine
 * state such as Screen, Cursor, Application.targetFrameRate or a transform. Frame-driven helpers
 * are checked by stepping the engine with a chosen delta and reading the result. A logging
 * GamePerformance subclass records its hooks so that the order of lifecycle calls can be compared
 * as a list.
 */
using System.Collections.Generic;
using GameCode.Common;
using GameCode.Util;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class LibraryTests
    {
        /// <summary>Logs the calls GamePerformance makes.</summary>
        public class LoggedPerformance : GamePerformance
        {
            /// <summary>
            /// The order of entries is what the lifecycle test compares; OnUpdate logs nothing, so
            /// stepping frames never adds entries.
            /// </summary>
            public readonly List<string> Log = new List<string>();

            protected override void OnInit() { Log.Add("init"); }
            protected override void OnEntry() { Log.Add("entry"); }
            protected override void OnUpdate() { }
            protected override void OnLeave() { Log.Add("leave"); }
            public override void RegisterAction() { Log.Add("register"); }
            public override void UnRegisterAction() { Log.Add("unregister"); }
        }

        [Fact]
        public void GameUtil_ArrayHelpers()
        {
            Engine.Reset();
            int[] a = { 1, 2 };
            int[] before = a;
            // Add and AddRange take the array by ref and replace it with a new, longer array, so
            // the old reference still holds 1, 2.
            GameUtil.Array.Add(ref a, 3);
            GameUtil.Array.AddRange(ref a, new[] { 2, 5 });
            Assert.Equal(new[] { 1, 2, 3, 2, 5 }, a);
            Assert.Equal(new[] { 1, 2 }, before);

            // Remove takes the last match; misses leave the array as it is.
            GameUtil.Array.Remove(ref a, 2);
            // Removing 2 from 1,2,3,2,5 drops the copy at index 3, leaving 1,2,3,5.
            Assert.Equal(new[] { 1, 2, 3, 5 }, a);
            // 9 is not present and index 4 is past the end of the four-item array, so neither call
            // changes anything or throws; RemoveAt(0) then drops the 1.
            GameUtil.Array.Remove(ref a, 9);
            GameUtil.Array.RemoveAt(ref a, 4);
            GameUtil.Array.RemoveAt(ref a, 0);
            Assert.Equal(new[] { 2, 3, 5 }, a);

            // Sort reorders the array in place with the given comparison, here descending, and
            // ForEach passes the index first and the value second.
            GameUtil.Array.Sort(a, (x, y) => y.CompareTo(x));
            List<string> seen = new List<string>();
            GameUtil.Array.ForEach(a, (int i, int v) => seen.Add(i + ":" + v));
            Assert.Equal(new[] { "0:5", "1:3", "2:2" }, seen);
        }

        [Fact]
        public void GameUtil_ListAndDictionaryHelpers()
        {
            Engine.Reset();
            List<string> seen = new List<string>();
            // ForeachList calls back in list order.
            GameUtil.Collection.ForeachList(new List<string> { "x", "y" }, s => seen.Add(s));
            Assert.Equal(new[] { "x", "y" }, seen);

            seen.Clear();
            // The walk is over a copy: a callback that removes each key still sees every pair.
            Dictionary<string, int> d = new Dictionary<string, int> { { "a", 1 }, { "b", 2 }, { "c", 3 } };
            GameUtil.Collection.ForeachDictionary(d, (string k, int v) => { seen.Add(k + v); d.Remove(k); });
            Assert.Equal(new[] { "a1", "b2", "c3" }, seen);
            Assert.Empty(d);
        }

        [Fact]
        public void GameUtil_TransformSetters()
        {
            Engine.Reset();
            Transform t = new GameObject("t").transform;
            t.localPosition = new Vector3(1, 2, 3);
            t.localScale = new Vector3(2, 2, 2);
            // Each setter changes one component and keeps the rest: position becomes 5,6,7, scale
            // Y stays 2, and Euler X stays 0.
            GameUtil.GameTransform.SetPositionX(t, 5);
            GameUtil.GameTransform.SetPositionY(t, 6);
            GameUtil.GameTransform.SetPositionZ(t, 7);
            GameUtil.GameTransform.SetScaleX(t, 3);
            GameUtil.GameTransform.SetScaleZ(t, 4);
            GameUtil.GameTransform.SetEulerAngleY(t, 90);
            GameUtil.GameTransform.SetEulerAngleZ(t, 30);
            Assert.Equal(new Vector3(5, 6, 7), t.localPosition);
            Assert.Equal(new Vector3(3, 2, 4), t.localScale);
            Assert.Equal(new Vector3(0, 90, 30), t.localEulerAngles);

            Transform parent = new GameObject("p").transform;
            parent.localPosition = new Vector3(10, 0, 0);
            // SetParent also resets the local transform: position and angles to zero and scale to
            // one, whatever they were before and wherever the parent sits.
            GameUtil.GameTransform.SetParent(t, parent);
            Assert.Same(parent, t.parent);
            Assert.Equal(Vector3.zero, t.localPosition);
            Assert.Equal(Vector3.one, t.localScale);
            Assert.Equal(Vector3.zero, t.localEulerAngles);
        }

        [Fact]
        public void GameResources_LookupsByKey()
        {
            Engine.Reset();
            GameObject cube = new GameObject("cube");
            AudioClip hit = new AudioClip("hit", 1f);
            AudioClip win = new AudioClip("win", 1f);
            GameResources res = new GameObject("res").AddComponent<GameResources>();
            res.Objects = new[] { new GameObjectDictionary { Key = "cube", Target = cube } };
            // Two entries share the key "hit", and the lookup must return the first one, hit, not
            // win.
            res.Audios = new[]
            {
                new AudioDictionary { Key = "hit", Clip = hit },
                new AudioDictionary { Key = "hit", Clip = win },
                new AudioDictionary { Key = "win", Clip = win },
            };
            Assert.Same(cube, res.GetObject("cube"));
            Assert.Same(hit, res.GetAudio("hit"));
            Assert.Same(win, res.GetAudio("win"));
            // An unknown key throws KeyNotFoundException instead of returning null.
            Assert.Throws<KeyNotFoundException>(() => res.GetObject("none"));
            Assert.Throws<KeyNotFoundException>(() => res.GetAudio("none"));
        }

        [Fact]
        public void GameScreen_ResolutionAndDirection()
        {
            Engine.Reset();
            // Before the platform is set to Android, a horizontal resolution sets the screen size
            // and the direction but leaves the orientation Portrait.
            GameScreen.SetResolution(GameScreen.Resolution.H16_9_1280x720);
            Assert.Equal(1280, Screen.width);
            Assert.Equal(720, Screen.height);
            Assert.Equal(GameScreen.Direction.Horizontal, GameScreen.CurrentDirection);
            Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);

            // On Android the direction also picks the orientation, and autorotation is allowed
            // only to the one matching side: landscape left when horizontal, portrait when
            // vertical.
            Application.platform = RuntimePlatform.Android;
            GameScreen.SetResolution(GameScreen.Resolution.H4_3_1024x768);
            Assert.Equal(GameScreen.Resolution.H4_3_1024x768, GameScreen.CurrentResolution);
            Assert.Equal(ScreenOrientation.Landscape, Screen.orientation);
            Assert.True(Screen.autorotateToLandscapeLeft);
            Assert.False(Screen.autorotateToLandscapeRight || Screen.autorotateToPortrait || Screen.autorotateToPortraitUpsideDown);
            GameScreen.SetResolution(GameScreen.Resolution.V16_9_810x1440);
            Assert.Equal(GameScreen.Direction.Vertical, GameScreen.CurrentDirection);
            Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
            Assert.True(Screen.autorotateToPortrait);
            Assert.False(Screen.autorotateToLandscapeLeft || Screen.autorotateToLandscapeRight || Screen.autorotateToPortraitUpsideDown);
        }

        [Fact]
        public void GameVersion_SetAndFormat()
        {
            Engine.Reset();
            // The parts are joined with dots and no zero padding, so 12 stays 12.
            GameVersion.SetVersion(1, 4, 12);
            Assert.Equal("1.4.12", GameVersion.CurrentVersion.ToString());
        }

        [Fact]
        public void GameTagAndLayer_GetLayer()
        {
            Engine.Reset();
            // The built-in UI layer is 5; an unknown name gives -1 instead of throwing.
            Assert.Equal(5, GameTagAndLayer.GetLayer("UI"));
            Assert.Equal(-1, GameTagAndLayer.GetLayer("NoSuchLayer"));
        }

        [Fact]
        public void GameMouseCursor_AppliesTriggerEveryFrame()
        {
            Engine.Reset();
            new GameObject("cursor").AddComponent<GameMouseCursor>();
            // With showing turned off, every frame forces Cursor.visible back to false, even after
            // other code sets it to true between frames.
            GameMouseCursor.Instance.SetShowTrigger(false);
            Engine.Step(0f);
            Assert.False(Cursor.visible);
            Cursor.visible = true;
            Engine.Step(0f);
            Assert.False(Cursor.visible);
        }

        [Fact]
        public void GameFPS_AveragesOverInterval()
        {
            Engine.Reset();
            GameFPS fps = new GameObject("fps").AddComponent<GameFPS>();
            float got = -1f;
            fps.OnRefreshCallBack += v => got = v;
            // Open takes the averaging interval in seconds and a target frame rate, which ends up
            // in Application.targetFrameRate.
            fps.Open(0.5f, 40);
            // The counter keeps running with time scale 0.
            Time.timeScale = 0f;
            for (int i = 0; i < 3; i++)
            {
                Engine.Step(0.125f);
            }
            Assert.Equal(-1f, got);
            // Four steps of 0.125 s reach the 0.5 s interval: 4 frames in 0.5 s gives 8 fps,
            // reported through OnRefreshCallBack, while the first three steps leave it at -1.
            Engine.Step(0.125f);
            Assert.Equal(8f, got);
            Assert.Equal(40, Application.targetFrameRate);
        }

        [Fact]
        public void GameAppconfig_OpensFPSByPlatform()
        {
            Engine.Reset();
            new GameObject("fps").AddComponent<GameFPS>();
            int refreshes = 0;
            GameFPS.Instance.OnRefreshCallBack += v => refreshes++;

            // On iPhone, Config leaves the counter closed, so a full second of stepping gives no
            // refresh.
            Application.platform = RuntimePlatform.IPhonePlayer;
            GameAppconfig.Config();
            Engine.Step(1f);
            Assert.Equal(0, refreshes);

            // On Android, Config opens it with a 0.5 s interval, a target of 40 and no on-screen
            // display, so one 0.5 s step yields one refresh.
            Application.platform = RuntimePlatform.Android;
            GameAppconfig.Config();
            Assert.Equal(0.5f, GameFPS.Instance.Interval);
            Assert.False(GameFPS.Instance.OpenShow);
            Engine.Step(0.5f);
            Assert.Equal(1, refreshes);
            Assert.Equal(40, Application.targetFrameRate);

            // In the Windows editor the display is switched on.
            Application.platform = RuntimePlatform.WindowsEditor;
            GameAppconfig.Config();
            Assert.True(GameFPS.Instance.OpenShow);
        }

        [Fact]
        public void GamePerformance_GoAndLeaveSplitByGlobalTag()
        {
            Engine.Reset();
            LoggedPerformance scene = new GameObject("scene").AddComponent<LoggedPerformance>();
            GameObject global = new GameObject("global");
            global.tag = "Global";
            LoggedPerformance glob = global.AddComponent<LoggedPerformance>();

            // The scene-wide Go adds init and entry for the untagged object after its first
            // register, and Leave adds unregister and leave; the object tagged Global is skipped
            // by both.
            GamePerformance.GoPerformance();
            GamePerformance.LeavePerformance();
            Assert.Equal(new[] { "register", "init", "entry", "unregister", "leave" }, scene.Log);
            Assert.Equal(new[] { "register" }, glob.Log);

            // Go registers the actions again after a Leave, and once only after Awake.
            GamePerformance.GoGlobalPerformance();
            GamePerformance.LeaveGlobalPerformance();
            GamePerformance.GoGlobalPerformance();
            // Each global Go adds unregister, register, init and entry, and Leave adds unregister
            // and leave, so the actions are registered only once at any time; the scene object
            // keeps its five entries.
            Assert.Equal(new[] { "register", "unregister", "register", "init", "entry", "unregister", "leave",
                "unregister", "register", "init", "entry" }, glob.Log);
            Assert.Equal(5, scene.Log.Count);
        }
    }
}
