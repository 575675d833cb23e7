// Stand-in for Unity's UnityEngine.LayerMask: a bit mask of layers, converting to and from int.
namespace UnityEngine {
    public struct LayerMask {
        int m_mask;

        public static implicit operator int(LayerMask mask) {
            return mask.m_mask;
        }

        public static implicit operator LayerMask(int bits) {
            LayerMask mask;
            mask.m_mask = bits;
            return mask;
        }
    }
}
