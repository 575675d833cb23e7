// Stand-in for DOTween's DOTween class: Clear stops every tween.
namespace DG.Tweening {
    public static class DOTween {
        // Stops and forgets all tweens, without their callbacks; destroy also removes DOTween's own object.
        public static void Clear(bool destroy = false) {
            TweenRunner.Clear(destroy);
        }
    }
}
