// Stand-in for Lean Touch (Carlos Wilkes, namespace Lean.Touch): turns touch (or mouse) input into
// finger events. On each EngineHost.PreUpdate it reads UnityEngine.Input and raises OnFingerDown on the
// first frame a finger is down, OnFingerSet on every frame it is down (the first included) and
// OnFingerUp on the frame it is released. The static events work whether or not a LeanTouch object is
// in the scene; one finger (index 0) is tracked, as the host only simulates one.
using System;
using UnityEngine;

namespace Lean.Touch
{
    public class LeanFinger
    {
        public int Index;
        public Vector2 StartScreenPosition;
        public Vector2 LastScreenPosition;
        public Vector2 ScreenPosition;
        public bool Set;
        public bool LastSet;

        public bool Down => Set && !LastSet;

        public bool Up => !Set && LastSet;

        public bool IsOverGui => false;

        // The world point under the finger, distance in front of the camera (Camera.main when none is given).
        public Vector3 GetWorldPosition(float distance, Camera camera = null)
        {
            if (camera == null) camera = Camera.main;
            return camera.ScreenToWorldPoint(new Vector3(ScreenPosition.x, ScreenPosition.y, distance));
        }
    }

    public class LeanTouch : MonoBehaviour
    {
        public static event Action<LeanFinger> OnFingerDown;
        public static event Action<LeanFinger> OnFingerSet;
        public static event Action<LeanFinger> OnFingerUp;

        private static LeanFinger finger;

        static LeanTouch()
        {
            EngineHost.PreUpdate += Poll;
            EngineHost.OnReset += () => finger = null;
        }

        private static void Poll()
        {
            bool set;
            Vector2 position;
            if (Input.touchCount > 0)
            {
                UnityEngine.Touch touch = Input.GetTouch(0);
                position = touch.position;
                set = touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
            }
            else
            {
                position = Input.mousePosition;
                set = Input.GetMouseButton(0);
            }
            if (finger == null)
            {
                if (!set) return;
                finger = new LeanFinger { StartScreenPosition = position, ScreenPosition = position };
            }
            finger.LastSet = finger.Set;
            finger.Set = set;
            finger.LastScreenPosition = finger.ScreenPosition;
            finger.ScreenPosition = position;
            if (finger.Down) OnFingerDown?.Invoke(finger);
            if (set)
            {
                OnFingerSet?.Invoke(finger);
            }
            else
            {
                OnFingerUp?.Invoke(finger);
                finger = null;
            }
        }
    }
}
