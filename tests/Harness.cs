using System;
using System.IO;
using UnityEngine;
using GameCode.Scene;
using GameScript.Main.Data;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace GameTests
{
    /// <summary>
    /// Drives the game as the start (play/) does: scenes from Scenes, frames of 1/60 s, mouse and keys.
    /// </summary>
    public static class Harness
    {
        public const float Frame = 1f / 60f;

        /// <summary>Fresh engine and save folder; loads scene 0 and runs one frame.</summary>
        public static string Boot(RuntimePlatform platform = RuntimePlatform.WindowsEditor, string data = null)
        {
            Engine.Reset();
            if (data == null)
            {
                data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            }
            Engine.DataPath = data;
            Application.platform = platform;
            // The game's static state outlives the engine: start it as a fresh process would.
            GameData.SetIsGaming(false);
            GameData.SetCurrentPageId(0);
            GameData.SetSelectionLevel(0);
            GameData.SetCurrentNeddOpenLockId(0);
            GameData.SetOpenAlert(false);
            Scenes.Register();
            GameSceneManager.Load(0, 0);
            Engine.Step(Frame);
            return data;
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / Frame));
            for (int i = 0; i < frames; i++)
            {
                Engine.Step(Frame);
            }
        }

        /// <summary>Mouse down at the pixel for one frame, up the next.</summary>
        public static void Click(float x, float y)
        {
            Input.SetMouse(new Vector3(x, y, 0), true);
            Engine.Step(Frame);
            Input.SetMouse(new Vector3(x, y, 0), false);
            Engine.Step(Frame);
        }

        /// <summary>Down at the first point, held to the second, up there.</summary>
        public static void Drag(float x1, float y1, float x2, float y2)
        {
            Input.SetMouse(new Vector3(x1, y1, 0), true);
            Engine.Step(Frame);
            Input.SetMouse(new Vector3(x2, y2, 0), true);
            Engine.Step(Frame);
            Input.SetMouse(new Vector3(x2, y2, 0), false);
            Engine.Step(Frame);
        }

        /// <summary>Taps board cell (x, y): cell (x, y) is at pixel (100x, 100y).</summary>
        public static void Tap(int x, int y)
        {
            Click(100 * x, 100 * y);
        }

        /// <summary>Swipes the piece on cell (x, y): dir 0 up, 1 down, 2 left, 3 right.</summary>
        public static void Swipe(int x, int y, int dir)
        {
            int dx = dir == 2 ? -50 : dir == 3 ? 50 : 0;
            int dy = dir == 0 ? 50 : dir == 1 ? -50 : 0;
            Drag(100 * x, 100 * y, 100 * x + dx, 100 * y + dy);
        }

        /// <summary>A key pressed for one frame.</summary>
        public static void Key(KeyCode key)
        {
            Input.PressKey(key);
            Engine.Step(Frame);
        }

        public static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        public static string SaveFile(string data, string name)
        {
            return Path.Combine(data, "StreamingAssets", "0.0.1", name);
        }
    }
}
