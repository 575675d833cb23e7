// Stand-in for NGUI's UIRect: what widgets and panels share, an alpha that TweenAlpha can drive.
using UnityEngine;

public abstract class UIRect : MonoBehaviour {
    public abstract float alpha { get; set; }
}
