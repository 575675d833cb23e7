// Stand-in for DOTween's update component: a hidden "[DOTween]" object whose Update, called by the frame loop, moves every running tween on by Time.deltaTime.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
    sealed class TweenRunner : MonoBehaviour {
        static readonly List<Tweener> s_tweens = new List<Tweener>();
        static TweenRunner s_runner;

        public static void Add(Tweener tween) {
            s_tweens.Add(tween);
            if (!s_runner) s_runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
        }

        public static int Kill(Component target, bool complete) {
            int count = 0;
            foreach (Tweener tween in s_tweens.ToArray()) {
                if (tween.m_killed || !ReferenceEquals(tween.Target, target)) continue;
                tween.Kill(complete);
                count++;
            }
            s_tweens.RemoveAll(t => t.m_killed);
            return count;
        }

        // Stops every tween without its callback; with destroy, the runner object goes too (made again when needed).
        public static void Clear(bool destroy) {
            foreach (Tweener tween in s_tweens) tween.m_killed = true;
            s_tweens.Clear();
            if (destroy && s_runner) UnityEngine.Object.Destroy(s_runner.gameObject);
            if (destroy) s_runner = null;
        }

        void Update() {
            if (s_runner != this) return;
            float delta = Time.deltaTime;
            foreach (Tweener tween in s_tweens.ToArray()) tween.Advance(delta);
            s_tweens.RemoveAll(t => t.m_killed);
        }
    }
}
