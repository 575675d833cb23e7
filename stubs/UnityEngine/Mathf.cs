// Stand-in for Unity's UnityEngine.Mathf: float math helpers and constants, computed as Unity does.
using System;

namespace UnityEngine {
    /// <summary>
    /// Unity's Mathf also has PI, Epsilon, Clamp01 and more, which this stub leaves out.
    /// </summary>
    public static class Mathf {
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = (float)(Math.PI * 2.0 / 360.0);
        public const float Rad2Deg = (float)(360.0 / (Math.PI * 2.0));

        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }

        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int value) { return Math.Abs(value); }

        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }

        public static float Clamp(float value, float min, float max) {
            if (value < min) value = min;
            else if (value > max) value = max;
            return value;
        }

        public static int Clamp(int value, int min, int max) {
            if (value < min) value = min;
            else if (value > max) value = max;
            return value;
        }

        // t is clamped to [0, 1].
        public static float Lerp(float a, float b, float t) {
            if (t < 0f) t = 0f;
            else if (t > 1f) t = 1f;
            return a + (b - a) * t;
        }

        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        // Halves go to the even neighbour, like Unity's Math.Round.
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
    }
}
