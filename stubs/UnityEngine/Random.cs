// Stand-in for Unity's UnityEngine.Random: random numbers in a range (int: max excluded; float: both ends included).
namespace UnityEngine {
    public static class Random {
        static readonly global::System.Random s_random = new global::System.Random();

        // min <= result < max; min when max == min; when max < min, max < result <= min (as Unity).
        public static int Range(int min, int max) {
            if (max > min) return s_random.Next(min, max);
            if (max == min) return min;
            return max + 1 + s_random.Next(0, min - max);
        }

        // min <= result <= max.
        public static float Range(float min, float max) {
            double t = s_random.Next(0, (1 << 24) + 1) / (double)(1 << 24);
            float f = (float)(min + (max - (double)min) * t);
            float lo = min < max ? min : max, hi = min < max ? max : min;
            return f < lo ? lo : f > hi ? hi : f;
        }
    }
}
