// Stand-in for Unity's UnityEngine.Input: no finger and no mouse touch the screen; taps reach the game through
// NGUI's UICamera instead.
namespace UnityEngine {
    public static class Input {
        public static int touchCount {
            get { return 0; }
        }

        public static Vector3 mousePosition {
            get { return Vector3.zero; }
        }

        public static Touch GetTouch(int index) {
            throw new UnityException("Index out of bounds.");
        }

        public static bool GetMouseButton(int button) {
            return false;
        }

        public static bool GetMouseButtonDown(int button) {
            return false;
        }

        public static bool GetMouseButtonUp(int button) {
            return false;
        }
    }

    public struct Touch {
        public TouchPhase phase;
        public Vector2 position;
    }

    public enum TouchPhase {
        Began,
        Moved,
        Ended,
        Canceled
    }
}
