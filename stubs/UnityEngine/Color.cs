// Stand-in for Unity's UnityEngine.Color: an RGBA colour with float channels in [0, 1], and the named colours the game uses.
namespace UnityEngine {
    public struct Color {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        // Opaque colour (a = 1).
        public Color(float r, float g, float b) : this(r, g, b, 1f) {
        }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        // Unity's yellow is (1, 0.92, 0.016).
        public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
    }
}
