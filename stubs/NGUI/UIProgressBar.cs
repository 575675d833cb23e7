// Stand-in for NGUI's UIProgressBar: a value from 0 to 1 that runs onChange when it changes, with its foreground widget and thumb.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour {
    // The bar whose onChange is running.
    public static UIProgressBar current;

    // When not given, the child named "Foreground" and the child named "Thumb" (NGUI's names), found on Awake.
    public UIWidget foregroundWidget;
    public UnityEngine.Transform thumb;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] float m_value = 1f;

    public float value {
        get { return m_value; }
        set {
            float v = Mathf.Clamp(value, 0f, 1f);
            if (v == m_value) return;
            m_value = v;
            UIProgressBar before = current;
            current = this;
            try {
                EventDelegate.Execute(onChange);
            } finally {
                current = before;
            }
        }
    }

    void Awake() {
        if (foregroundWidget == null) {
            var fg = transform.Find("Foreground");
            if (fg != null) foregroundWidget = fg.GetComponent<UIWidget>();
        }
        if (thumb == null) thumb = transform.Find("Thumb");
    }
}
