// Stand-in for Unity's UnityEngine.GameObject: a node of the object tree with its components and its active state.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Each object keeps its components in attach order, with its Transform first. Whether it is
    /// active in the hierarchy comes from its own flag and its parent's, so an object with no
    /// parent counts as active only when it is in the scene. SetActive and destruction first record
    /// the subtree's active states, then let Engine run OnEnable or OnDisable only on the objects
    /// whose state changed.
    /// </summary>
    public sealed class GameObject : Object {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_active_self = true;
        internal bool m_in_scene;      // false for an asset loaded by Resources, as a prefab is
        readonly Transform m_transform;
        /// <summary>
        /// A plain field that takes any int, unlike Unity, whose layer setter logs an error for
        /// values outside 0 to 31.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") {
        }

        public GameObject(string name) : this(name, true) {
            Engine.AddRoot(this);
        }

        internal GameObject(string name, bool in_scene) {
            this.name = name;
            m_in_scene = in_scene;
            m_transform = new Transform();
            Attach(m_transform);
        }

        public Transform transform {
            get { return m_transform; }
        }

        public GameObject gameObject {
            get { return this; }
        }

        public bool activeSelf {
            get { return m_active_self; }
        }

        public bool activeInHierarchy {
            get {
                if (m_destroyed || !m_active_self) return false;
                Transform parent = m_transform.m_parent;
                return parent == null ? m_in_scene : parent.gameObject.activeInHierarchy;
            }
        }

        // Unity's old name for SetActive and activeInHierarchy.
        public bool active {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value) {
            if (m_active_self == value) return;
            var before = Engine.ActiveStates(this);
            m_active_self = value;
            Engine.ApplyActiveChanges(before);
        }

        internal void Attach(Component c) {
            c.m_game_object = this;
            m_components.Add(c);
        }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type) {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true)) {
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy) Engine.Activate(c);
            return c;
        }

        public T GetComponent<T>() {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type) {
            foreach (Component c in m_components) {
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>() {
            var list = new List<T>();
            foreach (Component c in m_components) {
                if (!c.m_destroyed && c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive) {
            if (!includeInactive && !activeInHierarchy) return default(T);
            T mine = GetComponent<T>();
            if (mine != null) return mine;
            foreach (Transform child in m_transform.m_children) {
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) {
            var list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive) {
            if (!includeInactive && !activeInHierarchy) return;
            list.AddRange(GetComponents<T>());
            foreach (Transform child in m_transform.m_children) child.gameObject.CollectInChildren(list, includeInactive);
        }

        public void SendMessage(string methodName) {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value) {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options) {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options) {
            if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver) {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // Finds an active object by name, or by path from a root when the name holds '/'.
        public static GameObject Find(string name) {
            if (string.IsNullOrEmpty(name)) return null;
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            foreach (GameObject root in Engine.Roots) {
                if (!root.activeInHierarchy) continue;
                if (slash >= 0) {
                    if (root.name != path.Substring(0, slash)) continue;
                    Transform t = root.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    continue;
                }
                foreach (GameObject go in Engine.Subtree(root)) {
                    if (go.name == name && go.activeInHierarchy) return go;
                }
            }
            return null;
        }

        internal override void DestroyNow() {
            if (m_destroyed) return;
            if (activeInHierarchy) {
                var before = Engine.ActiveStates(this);
                m_active_self = false;
                Engine.ApplyActiveChanges(before);
            }
            foreach (GameObject go in Engine.Subtree(this)) {
                foreach (Component c in go.m_components.ToArray()) {
                    if (c is Transform) c.m_destroyed = true;
                    else c.DestroyNow();
                }
                go.m_destroyed = true;
            }
            Transform parent = m_transform.m_parent;
            if (parent != null) parent.m_children.Remove(m_transform);
            m_transform.m_parent = null;
            Engine.RemoveRoot(this);
        }

        // Runs Awake and OnEnable on a newly live tree, as Instantiate does.
        internal void RunActivation() {
            if (!activeInHierarchy) return;
            foreach (GameObject go in Engine.Subtree(this)) {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_components.ToArray()) Engine.Activate(c);
            }
        }
    }
}
