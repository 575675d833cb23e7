// Stand-in for NGUI's UICamera: how a tap reaches the UI (Tap: the hit, the selection, OnPress and OnClick), and the selected object.
using UnityEngine;

public class UICamera : MonoBehaviour {
    // Where the last touch met its object.
    public static RaycastHit lastHit;

    static GameObject s_selected;

    // The layers whose objects this camera's touches reach.
    public LayerMask eventReceiverMask = -1;

    // The object that has the focus (an input being typed into); a change sends OnSelect(false) to the
    // object that had it and OnSelect(true) to the new one.
    public static GameObject selectedObject {
        get { return s_selected; }
        set {
            if (s_selected == value) return;
            GameObject before = s_selected;
            s_selected = value;
            if (before != null) before.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
            if (value != null) value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
        }
    }

    // NGUI sorts its cameras by depth here, so that touches try the front one first. A touch here names its
    // object and the Camera stand-in has no depth, so there is nothing to order.
    public static void ReSortCamera() {
    }

    // Stand-in entry: a person taps the object (finger down and up on it). It is hit at its collider's centre
    // (its position when it has no box collider), becomes the selected object, and gets OnPress(true),
    // OnPress(false) and OnClick. False when the object is not active or its collider is off, so nothing could touch it.
    public static bool Tap(GameObject go) {
        // Unlike NGUI's raycast, this reaches the object even behind another object or outside
        // eventReceiverMask.
        if (go == null || !go.activeInHierarchy) return false;
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (box != null && !box.enabled) return false;
        RaycastHit hit = default(RaycastHit);
        hit.collider = box;
        hit.point = box != null ? go.transform.TransformPoint(box.center) : go.transform.position;
        lastHit = hit;
        selectedObject = go;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        return true;
    }
}
