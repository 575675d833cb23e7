// Stand-in for Unity's UnityEngine.Component and Behaviour: what is attached to a GameObject.
using System;

namespace UnityEngine {
    /// <summary>
    /// Lookups and messages go to the owning GameObject. Destroying a component runs OnDisable and
    /// OnDestroy through Engine and removes it from the object's list at once.
    /// </summary>
    public class Component : Object {
        internal GameObject m_game_object;

        public GameObject gameObject {
            get { return m_game_object; }
        }

        public Transform transform {
            get { return m_game_object.transform; }
        }

        public override string name {
            get { return m_game_object.name; }
            set { m_game_object.name = value; }
        }

        // Unity's old shortcut for GetComponent<Camera>().
        public Camera camera {
            get { return GetComponent<Camera>(); }
        }

        public T GetComponent<T>() {
            return m_game_object.GetComponent<T>();
        }

        public Component GetComponent(Type type) {
            return m_game_object.GetComponent(type);
        }

        public T[] GetComponents<T>() {
            return m_game_object.GetComponents<T>();
        }

        public T GetComponentInChildren<T>() {
            return m_game_object.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>() {
            return m_game_object.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) {
            return m_game_object.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName) {
            m_game_object.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value) {
            m_game_object.SendMessage(methodName, value);
        }

        public void SendMessage(string methodName, SendMessageOptions options) {
            m_game_object.SendMessage(methodName, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options) {
            m_game_object.SendMessage(methodName, value, options);
        }

        internal override void DestroyNow() {
            if (m_destroyed) return;
            if (this is Transform) {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            Engine.Deactivate(this, true);
            m_destroyed = true;
            m_game_object.m_components.Remove(this);
        }

        // the component on this object or the nearest parent that has one.
        public T GetComponentInParent<T>() {
            // Parents that are inactive are searched too, unlike Unity, whose GetComponentInParent
            // skips inactive objects unless includeInactive is asked for.
            for (Transform t = transform; t != null; t = t.parent) {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }
    }

    public class Behaviour : Component {
        internal bool m_enabled = true;
        internal bool m_awoken;
        internal bool m_enabled_called;
        internal bool m_started;

        public bool enabled {
            get { return m_enabled; }
            set {
                if (m_enabled == value) return;
                m_enabled = value;
                if (m_game_object == null || !m_game_object.activeInHierarchy) return;
                if (value) Engine.Activate(this);
                else Engine.Deactivate(this, false);
            }
        }

        internal bool IsLive {
            get { return m_enabled && !m_destroyed && m_game_object != null && m_game_object.activeInHierarchy; }
        }
    }
}
