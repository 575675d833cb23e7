// Stand-in for DOTween's Tweener: one running move of a target from its value at the start to an end value over a time, with its ease and its end callback.
using System;
using UnityEngine;

namespace DG.Tweening {
    public sealed class Tweener {
        readonly UnityEngine.Transform m_target;
        readonly Vector3 m_end;
        readonly float m_duration;
        readonly bool m_snapping;
        readonly int m_created_frame;
        Ease m_ease = Ease.OutQuad;
        Action m_on_complete;
        Vector3 m_start;
        bool m_started;
        float m_elapsed;
        internal bool m_killed;

        internal Tweener(UnityEngine.Transform target, Vector3 end, float duration, bool snapping) {
            m_target = target;
            m_end = end;
            m_duration = duration;
            m_snapping = snapping;
            m_created_frame = Time.frameCount;
        }

        internal Component Target {
            get { return m_target; }
        }

        public Tweener SetEase(Ease ease) {
            m_ease = ease;
            return this;
        }

        // The action runs once, when the move reaches its end (or when it is killed with complete = true).
        public Tweener OnComplete(Action action) {
            m_on_complete = action;
            return this;
        }

        // Moves the target on by the time given; says whether the tween is still running. A tween starts on the
        // frame after the one that made it, taking the target's value then as its start, as DOTween does.
        internal bool Advance(float delta) {
            if (m_killed) return false;
            if (!m_target || !m_target.gameObject) {
                m_killed = true;    // the target was destroyed: the tween ends without its callback
                return false;
            }
            if (Time.frameCount == m_created_frame) return true;
            if (!m_started) {
                m_started = true;
                m_start = m_target.localPosition;
            }
            m_elapsed += delta;
            float t = m_duration <= 0f ? 1f : Math.Min(m_elapsed / m_duration, 1f);
            Apply(t);
            if (t < 1f) return true;
            Complete();
            return false;
        }

        internal void Kill(bool complete) {
            if (m_killed) return;
            if (complete && m_target && m_target.gameObject) {
                if (!m_started) m_start = m_target.localPosition;
                Apply(1f);
                Complete();
            }
            m_killed = true;
        }

        void Apply(float t) {
            float share = Easing.Apply(m_ease, t);
            Vector3 v = new Vector3(
                m_start.x + (m_end.x - m_start.x) * share,
                m_start.y + (m_end.y - m_start.y) * share,
                m_start.z + (m_end.z - m_start.z) * share);
            if (m_snapping) v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
            m_target.localPosition = v;
        }

        void Complete() {
            m_killed = true;
            if (m_on_complete == null) return;
            try {
                m_on_complete();
            } catch (Exception e) {
                UnityEngine.Debug.LogException(e);
            }
        }
    }
}
