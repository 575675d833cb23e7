// Stand-in for Unity's UnityEngine.Transform: parent and children, paths, and local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Each transform keeps only its local position, rotation and scale, and world values are
    /// worked out from the parent chain on every read. The world scale is treated as one per-axis
    /// vector, so under a rotated parent with non-uniform scale the results can differ from Unity,
    /// which multiplies each level's full matrix.
    /// </summary>
    public class Transform : Component, IEnumerable {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_local_position = Vector3.zero;
        internal Quaternion m_local_rotation = Quaternion.identity;
        internal Vector3 m_local_scale = Vector3.one;

        public Vector3 localPosition {
            get { return m_local_position; }
            set { m_local_position = value; }
        }

        public Quaternion localRotation {
            get { return m_local_rotation; }
            set { m_local_rotation = value; }
        }

        public Vector3 localScale {
            get { return m_local_scale; }
            set { m_local_scale = value; }
        }

        public Vector3 localEulerAngles {
            get { return m_local_rotation.eulerAngles; }
            set { m_local_rotation = Quaternion.Euler(value); }
        }

        public Vector3 position {
            get { return m_parent == null ? m_local_position : m_parent.TransformPoint(m_local_position); }
            set { m_local_position = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation {
            get { return m_parent == null ? m_local_rotation : m_parent.rotation * m_local_rotation; }
            set { m_local_rotation = m_parent == null ? value : Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale {
            get { return m_parent == null ? m_local_scale : Vector3.Scale(m_parent.lossyScale, m_local_scale); }
        }

        public Vector3 TransformPoint(Vector3 p) {
            return position + rotation * Vector3.Scale(lossyScale, p);
        }

        public Vector3 InverseTransformPoint(Vector3 p) {
            Vector3 local = Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(Divide(local.x, s.x), Divide(local.y, s.y), Divide(local.z, s.z));
        }

        // A direction with its length from world to local space: rotation and scale, not position.
        public Vector3 InverseTransformVector(Vector3 v) {
            Vector3 local = Inverse(rotation) * v;
            Vector3 s = lossyScale;
            return new Vector3(Divide(local.x, s.x), Divide(local.y, s.y), Divide(local.z, s.z));
        }

        static float Divide(float a, float b) {
            return b == 0f ? 0f : a / b;
        }

        static Quaternion Inverse(Quaternion q) {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        public Transform parent {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p) {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays) {
            if (p == m_parent) return;
            Vector3 world_position = position;
            Quaternion world_rotation = rotation;
            Vector3 world_scale = lossyScale;
            var before = Engine.ActiveStates(gameObject);
            if (m_parent != null) m_parent.m_children.Remove(this);
            else Engine.RemoveRoot(gameObject);
            m_parent = p;
            if (p != null) {
                p.m_children.Add(this);
                foreach (GameObject go in Engine.Subtree(gameObject)) go.m_in_scene = p.gameObject.m_in_scene;
            } else if (gameObject.m_in_scene) {
                Engine.AddRoot(gameObject);
            }
            if (worldPositionStays) {
                position = world_position;
                rotation = world_rotation;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_local_scale = new Vector3(Divide(world_scale.x, ps.x), Divide(world_scale.y, ps.y), Divide(world_scale.z, ps.z));
            }
            Engine.ApplyActiveChanges(before);
        }

        public int childCount {
            get { return m_children.Count; }
        }

        public Transform GetChild(int index) {
            return m_children[index];
        }

        // A child by name, or a descendant by a path of names separated by '/'.
        public Transform Find(string path) {
            Transform t = this;
            foreach (string part in path.Split('/')) {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform child in t.m_children) {
                    if (child.name == part) { next = child; break; }
                }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public IEnumerator GetEnumerator() {
            return new List<Transform>(m_children).GetEnumerator();
        }
    }
}
