// Stand-in for NGUI's UIViewport: the source camera and corner objects that fit a list camera's view; nothing is drawn, so it keeps them.
using UnityEngine;

public class UIViewport : MonoBehaviour {
    public Camera sourceCamera;
    public UnityEngine.Transform topLeft;
    public UnityEngine.Transform bottomRight;
}
