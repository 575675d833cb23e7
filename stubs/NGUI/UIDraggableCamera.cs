// Stand-in for NGUI's UIDraggableCamera: the camera dragged over a list; it keeps its settings and tells onPress when a press on the list starts and ends.
using System;
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour {
    public UnityEngine.Transform rootForBounds;
    public Vector2 scale = new Vector2(1f, 1f);
    public Action<bool> onPress;

    public void Press(bool isPressed) {
        if (onPress != null) onPress(isPressed);
    }
}
