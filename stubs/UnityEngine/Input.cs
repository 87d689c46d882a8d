// Stand-in for the Unity engine, written for this project; not Unity's code.
// Input fed by the host: mouse button 0 and keys pressed for one frame. The held button is the one touch.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        private static Vector3 mouse = Vector3.zero;
        private static bool held;
        private static bool down;
        private static bool up;
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition
        {
            get { return mouse; }
        }

        /// <summary>The host's one pointer: 1 while mouse button 0 is held, else 0.</summary>
        public static int touchCount
        {
            get { return held ? 1 : 0; }
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && held;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && up;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        /// <summary>
        /// Host: mouse position and whether button 0 is held. GetMouseButtonDown(0) is true in the
        /// next frame after held became true, GetMouseButtonUp(0) after it became false.
        /// </summary>
        public static void SetMouse(Vector3 position, bool isHeld)
        {
            mouse = position;
            if (isHeld && !held)
            {
                down = true;
            }
            if (!isHeld && held)
            {
                up = true;
            }
            held = isHeld;
        }

        /// <summary>Host: GetKeyDown(key) is true during the next Step only.</summary>
        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        internal static void ClearEdges()
        {
            down = false;
            up = false;
            keysDown.Clear();
        }

        internal static void ResetAll()
        {
            ClearEdges();
            held = false;
            mouse = Vector3.zero;
        }
    }
}
