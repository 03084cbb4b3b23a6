// Stand-in for the engine's script API: input, set by the host each frame (mouse, keys, touches, tilt).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { UpArrow, DownArrow, X, LeftShift }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch[] _touches = new Touch[0];
        static bool prevHeld, down, up;

        public static Vector3 mousePosition { get; set; }
        public static bool mouseHeld { get; set; }
        public static HashSet<KeyCode> keysHeld { get; set; } = new HashSet<KeyCode>();
        public static Touch[] touches { get => _touches; set => _touches = value ?? new Touch[0]; }
        public static int touchCount => _touches.Length;
        public static Vector3 acceleration { get; set; }
        public static bool multiTouchEnabled { get; set; }

        public static Touch GetTouch(int index) => _touches[index];
        public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
        /// <summary>
        /// Only button 0 is tracked; any other button index always reads false, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        // Button edges come from the change of mouseHeld since the previous frame.
        internal static void NextFrame()
        {
            down = mouseHeld && !prevHeld;
            up = !mouseHeld && prevHeld;
            prevHeld = mouseHeld;
        }

        internal static void Reset()
        {
            _touches = new Touch[0];
            prevHeld = down = up = mouseHeld = multiTouchEnabled = false;
            mousePosition = acceleration = Vector3.zero;
            keysHeld = new HashSet<KeyCode>();
        }
    }
}
