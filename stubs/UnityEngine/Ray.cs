// Stand-in for Unity's UnityEngine.Ray: a half-line with an origin and a unit direction, made by cameras for raycasts.
namespace UnityEngine {
    public struct Ray {
        Vector3 m_origin;
        Vector3 m_direction;

        public Ray(Vector3 origin, Vector3 direction) {
            m_origin = origin;
            m_direction = direction.normalized;
        }

        public Vector3 origin {
            get { return m_origin; }
            set { m_origin = value; }
        }

        public Vector3 direction {
            get { return m_direction; }
            set { m_direction = value.normalized; }
        }
    }
}
