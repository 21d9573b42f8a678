// Stand-in for UnityEngine.Input and KeyCode: key presses given by the player (PressKey) for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        F6 = 287,
        F7 = 288,
        F8 = 289,
        F9 = 290,
        F10 = 291,
        F11 = 292,
        F12 = 293,
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        // GetKeyDown(key) is true during the next frame only.
        public static void PressKey(KeyCode key)
        {
            lock (s_Pressed)
            {
                s_Pressed.Add(key);
            }
        }

        internal static void BeginFrame()
        {
            lock (s_Pressed)
            {
                s_Down = new HashSet<KeyCode>(s_Pressed);
                s_Pressed.Clear();
            }
        }

        internal static void EndFrame()
        {
            s_Down = new HashSet<KeyCode>();
        }
    }
}
