// Stand-in for Unity's UnityEngine.MonoBehaviour: coroutines, Invoke, and the messages Unity sends to scripts.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public class MonoBehaviour : Behaviour {
        public Coroutine StartCoroutine(IEnumerator routine) {
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartRoutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value) {
            MethodInfo m = Messages.Find(GetType(), methodName, value);
            if (m == null) {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            if (routine == null || !gameObject.activeInHierarchy) return StartCoroutine(routine);
            return Engine.StartRoutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) {
            Engine.StopRoutines(this, r => r.m_method == methodName);
        }

        public void StopCoroutine(IEnumerator routine) {
            Engine.StopRoutines(this, r => r.m_routine == routine);
        }

        public void StopCoroutine(Coroutine routine) {
            Engine.StopRoutines(this, r => r == routine);
        }

        public void StopAllCoroutines() {
            Engine.StopRoutines(this, r => true);
        }

        public void Invoke(string methodName, float time) {
            Engine.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate) {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke() {
            Engine.CancelInvokes(this, null);
        }

        public void CancelInvoke(string methodName) {
            Engine.CancelInvokes(this, methodName);
        }

        public static void print(object message) {
            Debug.Log(message);
        }
    }

    // Finds and calls the methods that Unity calls by name: messages, Invoke, coroutines by name.
    static class Messages {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(System.Type, string), MethodInfo[]> s_cache = new Dictionary<(System.Type, string), MethodInfo[]>();

        // The methods of that name that Unity would find on the type, most derived first.
        static MethodInfo[] Candidates(System.Type type, string name) {
            if (s_cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            // The walk stops before MonoBehaviour, so only the script classes' own methods,
            // private ones too, are found; results are cached by type and name.
            for (System.Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
                foreach (MethodInfo m in t.GetMethods(Flags)) {
                    if (m.Name == name && !m.IsGenericMethod && m.GetParameters().Length <= 1) list.Add(m);
                }
            }
            found = list.ToArray();
            s_cache[(type, name)] = found;
            return found;
        }

        public static MethodInfo Find(System.Type type, string name, object value) {
            MethodInfo none = null;
            foreach (MethodInfo m in Candidates(type, name)) {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { none = none ?? m; continue; }
                System.Type pt = ps[0].ParameterType;
                // A null value fits any reference-typed parameter; with no one-parameter fit, the
                // first parameterless candidate is used, so value 5 against Foo(string) and Foo()
                // picks Foo().
                if (value == null ? !pt.IsValueType : pt.IsInstanceOfType(value)) return m;
            }
            return none;
        }

        // Calls the method on one behaviour; a method that returns IEnumerator runs as a coroutine.
        public static bool Call(MonoBehaviour b, string name, object value) {
            MethodInfo m = Find(b.GetType(), name, value);
            if (m == null) return false;
            object result;
            try {
                result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
                return true;
            }
            // A thrown exception is logged yet still counts as received; a returned routine runs
            // as a coroutine only while the object is active.
            if (result is IEnumerator routine && b.gameObject.activeInHierarchy) Engine.StartRoutine(b, routine, null);
            return true;
        }

        public static bool Send(GameObject go, string name, object value) {
            if (!go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.m_components.ToArray()) {
                if (c is MonoBehaviour b && !b.m_destroyed) received |= Call(b, name, value);
            }
            return received;
        }
    }
}
