// Stand-in for NGUI's UIPlayTween: plays the tweens of its target (and of the objects below it when asked) forwards or backwards.
using UnityEngine;

public class UIPlayTween : MonoBehaviour {
    // Its own object when not given.
    public GameObject tweenTarget;
    // Also the tweens of the objects below the target.
    public bool includeChildren;

    // Like NGUI by default, an inactive target is left alone.
    public void Play(bool forward) {
        GameObject target = tweenTarget != null ? tweenTarget : gameObject;
        if (!target.activeInHierarchy) return;
        UITweener[] tweens = includeChildren ? target.GetComponentsInChildren<UITweener>(true) : target.GetComponents<UITweener>();
        foreach (UITweener tween in tweens) tween.Play(forward);
    }
}
