// Stand-in for NGUI's UITweener: the base of the tweens, moving a factor between 0 and 1 over duration seconds each frame and applying it.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
    public enum Style {
        Once,
        Loop,
        PingPong
    }

    public Style style = Style.Once;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float m_factor;
    float m_direction = 1f;   // 1 forwards, -1 backwards

    // A Once tween stops at its end, turns itself off and runs onFinished; a Loop starts over; a PingPong turns round.
    void Update() {
        if (duration > 0f) m_factor += m_direction * Time.deltaTime / duration;
        else m_factor = m_direction > 0f ? 1f : 0f;

        if (style == Style.Loop) {
            if (m_factor > 1f) m_factor -= Mathf.FloorToInt(m_factor);
            else if (m_factor < 0f) m_factor -= Mathf.FloorToInt(m_factor);
        } else if (style == Style.PingPong) {
            if (m_factor > 1f) {
                m_factor = Mathf.Max(0f, 2f - m_factor);
                m_direction = -m_direction;
            } else if (m_factor < 0f) {
                m_factor = Mathf.Min(1f, -m_factor);
                m_direction = -m_direction;
            }
        }

        if (style == Style.Once && (m_direction > 0f ? m_factor >= 1f : m_factor <= 0f)) {
            m_factor = Mathf.Clamp(m_factor, 0f, 1f);
            OnUpdate(m_factor, true);
            enabled = false;   // first, so that a callback may play it again
            EventDelegate.Execute(onFinished);
        } else {
            OnUpdate(m_factor, false);
        }
    }

    // Applies the value at the factor (0 = from, 1 = to) to the target.
    protected abstract void OnUpdate(float factor, bool isFinished);

    // Plays forwards from where the tween stands.
    public void Play() {
        Play(true);
    }

    public void Play(bool forward) {
        m_direction = forward ? 1f : -1f;
        enabled = true;
    }

    public void PlayForward() {
        Play(true);
    }

    // Goes back to where the tween starts in its direction (from when forwards, to when backwards) and shows it.
    public void ResetToBeginning() {
        m_factor = m_direction < 0f ? 1f : 0f;
        OnUpdate(m_factor, false);
    }

    // Afterwards onFinished holds only this callback.
    public void SetOnFinished(EventDelegate.Callback del) {
        EventDelegate.Set(onFinished, del);
    }

    // The tween of that type on the object (added if it has none), set to run once forwards from the start over
    // duration. A tween of no duration shows its end at once and finishes on the next frame.
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener {
        T tween = go.GetComponent<T>();
        if (tween == null) tween = go.AddComponent<T>();
        tween.duration = Mathf.Max(duration, 0f);
        tween.style = Style.Once;
        tween.m_factor = 0f;
        tween.m_direction = 1f;
        tween.enabled = true;
        return tween;
    }

    // For Begin: shows the end at once when there is no duration.
    protected void ShowEndIfInstant() {
        if (duration <= 0f) OnUpdate(1f, false);
    }
}
