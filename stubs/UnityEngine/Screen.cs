// Stand-in for the Unity engine, written for this project; not Unity's code.
// Screen, Display, Application, Cursor, Debug, LayerMask.
using System;

namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Portrait = 1,
        Landscape = 3
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;

        /// <summary>Stored only.</summary>
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        /// <summary>
        /// Width and height change at once and the fullscreen flag is ignored; Unity applies the
        /// new resolution only when the current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
        }

        internal static void ResetAll()
        {
            width = 1080;
            height = 1920;
            orientation = ScreenOrientation.Portrait;
            autorotateToPortrait = true;
            autorotateToPortraitUpsideDown = true;
            autorotateToLandscapeLeft = true;
            autorotateToLandscapeRight = true;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    public class Display
    {
        public static Display main { get; } = new Display();

        /// <summary>Follows Screen.width.</summary>
        public int systemWidth
        {
            // Unlike Unity, where systemWidth and systemHeight report the display's native
            // resolution and SetResolution leaves them unchanged.
            get { return Screen.width; }
        }

        /// <summary>Follows Screen.height.</summary>
        public int systemHeight
        {
            get { return Screen.height; }
        }
    }

    public enum RuntimePlatform
    {
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public static class Application
    {
        /// <summary>WindowsEditor unless the host sets another.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;

        /// <summary>Stored only.</summary>
        public static int targetFrameRate { get; set; } = -1;

        public static string streamingAssetsPath
        {
            get { return Engine.DataPath + "/StreamingAssets"; }
        }

        public static string persistentDataPath
        {
            get { return Engine.DataPath + "/Persistent"; }
        }

        /// <summary>Asks the host to stop after this frame (Engine.QuitRequested).</summary>
        public static void Quit()
        {
            Engine.RequestQuit();
        }

        internal static void ResetAll()
        {
            platform = RuntimePlatform.WindowsEditor;
            targetFrameRate = -1;
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    /// <summary>Each call prints one line to standard output.</summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine(message);
        }
    }

    public struct LayerMask
    {
        /// <summary>Unity's built-in layer names; -1 for any other.</summary>
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "TransparentFX": return 1;
                case "Ignore Raycast": return 2;
                case "Water": return 4;
                case "UI": return 5;
                default: return -1;
            }
        }
    }
}
