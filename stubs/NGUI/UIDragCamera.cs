// Stand-in for NGUI's UIDragCamera: on an item of a list, passes presses on the item to the list's draggable camera.
using UnityEngine;

public class UIDragCamera : MonoBehaviour {
    public UIDraggableCamera draggableCamera;

    /// <summary>
    /// Only presses are passed on; NGUI's also passes drags and scrolls.
    /// </summary>
    void OnPress(bool isPressed) {
        if (enabled && draggableCamera != null) draggableCamera.Press(isPressed);
    }
}
