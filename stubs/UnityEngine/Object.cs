// Stand-in for Unity's UnityEngine.Object: names, Unity's null for destroyed objects, Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    /// <summary>
    /// Null checks count a destroyed object as null, and Destroy hands removal to Engine to run at
    /// a later time. Instantiate copies a GameObject, or a component together with its object's
    /// whole tree, through Cloner. Any other object gets a shallow memberwise copy, so its
    /// reference-typed fields stay shared with the original, whereas Unity copies the serialized
    /// data into a new object.
    /// </summary>
    public class Object {
        string m_name = string.Empty;
        internal bool m_destroyed;

        public virtual string name {
            get { return m_name; }
            set { m_name = value; }
        }

        public static implicit operator bool(Object o) {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b) {
            bool a_null = IsNull(a), b_null = IsNull(b);
            if (a_null || b_null) return a_null && b_null;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) {
            return !(a == b);
        }

        public override bool Equals(object other) {
            return other is Object o ? this == o : (other == null && IsNull(this));
        }

        public override int GetHashCode() {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString() {
            return name + " (" + GetType().FullName + ")";
        }

        static bool IsNull(Object o) {
            return ReferenceEquals(o, null) || o.m_destroyed;
        }

        // Destroyed at the end of the frame, as Unity does.
        public static void Destroy(Object obj) {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t) {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DestroyObject(Object obj) {
            Destroy(obj);
        }

        public static void DestroyImmediate(Object obj) {
            if (IsNull(obj)) return;
            obj.DestroyNow();
        }

        internal virtual void DestroyNow() {
            m_destroyed = true;
        }

        public static Object Instantiate(Object original) {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null) {
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            if (go == null) go = comp.gameObject;
            GameObject clone = Cloner.CloneTree(go);
            if (comp == null) return clone;
            return clone.m_components[go.m_components.IndexOf(comp)];
        }

        public static T Instantiate<T>(T original) where T : Object {
            return (T)Instantiate((Object)original);
        }
    }

    // Copies a tree of objects with their components, as Instantiate does: the fields Unity serializes
    // (public ones and [SerializeField] ones) are copied, references inside the tree point at the copies.
    static class Cloner {
        public static GameObject CloneTree(GameObject original) {
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyObjects(original, map);
            foreach (GameObject go in Engine.Subtree(root)) go.m_in_scene = true;
            foreach (var pair in map) {
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map);
            }
            root.name = original.name + "(Clone)";
            Engine.AddRoot(root);
            root.RunActivation();
            return root;
        }

        static GameObject CopyObjects(GameObject src, Dictionary<Object, Object> map) {
            var dst = new GameObject(src.name, false);
            dst.layer = src.layer;
            dst.m_active_self = src.m_active_self;
            map[src] = dst;
            Transform st = src.transform, dt = dst.transform;
            dt.m_local_position = st.m_local_position;
            dt.m_local_rotation = st.m_local_rotation;
            dt.m_local_scale = st.m_local_scale;
            map[st] = dt;
            foreach (Component c in src.m_components) {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
                dst.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.m_children) {
                GameObject child_copy = CopyObjects(child.gameObject, map);
                child_copy.transform.m_parent = dt;
                dt.m_children.Add(child_copy.transform);
            }
            return dst;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map) {
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (!Serialized(f)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        static bool Serialized(FieldInfo f) {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return Serializable(f.FieldType);
        }

        static bool Serializable(Type t) {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object CopyValue(object v, Dictionary<Object, Object> map) {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array arr) {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list) {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            object obj = Activator.CreateInstance(t, true);
            CopyFields(v, obj, map);
            return obj;
        }
    }
}
