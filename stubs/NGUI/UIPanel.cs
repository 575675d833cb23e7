// Stand-in for NGUI's UIPanel: the root of a group of widgets, with an alpha, a depth and a clip region scrolled by clipOffset.
using UnityEngine;

public class UIPanel : UIRect {
    public int depth;
    public Vector2 clipOffset;
    public Vector4 baseClipRegion;

    [SerializeField] float m_alpha = 1f;

    public override float alpha {
        get { return m_alpha; }
        set { m_alpha = Mathf.Clamp(value, 0f, 1f); }
    }

    public float width {
        get { return baseClipRegion.z; }
    }

    public float height {
        get { return baseClipRegion.w; }
    }
}
