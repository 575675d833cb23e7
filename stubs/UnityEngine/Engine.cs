// The Unity player's part, in this stand-in: the scene's root objects and the frame loop that calls Awake,
// OnEnable, Start, Update, LateUpdate, OnDisable and OnDestroy, runs coroutines and Invoke, and destroys at
// the end of a frame. The player (stubs/Player) and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine {
    public static class Engine {
        static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<Coroutine> s_routines = new List<Coroutine>();
        static readonly List<Invocation> s_invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
        static Stopwatch s_clock = Stopwatch.StartNew();
        static double s_last_frame;
        static double s_skipped;

        // Seconds a frame takes at least; the loop sleeps out the rest, so the game runs in real time.
        public static float FrameSeconds = 1f / 60f;

        public static IEnumerable<GameObject> Roots {
            get { return s_roots.ToArray(); }
        }

        internal static double RealTime {
            get { return s_clock.Elapsed.TotalSeconds + s_skipped; }
        }

        // Time passes with no frames, as while the device sleeps with the game in the background.
        public static void Skip(float seconds) {
            s_skipped += seconds;
            s_last_frame += seconds;
        }

        internal static void AddRoot(GameObject go) {
            if (go.m_in_scene && !s_roots.Contains(go)) s_roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) {
            s_roots.Remove(go);
        }

        // The object and all below it, parents before children.
        public static IEnumerable<GameObject> Subtree(GameObject go) {
            var list = new List<GameObject>();
            var stack = new Stack<Transform>();
            stack.Push(go.transform);
            while (stack.Count > 0) {
                Transform t = stack.Pop();
                list.Add(t.gameObject);
                for (int i = t.m_children.Count - 1; i >= 0; i--) stack.Push(t.m_children[i]);
            }
            return list;
        }

        // The whole live scene, parents before children.
        static List<GameObject> Scene() {
            var list = new List<GameObject>();
            foreach (GameObject root in s_roots.ToArray()) list.AddRange(Subtree(root));
            return list;
        }

        internal static List<KeyValuePair<GameObject, bool>> ActiveStates(GameObject go) {
            var list = new List<KeyValuePair<GameObject, bool>>();
            foreach (GameObject g in Subtree(go)) list.Add(new KeyValuePair<GameObject, bool>(g, g.activeInHierarchy));
            return list;
        }

        internal static void ApplyActiveChanges(List<KeyValuePair<GameObject, bool>> before) {
            foreach (var pair in before) {
                bool now = pair.Key.activeInHierarchy;
                if (now == pair.Value) continue;
                foreach (Component c in pair.Key.m_components.ToArray()) {
                    if (now) Activate(c);
                    else Deactivate(c, false);
                }
            }
        }

        // Awake once, then OnEnable, for a behaviour that has just come alive.
        internal static void Activate(Component c) {
            var b = c as Behaviour;
            if (b == null || b.m_destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.m_awoken) {
                b.m_awoken = true;
                Send(b, "Awake", null);
            }
            if (b.m_enabled && !b.m_enabled_called && !b.m_destroyed && b.gameObject.activeInHierarchy) {
                b.m_enabled_called = true;
                Send(b, "OnEnable", null);
            }
        }

        internal static void Deactivate(Component c, bool destroying) {
            var b = c as Behaviour;
            if (b == null) return;
            if (b.m_enabled_called) {
                b.m_enabled_called = false;
                Send(b, "OnDisable", null);
            }
            if (b is MonoBehaviour mb && (destroying || !b.gameObject.activeInHierarchy)) {
                StopRoutines(mb, r => true);
                if (destroying) CancelInvokes(mb, null);
            }
            if (destroying && b.m_awoken) Send(b, "OnDestroy", null);
        }

        static void Send(Behaviour b, string message, object value) {
            if (b is MonoBehaviour mb) Messages.Call(mb, message, value);
        }

        internal static void ScheduleDestroy(Object obj, float at) {
            s_destroys.Add(new KeyValuePair<Object, float>(obj, at));
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string method) {
            var co = new Coroutine(owner, routine, method);
            s_routines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopRoutines(MonoBehaviour owner, Predicate<Coroutine> which) {
            foreach (Coroutine co in s_routines.ToArray()) {
                if (co.m_owner == owner && which(co)) Finish(co);
            }
        }

        static void Finish(Coroutine co) {
            co.m_done = true;
            s_routines.Remove(co);
        }

        // Runs a coroutine to its next yield and notes what it waits for; a coroutine that has
        // already finished is not waited for, and one that waits for a coroutine goes on as soon as
        // that one ends, in the same frame, as in Unity.
        static void Step(Coroutine co) {
            bool more;
            try {
                more = co.m_routine.MoveNext();
            } catch (Exception e) {
                Debug.LogException(e);
                more = false;
            }
            if (co.m_done) return;
            if (!more) {
                Finish(co);
                foreach (Coroutine waiting in s_routines.ToArray()) {
                    if (!waiting.m_done && waiting.m_wait == co) Step(waiting);
                }
                return;
            }
            object wait = co.m_routine.Current;
            if (wait is IEnumerator nested) wait = StartRoutine(co.m_owner, nested, null);
            if (wait is Coroutine other && other.m_done) { Step(co); return; }
            if (wait is WaitForSeconds seconds) co.m_resume_at = Time.time + seconds.m_seconds;
            co.m_wait = wait;
            co.m_wait_frame = Time.frameCount;
        }

        static bool Ready(Coroutine co, bool end_of_frame) {
            object wait = co.m_wait;
            if (wait is WaitForEndOfFrame) return end_of_frame;
            if (end_of_frame) return false;
            if (co.m_wait_frame == Time.frameCount) return false;
            if (wait is WaitForSeconds) return Time.time >= co.m_resume_at;
            if (wait is Coroutine other) return other.m_done;
            if (wait is WWW www) return www.isDone;
            return true;
        }

        static void RunRoutines(bool end_of_frame) {
            foreach (Coroutine co in s_routines.ToArray()) {
                if (!co.m_done && Ready(co, end_of_frame)) Step(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) {
            s_invokes.Add(new Invocation { m_owner = owner, m_method = method, m_at = Time.time + time, m_repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method) {
            s_invokes.RemoveAll(i => i.m_owner == owner && (method == null || i.m_method == method));
        }

        static void RunInvokes() {
            foreach (Invocation inv in s_invokes.ToArray()) {
                if (Time.time < inv.m_at || !s_invokes.Contains(inv)) continue;
                if (inv.m_repeat > 0f) inv.m_at += inv.m_repeat;
                else s_invokes.Remove(inv);
                if (inv.m_owner.m_destroyed) { s_invokes.Remove(inv); continue; }
                if (inv.m_owner.gameObject.activeInHierarchy) Messages.Call(inv.m_owner, inv.m_method, null);
            }
        }

        // One frame: time moves on, then Start, Invoke, Update, coroutines, LateUpdate, end-of-frame
        // coroutines and the destroys that are due.
        public static void Frame() {
            Frame(null);
        }

        // A frame whose Update phase begins with the input (a touch, as NGUI's camera delivers it in its Update).
        public static void Frame(Action input) {
            double now = RealTime;
            double wait = FrameSeconds - (now - s_last_frame);
            if (wait > 0) {
                Thread.Sleep(TimeSpan.FromSeconds(wait));
                now = RealTime;
            }
            Time.Advance((float)Math.Min(now - s_last_frame, 0.25));
            s_last_frame = now;

            List<GameObject> scene = Scene();
            foreach (Behaviour b in LiveBehaviours(scene)) {
                if (!b.m_started && b.IsLive) {
                    b.m_started = true;
                    Send(b, "Start", null);
                }
            }
            RunInvokes();
            input?.Invoke();
            foreach (Behaviour b in LiveBehaviours(scene)) if (b.m_started && b.IsLive) Send(b, "Update", null);
            RunRoutines(false);
            foreach (Behaviour b in LiveBehaviours(scene)) if (b.m_started && b.IsLive) Send(b, "LateUpdate", null);
            RunRoutines(true);
            foreach (var pair in s_destroys.ToArray()) {
                if (pair.Value > Time.time) continue;
                s_destroys.Remove(pair);
                Object.DestroyImmediate(pair.Key);
            }
        }

        static List<Behaviour> LiveBehaviours(List<GameObject> scene) {
            var list = new List<Behaviour>();
            foreach (GameObject go in scene) {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_components) {
                    if (c is MonoBehaviour b && b.IsLive) list.Add(b);
                }
            }
            return list;
        }

        public static void RunFrames(int count) {
            for (int i = 0; i < count; i++) Frame();
        }

        public static void RunSeconds(float seconds) {
            double end = RealTime + seconds;
            do Frame(); while (RealTime < end);
        }

        // Runs frames until the condition holds or the time is up; says whether it held.
        public static bool RunUntil(Func<bool> condition, float seconds) {
            double end = RealTime + seconds;
            while (!condition()) {
                if (RealTime >= end) return false;
                Frame();
            }
            return true;
        }

        // The application goes to the background (true) or comes back (false).
        public static void ApplicationPause(bool paused) {
            foreach (Behaviour b in LiveBehaviours(Scene())) Send(b, "OnApplicationPause", paused);
        }

        // Destroys the whole scene and forgets every routine, timer and loaded asset, for a new start.
        public static void Reset() {
            foreach (GameObject root in s_roots.ToArray()) Object.DestroyImmediate(root);
            s_routines.Clear();
            s_invokes.Clear();
            s_destroys.Clear();
            Time.Reset();
            Resources.Forget();
        }

        class Invocation {
            public MonoBehaviour m_owner;
            public string m_method;
            public float m_at;
            public float m_repeat;
        }
    }
}
