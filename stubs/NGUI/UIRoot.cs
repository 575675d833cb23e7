// Stand-in for NGUI's UIRoot: the top of the UI, whose height in UI units is manualHeight whatever the screen.
using UnityEngine;

public class UIRoot : MonoBehaviour {
    public int manualHeight = 720;
}
