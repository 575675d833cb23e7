// Stand-in for NGUI's NGUIMath: the box around the active widgets of a tree, each widget a width x height rectangle centred on its object.
using UnityEngine;

public static class NGUIMath {
    // In world space.
    public static Bounds CalculateAbsoluteWidgetBounds(UnityEngine.Transform trans) {
        return Calculate(trans, null);
    }

    // In the local space of trans.
    public static Bounds CalculateRelativeWidgetBounds(UnityEngine.Transform trans) {
        return Calculate(trans, trans);
    }

    static Bounds Calculate(UnityEngine.Transform trans, UnityEngine.Transform space) {
        if (trans == null) return new Bounds(Vector3.zero, Vector3.zero);
        bool any = false;
        Vector3 min = Vector3.zero, max = Vector3.zero;
        foreach (UIWidget w in trans.GetComponentsInChildren<UIWidget>()) {
            if (!w.enabled) continue;
            // Assumes a centre pivot; NGUI's widget corners follow the widget's pivot.
            float hw = w.width / 2f, hh = w.height / 2f;
            Vector3[] corners = { new Vector3(-hw, -hh, 0f), new Vector3(-hw, hh, 0f), new Vector3(hw, hh, 0f), new Vector3(hw, -hh, 0f) };
            foreach (Vector3 corner in corners) {
                Vector3 p = w.transform.TransformPoint(corner);
                if (space != null) p = space.InverseTransformPoint(p);
                if (!any) {
                    min = max = p;
                    any = true;
                    continue;
                }
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
        }
        if (!any) return new Bounds(space != null ? Vector3.zero : trans.position, Vector3.zero);
        return new Bounds((min + max) * 0.5f, max - min);
    }
}
