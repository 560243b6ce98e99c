// Stand-in for DG.Tweening.DOVirtual: virtual float tweens and delayed calls.
namespace DG.Tweening
{
    public static class DOVirtual
    {
        /// <summary>Tweens a value from <paramref name="from"/> to <paramref name="to"/> and hands each new value to the callback.</summary>
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float val = from;
            return DOTween.To(() => val, x => { val = x; onVirtualUpdate?.Invoke(x); }, to, duration);
        }

        /// <summary>Calls <paramref name="callback"/> once <paramref name="delay"/> seconds have passed (unscaled time by default).</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var s = DOTween.Sequence();
            s.AppendInterval(delay);
            s.onStepComplete = callback;
            s.independent = ignoreTimeScale;
            return s;
        }
    }
}
