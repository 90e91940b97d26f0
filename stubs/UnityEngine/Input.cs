// Stand-in for Unity's Input: the host (or a test) sets the mouse position, mouse buttons and key presses between frames;
// the game polls them during the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, End = 279,
        Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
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
        static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();

        /// <summary>Mouse position in screen pixels (host-settable).</summary>
        public static Vector3 mousePosition { get; set; }

        public static int touchCount => 0;
        public static bool touchSupported => false;
        public static bool mousePresent => true;
        public static bool multiTouchEnabled { get; set; }

        /// <summary>Host side: press (held = true) or release a mouse button; the edge shows in the next frame.</summary>
        public static void SetMouseButton(int button, bool held)
        {
            if (button < 0 || button > 2 || s_Held[button] == held) return;
            s_Held[button] = held;
            if (held) s_PendingDown[button] = true;
            else s_PendingUp[button] = true;
        }

        /// <summary>Host side: GetKeyDown(key) (and GetKey) is true for the next frame only; GetKeyUp the frame after.</summary>
        public static void PressKey(KeyCode key) => s_PendingKeys.Add(key);

        public static bool GetMouseButton(int button) => button >= 0 && button < 3 && (s_Held[button] || s_Down[button]);
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && s_Down[button];
        public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && s_Up[button];

        public static bool GetKey(KeyCode key) => s_KeysDown.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_KeysUp.Contains(key);

        public static bool anyKey => s_KeysDown.Count > 0 || s_Held[0] || s_Held[1] || s_Held[2];
        public static bool anyKeyDown => s_KeysDown.Count > 0 || s_Down[0] || s_Down[1] || s_Down[2];

        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                s_Down[i] = s_PendingDown[i];
                s_Up[i] = s_PendingUp[i];
                s_PendingDown[i] = s_PendingUp[i] = false;
            }
            s_KeysUp.Clear();
            s_KeysUp.UnionWith(s_KeysDown);
            s_KeysDown.Clear();
            s_KeysDown.UnionWith(s_PendingKeys);
            s_PendingKeys.Clear();
        }

        internal static void Reset()
        {
            for (int i = 0; i < 3; i++) s_Held[i] = s_PendingDown[i] = s_PendingUp[i] = s_Down[i] = s_Up[i] = false;
            s_PendingKeys.Clear();
            s_KeysDown.Clear();
            s_KeysUp.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
