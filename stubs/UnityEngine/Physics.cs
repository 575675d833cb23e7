// Stand-in for Unity's physics queries: a ray cast against the box colliders of the live scene.
using System;

namespace UnityEngine {
    /// <summary>
    /// Ray casts here test only BoxCollider components, so no other collider type is ever hit,
    /// unlike Unity's Physics.Raycast, which tests every enabled collider.
    /// </summary>
    public class Collider : Component {
        bool m_enabled = true;

        public bool enabled {
            get { return m_enabled; }
            set { m_enabled = value; }
        }
    }

    public class BoxCollider : Collider {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics {
        // The nearest enabled box collider on an active object of the layers in the mask that the ray meets.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
            hitInfo = default(RaycastHit);
            bool hit = false;
            foreach (GameObject root in Engine.Roots) {
                foreach (GameObject go in Engine.Subtree(root)) {
                    if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                    foreach (BoxCollider box in go.GetComponents<BoxCollider>()) {
                        if (!box.enabled) continue;
                        float d = Distance(ray, box);
                        if (d < 0f || d > maxDistance || (hit && d >= hitInfo.distance)) continue;
                        hit = true;
                        hitInfo = new RaycastHit { collider = box, distance = d, point = ray.origin + ray.direction * d };
                    }
                }
            }
            return hit;
        }

        // Slab test in the box's own space; -1 when the ray misses.
        static float Distance(Ray ray, BoxCollider box) {
            Transform t = box.transform;
            Vector3 o = t.InverseTransformPoint(ray.origin) - box.center;
            Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - box.center - o;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { box.size.x / 2f, box.size.y / 2f, box.size.z / 2f };
            for (int i = 0; i < 3; i++) {
                if (Math.Abs(ds[i]) < 1e-9f) {
                    if (Math.Abs(os[i]) > hs[i]) return -1f;
                    continue;
                }
                float a = (-hs[i] - os[i]) / ds[i], b = (hs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            if (near > far || far < 0f) return -1f;
            return Math.Max(near, 0f) * ray.direction.magnitude;
        }
    }
}
