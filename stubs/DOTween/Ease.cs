// Stand-in for DOTween's Ease: how a tween's progress (0..1 of its time) maps to the share of the way moved.
using System;

namespace DG.Tweening {
    public enum Ease {
        Linear,
        // The ease a tween has until SetEase is called (as in DOTween); no game file names it.
        OutQuad
    }

    static class Easing {
        public static float Apply(Ease ease, float t) {
            switch (ease) {
                case Ease.Linear:
                    return t;
                case Ease.OutQuad:
                    return t * (2f - t);
                default:
                    throw new ArgumentOutOfRangeException(nameof(ease), ease, null);
            }
        }
    }
}
