// Stand-in for Lean Touch (Carlos Wilkes, namespace Lean.Touch): turns touch (or mouse) input into
// finger events. On each EngineHost.PreUpdate it reads UnityEngine.Input and raises OnFingerSet on
// every frame a finger is down and OnFingerUp on the frame it is released. The static events work
// whether or not a LeanTouch object is in the scene; one finger is tracked, as the host only
// simulates one (the Input stand-in mirrors it as the mouse).
using System;
using UnityEngine;

namespace Lean.Touch
{
    public class LeanFinger
    {
        public Vector2 ScreenPosition;

        // The world point under the finger, distance in front of the camera (Camera.main when none is given).
        public Vector3 GetWorldPosition(float distance, Camera camera = null)
        {
            if (camera == null) camera = Camera.main;
            return camera.ScreenToWorldPoint(new Vector3(ScreenPosition.x, ScreenPosition.y, distance));
        }
    }

    public class LeanTouch : MonoBehaviour
    {
        public static event Action<LeanFinger> OnFingerSet;
        public static event Action<LeanFinger> OnFingerUp;

        private static readonly LeanFinger finger = new LeanFinger();
        private static bool down;

        static LeanTouch()
        {
            EngineHost.PreUpdate += Poll;
            EngineHost.OnReset += () => down = false;
        }

        private static void Poll()
        {
            bool set = Input.GetMouseButton(0);
            if (!set && !down) return;
            down = set;
            finger.ScreenPosition = Input.mousePosition;
            if (set) OnFingerSet?.Invoke(finger);
            else OnFingerUp?.Invoke(finger);
        }
    }
}
