// Stand-in for Unity's UnityEngine.Input, Touch, TouchPhase and KeyCode, fed by the player's tap and hold
// (the player has no keys: no key goes down).
//
// The touch contract: the GUI framework's selection manager (src/syvelin/Unity/Gui/
// syvelinSelectionManager.cs) polls exactly these. On the frame N of the touch
// GetMouseButtonDown(0) and GetMouseButton(0) are true, touchCount is 1 with phase Began and
// mousePosition is set; Physics.Raycast(ray, out hit[, ...]) from any camera returns true with
// the touched object's collider (its own, or the first active one below it), transform and point.
// While held, GetMouseButton(0) stays true (phase Stationary). On the frame after the release
// GetMouseButtonUp(0) is true (phase Ended) and GetMouseButton(0) false; then Raycast misses.
// A test does the same: Input.Press(obj); PlayerLoop.Frame(); Input.Release(); PlayerLoop.Frame();
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static GameObject _target;
        static int _downFrame = -1, _upFrame = -1;
        static bool _held;

        public static Vector3 mousePosition { get; private set; }

        // the touch starts on the next frame (the player calls this between frames)
        public static void Press(GameObject target)
        {
            _target = target;
            _held = true;
            _downFrame = Time.frameCount + 1;
            _upFrame = -1;
            Camera camera = Camera.main;
            mousePosition = camera != null ? camera.WorldToScreenPoint(target.transform.position) : new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            mousePosition = new Vector3(mousePosition.x, mousePosition.y, 0f);
        }

        // the touch ends on the next frame
        public static void Release()
        {
            _held = false;
            _upFrame = Time.frameCount + 1;
        }

        // the object touched this frame, or null
        internal static GameObject touched
        {
            get { return touching && _target != null ? _target : null; }
        }

        static bool touching { get { return GetMouseButton(0) || GetMouseButtonUp(0); } }

        public static bool GetMouseButtonDown(int button) { return button == 0 && _held && _downFrame == Time.frameCount; }
        public static bool GetMouseButton(int button) { return button == 0 && _held && Time.frameCount >= _downFrame; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && _upFrame == Time.frameCount; }

        public static bool GetKeyDown(KeyCode key) { return false; }

        public static int touchCount { get { return touching ? 1 : 0; } }

        /// <summary>
        /// The index is ignored here; Unity throws for an index that is not below touchCount.
        /// </summary>
        public static Touch GetTouch(int index)
        {
            TouchPhase phase = GetMouseButtonDown(0) ? TouchPhase.Began : GetMouseButtonUp(0) ? TouchPhase.Ended : TouchPhase.Stationary;
            return new Touch { fingerId = 0, position = mousePosition, tapCount = 1, phase = phase };
        }
    }
}
