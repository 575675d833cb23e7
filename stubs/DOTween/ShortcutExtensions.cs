// Stand-in for DOTween's ShortcutExtensions: the tween shortcuts the game calls on a Transform (DOLocalMove) and DOKill.
using UnityEngine;

namespace DG.Tweening {
    public static class ShortcutExtensions {
        // Moves the transform's localPosition to endValue over duration seconds; snapping rounds the values to whole numbers.
        public static Tweener DOLocalMove(this UnityEngine.Transform target, Vector3 endValue, float duration, bool snapping = false) {
            var tween = new Tweener(target, endValue, duration, snapping);
            TweenRunner.Add(tween);
            return tween;
        }

        // Stops the tweens of this target; with complete they jump to their end first and call their OnComplete.
        // Answers how many were stopped.
        public static int DOKill(this Component target, bool complete = false) {
            return TweenRunner.Kill(target, complete);
        }
    }
}
