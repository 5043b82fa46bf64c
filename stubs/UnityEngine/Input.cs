// Stand-in for the Unity engine API (Input, Touch, KeyCode): no devices; the host sets the mouse position and
// buttons, touches, virtual buttons and key presses (host setters are not Unity's).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public TouchPhase phase { get; internal set; }
        public int tapCount { get { return 1; } }
    }

    public sealed class Input
    {
        static Touch[] sTouches = new Touch[0];
        static readonly HashSet<string> sButtons = new HashSet<string>();
        static readonly HashSet<int> sMouseHeld = new HashSet<int>();
        static HashSet<KeyCode> sPending = new HashSet<KeyCode>(), sDown = new HashSet<KeyCode>();

        /// <summary>Settable by the host.</summary>
        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get { return (Touch[])sTouches.Clone(); } }
        public static int touchCount { get { return sTouches.Length; } }
        public static Touch GetTouch(int index) { return sTouches[index]; }
        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetButton(string buttonName) { return sButtons.Contains(buttonName); }
        public static bool GetKeyDown(KeyCode key) { return sDown.Contains(key); }
        public static bool GetMouseButton(int button) { return sMouseHeld.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return sDown.Contains(KeyCode.Mouse0 + button); }

        /// <summary>Host: the fingers now on the screen (none = all lifted).</summary>
        public static void SetTouches(params Vector2[] positions)
        {
            Touch[] old = sTouches;
            var t = new Touch[positions.Length];
            for (int i = 0; i < positions.Length; i++)
            {
                Vector2 delta = i < old.Length ? positions[i] - old[i].position : Vector2.zero;
                t[i] = new Touch
                {
                    fingerId = i, position = positions[i], deltaPosition = delta,
                    phase = i >= old.Length ? TouchPhase.Began : delta == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved
                };
            }
            sTouches = t;
        }

        /// <summary>Host: holds or releases a virtual button.</summary>
        public static void SetButton(string buttonName, bool down)
        {
            if (down) sButtons.Add(buttonName); else sButtons.Remove(buttonName);
        }

        /// <summary>Host: presses (GetMouseButtonDown true during the next frame only) or releases a mouse button.</summary>
        public static void SetMouseButton(int button, bool down)
        {
            if (down && sMouseHeld.Add(button)) PressKey(KeyCode.Mouse0 + button);
            if (!down) sMouseHeld.Remove(button);
        }

        /// <summary>Host: GetKeyDown(key) is true during the next frame only.</summary>
        public static void PressKey(KeyCode key) { sPending.Add(key); }

        internal static void BeginFrame()
        {
            HashSet<KeyCode> t = sDown;
            sDown = sPending;
            sPending = t;
            sPending.Clear();
        }

        // A touch is Began/Moved during the frame after SetTouches only, then Stationary.
        internal static void EndFrame()
        {
            sDown.Clear();
            for (int i = 0; i < sTouches.Length; i++)
            {
                sTouches[i].phase = TouchPhase.Stationary;
                sTouches[i].deltaPosition = Vector2.zero;
            }
        }

        internal static void Reset()
        {
            sTouches = new Touch[0];
            sButtons.Clear(); sMouseHeld.Clear(); sPending.Clear(); sDown.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
