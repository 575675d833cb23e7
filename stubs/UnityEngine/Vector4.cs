// Stand-in for Unity's UnityEngine.Vector4: four floats, as NGUI's clip regions (center x, center y, width, height) use them.
namespace UnityEngine {
    public struct Vector4 {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w) {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }
}
