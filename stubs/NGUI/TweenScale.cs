// Stand-in for NGUI's TweenScale: scales its object (local scale) from one size to another.
using UnityEngine;

public class TweenScale : UITweener {
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) {
        value = Vector3.Lerp(from, to, factor);
    }
}
