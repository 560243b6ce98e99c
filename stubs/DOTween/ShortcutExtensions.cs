// Stand-in for DG.Tweening.ShortcutExtensions (Transform and Camera shortcuts) and the old ShortcutExtensions46.DOFade(CanvasGroup).
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
            => DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration).SetTarget(target);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
            => DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => DOTween.To(() => target.localPosition, x => target.localPosition = Snap(x, snapping), endValue, duration).SetTarget(target);

        /// <summary>
        /// The X, Y and Z moves return a float tween of one axis, unlike DOTween, where they return
        /// a Vector3 tween of the local position with the other axes constrained.
        /// </summary>
        public static TweenerCore<float, float, FloatOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => LocalAxis(target, 0, endValue, duration, snapping);
        public static TweenerCore<float, float, FloatOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => LocalAxis(target, 1, endValue, duration, snapping);
        public static TweenerCore<float, float, FloatOptions> DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
            => LocalAxis(target, 2, endValue, duration, snapping);

        /// <summary>Rotates to the given local euler angles; Fast takes the shortest way round on each axis.</summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var t = DOTween.To(() => target.localEulerAngles, x => target.localRotation = Quaternion.Euler(x.x, x.y, x.z), endValue, duration);
            if (mode == RotateMode.Fast)
                t.endFromStart = s => new Vector3(s.x + Shortest(endValue.x - s.x), s.y + Shortest(endValue.y - s.y), s.z + Shortest(endValue.z - s.z));
            return t.SetTarget(target);
        }

        /// <summary>Punches the scale by <paramref name="punch"/> and swings back to the start, <paramref name="vibrato"/> swings,
        /// each swing below the start scaled by <paramref name="elasticity"/> (0..1).</summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            int swings = Math.Max(vibrato, 0) + 1;
            float el = Mathf.Clamp01(elasticity);
            // The punch here is a damped sine computed each frame and not DOTween's fixed series
            // of keyed points, so the values in between differ from DOTween's, although both start
            // and end at the start scale.
            var t = DOTween.Make<Vector3, VectorOptions>(() => target.localScale, x => target.localScale = x, punch, duration, (s, p, e, r) =>
            {
                if (r >= 1f) return s;
                float wave = (float)Math.Sin(r * Math.PI * swings) * (1f - r);
                return s + p * (wave < 0 ? wave * el : wave);
            });
            return t.SetEase(Ease.Linear).SetTarget(target);
        }

        public static TweenerCore<float, float, FloatOptions> DOFieldOfView(this Camera target, float endValue, float duration)
            => DOTween.To(() => target.fieldOfView, x => target.fieldOfView = x, endValue, duration).SetTarget(target);

        /// <summary>Shakes the camera's local rotation by up to <paramref name="strength"/> degrees per axis, <paramref name="vibrato"/>
        /// shakes a second, fading out if asked; it ends at the start rotation.</summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOShakeRotation(this Camera target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            // The randomness argument is never read, so each shake offset is drawn at random on
            // every axis between minus and plus strength, unlike DOTween, which uses randomness to
            // limit how far the direction of each shake can turn.
            var tr = target.transform;
            var rnd = new System.Random();
            int shakes = Math.Max(1, (int)(vibrato * duration));
            var offsets = new Vector3[shakes + 1];
            for (int i = 0; i < shakes; i++)
                offsets[i] = new Vector3(strength.x * R(rnd), strength.y * R(rnd), strength.z * R(rnd));
            var t = DOTween.Make<Vector3, VectorOptions>(() => tr.localEulerAngles, x => tr.localRotation = Quaternion.Euler(x.x, x.y, x.z), strength, duration, (s, p, e, r) =>
            {
                if (r >= 1f) return s;
                float f = r * shakes;
                int i = (int)f;
                var o = offsets[i] + (offsets[i + 1] - offsets[i]) * (f - i);
                return s + o * (fadeOut ? 1f - r : 1f);
            });
            return t.SetEase(Ease.Linear).SetTarget(target);
        }

        static float R(System.Random rnd) => (float)(rnd.NextDouble() * 2 - 1);

        static float Shortest(float delta)
        {
            delta %= 360f;
            if (delta > 180f) delta -= 360f;
            else if (delta < -180f) delta += 360f;
            return delta;
        }

        static Vector3 Snap(Vector3 v, bool snapping) => snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;

        static TweenerCore<float, float, FloatOptions> LocalAxis(Transform target, int axis, float endValue, float duration, bool snapping)
            => DOTween.To(() => target.localPosition[axis], x =>
            {
                var p = target.localPosition;
                p[axis] = snapping ? (float)Math.Round(x) : x;
                target.localPosition = p;
            }, endValue, duration).SetTarget(target);
    }

    /// <summary>The DOTween 4.6 module's name for the CanvasGroup fade (called as a plain static method).</summary>
    public static class ShortcutExtensions46
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(CanvasGroup target, float endValue, float duration)
            => DOTweenModuleUI.DOFade(target, endValue, duration);
    }
}
