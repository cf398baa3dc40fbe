// Stand-in for the Unity engine's Input (touches, mouse, keys), Touch, TouchPhase and KeyCode.
// The host feeds it: the state set by SimulateTouch/SimulateKeyDown applies to the next
// EngineHost.Step and is advanced after it (a held touch becomes Stationary, an ended one goes).
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static Touch s_Touch;
        private static bool s_Touching, s_MouseDown, s_MouseUp;
        private static readonly System.Collections.Generic.HashSet<KeyCode> s_KeysDown = new System.Collections.Generic.HashSet<KeyCode>();

        /// <summary>
        /// At most one touch ever exists here, the one fed by SimulateTouch; Unity reports every
        /// finger on the screen.
        /// </summary>
        public static int touchCount { get { return s_Touching ? 1 : 0; } }
        public static Touch[] touches { get { return s_Touching ? new[] { s_Touch } : new Touch[0]; } }
        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Only button 0 is ever pressed, and only through the simulated touch; Unity tracks each
        /// mouse button on its own.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
        public static bool GetMouseButton(int button) { return button == 0 && s_Touching && s_Touch.phase != TouchPhase.Ended && s_Touch.phase != TouchPhase.Canceled; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_MouseUp; }
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

        public static void SimulateTouch(Vector2 screenPosition, TouchPhase phase)
        {
            Vector2 delta = s_Touching && phase != TouchPhase.Began ? screenPosition - s_Touch.position : Vector2.zero;
            s_Touch = new Touch { position = screenPosition, deltaPosition = delta, phase = phase };
            s_Touching = true;
            mousePosition = screenPosition;
            if (phase == TouchPhase.Began) s_MouseDown = true;
            if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) s_MouseUp = true;
        }

        public static void SimulateKeyDown(KeyCode key) { s_KeysDown.Add(key); }

        internal static void EndFrame()
        {
            if (s_Touch.phase == TouchPhase.Ended || s_Touch.phase == TouchPhase.Canceled) s_Touching = false;
            else s_Touch = new Touch { position = s_Touch.position, phase = TouchPhase.Stationary };
            s_MouseDown = s_MouseUp = false;
            s_KeysDown.Clear();
        }

        internal static void Clear()
        {
            s_Touch = default;
            s_Touching = s_MouseDown = s_MouseUp = false;
            s_KeysDown.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
