// Stand-in for NGUI's TweenColor: changes the colour of the widget on its object (or the first one below it).
using UnityEngine;

public class TweenColor : UITweener {
    public UnityEngine.Color from = UnityEngine.Color.white;
    public UnityEngine.Color to = UnityEngine.Color.white;

    UIWidget m_widget;
    UnityEngine.Color m_color = UnityEngine.Color.white;   // when there is no widget to colour

    public UnityEngine.Color value {
        get {
            UIWidget widget = Target();
            return widget != null ? widget.color : m_color;
        }
        set {
            UIWidget widget = Target();
            if (widget != null) widget.color = value;
            else m_color = value;
        }
    }

    // Forgets the widget found, so that the next frame looks for it again.
    public void ClearCache() {
        m_widget = null;
    }

    /// <summary>
    /// Only widgets are coloured; NGUI's also colours lights, sprite renderers and materials.
    /// </summary>
    UIWidget Target() {
        if (m_widget == null) m_widget = GetComponent<UIWidget>();
        if (m_widget == null) m_widget = GetComponentInChildren<UIWidget>();
        return m_widget;
    }

    protected override void OnUpdate(float factor, bool isFinished) {
        float t = Mathf.Clamp(factor, 0f, 1f);
        value = new UnityEngine.Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
    }
}
