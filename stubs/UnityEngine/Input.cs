// Stand-in for Unity's Input: the host (or a test) sets the mouse position, mouse buttons and key presses between frames;
// the game polls them during the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Input
    {
        static readonly bool[] s_Held = new bool[3];
        static readonly bool[] s_PendingDown = new bool[3];
        static readonly bool[] s_PendingUp = new bool[3];
        static readonly bool[] s_Down = new bool[3];
        static readonly bool[] s_Up = new bool[3];
        static readonly HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

        /// <summary>Mouse position in screen pixels (host-settable).</summary>
        public static Vector3 mousePosition { get; set; }

        public static int touchCount => 0;

        /// <summary>Host side: press (held = true) or release a mouse button; the edge shows in the next frame.</summary>
        public static void SetMouseButton(int button, bool held)
        {
            if (button < 0 || button > 2 || s_Held[button] == held) return;
            s_Held[button] = held;
            if (held) s_PendingDown[button] = true;
            else s_PendingUp[button] = true;
        }

        /// <summary>Host side: GetKeyDown(key) is true for the next frame only.</summary>
        public static void PressKey(KeyCode key) => s_PendingKeys.Add(key);

        public static bool GetMouseButton(int button) => button >= 0 && button < 3 && (s_Held[button] || s_Down[button]);
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && s_Down[button];
        public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && s_Up[button];

        public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key);

        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                s_Down[i] = s_PendingDown[i];
                s_Up[i] = s_PendingUp[i];
                s_PendingDown[i] = s_PendingUp[i] = false;
            }
            s_KeysDown.Clear();
            s_KeysDown.UnionWith(s_PendingKeys);
            s_PendingKeys.Clear();
        }

        internal static void Reset()
        {
            for (int i = 0; i < 3; i++) s_Held[i] = s_PendingDown[i] = s_PendingUp[i] = s_Down[i] = s_Up[i] = false;
            s_PendingKeys.Clear();
            s_KeysDown.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
