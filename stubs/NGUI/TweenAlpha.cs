// Stand-in for NGUI's TweenAlpha: fades the alpha of the widget or panel on its object (or the first one below it).
using UnityEngine;

public class TweenAlpha : UITweener {
    public float from = 1f;
    public float to = 1f;

    UIRect m_rect;
    float m_alpha = 1f;   // when there is no widget or panel to fade

    public float value {
        get {
            UIRect rect = Target();
            return rect != null ? rect.alpha : m_alpha;
        }
        set {
            UIRect rect = Target();
            if (rect != null) rect.alpha = value;
            else m_alpha = value;
        }
    }

    // NGUI's older name for value.
    public float alpha {
        get { return value; }
        set { this.value = value; }
    }

    UIRect Target() {
        if (m_rect == null) m_rect = GetComponent<UIRect>();
        if (m_rect == null) m_rect = GetComponentInChildren<UIRect>();
        return m_rect;
    }

    protected override void OnUpdate(float factor, bool isFinished) {
        value = Mathf.Lerp(from, to, factor);
    }

    // Fades the object from its alpha now to alpha over duration seconds.
    public static TweenAlpha Begin(GameObject go, float duration, float alpha) {
        TweenAlpha tween = Begin<TweenAlpha>(go, duration);
        tween.from = tween.value;
        tween.to = alpha;
        tween.ShowEndIfInstant();
        return tween;
    }
}
