// Stand-in for NGUI's TweenPosition: moves its object's local position from one point to another.
using UnityEngine;

public class TweenPosition : UITweener {
    public Vector3 from;
    public Vector3 to;

    public Vector3 value {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) {
        value = Vector3.Lerp(from, to, factor);
    }

    // Moves the object from where it is to pos (local) over duration seconds.
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) {
        TweenPosition tween = Begin<TweenPosition>(go, duration);
        tween.from = tween.value;
        tween.to = pos;
        tween.ShowEndIfInstant();
        return tween;
    }
}
