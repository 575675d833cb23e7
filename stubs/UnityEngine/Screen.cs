// Stand-in for Unity's UnityEngine.Screen: a fixed screen size and the rotation settings.
namespace UnityEngine {
    public static class Screen {
        public static bool autorotateToLandscapeLeft;
        public static bool autorotateToLandscapeRight;

        public static int width {
            get { return 1136; }
        }

        public static int height {
            get { return 640; }
        }
    }
}
