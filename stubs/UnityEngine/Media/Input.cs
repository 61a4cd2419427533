// Stand-in for Unity's UnityEngine.Input: no keyboard, mouse or touch of its own. The pointer is down only while
// PlayerLoop.Tap/Drag deliver a touch, at the tapped object's position.
namespace UnityEngine
{
    public static class Input
    {
        internal static Vector2 s_pointerPosition;
        internal static bool s_pointerDown;

        // Nothing pressed, multi-touch on (PlayerLoop.Reset).
        internal static void ResetState()
        {
            s_pointerPosition = Vector2.zero;
            s_pointerDown = false;
            multiTouchEnabled = true;
        }

        public static bool multiTouchEnabled { get; set; } = true;
        public static bool touchSupported { get { return true; } }
        public static bool mousePresent { get { return false; } }
        public static bool anyKey { get { return s_pointerDown; } }
        public static bool anyKeyDown { get { return false; } }

        public static Vector3 mousePosition
        {
            get { return new Vector3(s_pointerPosition.x, s_pointerPosition.y, 0f); }
        }

        public static int touchCount { get { return s_pointerDown ? 1 : 0; } }

        public static Touch[] touches
        {
            get { return s_pointerDown ? new[] { GetTouch(0) } : new Touch[0]; }
        }

        public static Touch GetTouch(int index)
        {
            return new Touch { fingerId = 0, position = s_pointerPosition, rawPosition = s_pointerPosition, phase = TouchPhase.Stationary, tapCount = 1 };
        }

        public static bool GetMouseButton(int button) { return button == 0 && s_pointerDown; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
    }
}
