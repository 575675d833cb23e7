// Stand-in for Unity's UnityEngine.Bounds: an axis-aligned box given by its center and extents (half the size).
namespace UnityEngine {
    public struct Bounds {
        Vector3 m_center;
        Vector3 m_extents;

        public Bounds(Vector3 center, Vector3 size) {
            m_center = center;
            m_extents = size * 0.5f;
        }

        public Vector3 center {
            get { return m_center; }
            set { m_center = value; }
        }

        public Vector3 extents {
            get { return m_extents; }
            set { m_extents = value; }
        }

        // Twice the extents.
        public Vector3 size {
            get { return m_extents * 2f; }
            set { m_extents = value * 0.5f; }
        }
    }
}
