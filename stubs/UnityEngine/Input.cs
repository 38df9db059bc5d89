// Stand-in for the Unity engine's input (UnityEngine.Input): keys and touches that the host injects, each for one frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        LeftShift = 304, Menu = 319, Mouse0 = 323, Mouse1 = 324
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> queuedDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly List<Touch> queuedTouches = new List<Touch>();
        private static Touch[] frameTouches = new Touch[0];

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; internal set; }
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => down.Count > 0;
        /// <summary>
        /// This is fixed at true here, while Unity reports whether the device has a touch screen.
        /// </summary>
        public static bool touchSupported => true;

        public static Touch[] touches => frameTouches.ToArray();
        public static int touchCount => frameTouches.Length;
        public static Touch GetTouch(int index) => frameTouches[index];

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        /// <summary>
        /// GetAxis and GetAxisRaw give 0 for any name, and GetButton and GetButtonDown give false,
        /// while Unity reads the axes and buttons set up in its Input Manager and throws for a name
        /// that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;
        public static bool GetButton(string buttonName) => false;
        public static bool GetButtonDown(string buttonName) => false;

        // The host queues a press: the key is down for the next frame and released on the one after.
        internal static void QueueKey(KeyCode key) => queuedDown.Add(key);

        internal static void QueueTouch(Touch touch) => queuedTouches.Add(touch);

        internal static void BeginFrame()
        {
            down.Clear();
            foreach (KeyCode k in queuedDown) { down.Add(k); held.Add(k); }
            queuedDown.Clear();
            frameTouches = queuedTouches.ToArray();
            queuedTouches.Clear();
        }

        internal static void EndFrame()
        {
            up.Clear();
            foreach (KeyCode k in held.Where(k => down.Contains(k)).ToList()) { held.Remove(k); up.Add(k); }
        }
    }
}
