// Stand-in for NGUI's UIPlayTween: plays the tweens of its target (and of the objects below it when asked) forwards or backwards,
// and turns the target off when the tweens played the set way are done.
using System;
using System.Collections;
using UnityEngine;

namespace AnimationOrTween {
    public enum DisableCondition {
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }
}

/// <summary>
/// Unlike NGUI's, no click or hover plays it; only a call to Play does.
/// </summary>
public class UIPlayTween : MonoBehaviour {
    // Its own object when not given.
    public GameObject tweenTarget;
    // Also the tweens of the objects below the target.
    public bool includeChildren;
    // A window is closed by playing its tweens backwards: DisableAfterReverse then turns it off.
    public AnimationOrTween.DisableCondition disableWhenFinished = AnimationOrTween.DisableCondition.DoNotDisable;

    // Like NGUI by default, an inactive target is left alone.
    public void Play(bool forward) {
        GameObject target = tweenTarget != null ? tweenTarget : gameObject;
        if (!target.activeInHierarchy) return;
        StopAllCoroutines();
        UITweener[] tweens = includeChildren ? target.GetComponentsInChildren<UITweener>(true) : target.GetComponents<UITweener>();
        foreach (UITweener tween in tweens) tween.Play(forward);
        if ((int)disableWhenFinished == (forward ? 1 : -1)) StartCoroutine(DisableWhenDone(target, tweens));
    }

    IEnumerator DisableWhenDone(GameObject target, UITweener[] tweens) {
        while (Array.Exists(tweens, t => t.enabled)) yield return null;
        target.SetActive(false);
    }
}
