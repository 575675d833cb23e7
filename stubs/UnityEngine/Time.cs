// Stand-in for Unity's UnityEngine.Time: the clock that the frame loop moves on.
namespace UnityEngine {
    public static class Time {
        static float s_time;
        static float s_delta;
        static int s_frames;

        public static float time {
            get { return s_time; }
        }

        public static float deltaTime {
            get { return s_delta; }
        }

        public static float realtimeSinceStartup {
            get { return (float)Engine.RealTime; }
        }

        public static int frameCount {
            get { return s_frames; }
        }

        /// <summary>
        /// Only these calls move the clock here, while Unity advances it itself each frame.
        /// </summary>
        internal static void Advance(float delta) {
            s_delta = delta;
            s_time += delta;
            s_frames++;
        }

        internal static void Reset() {
            s_time = 0f;
            s_delta = 0f;
            s_frames = 0;
        }
    }
}
