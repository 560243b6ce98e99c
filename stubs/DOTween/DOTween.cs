// Stand-in for DG.Tweening.DOTween: getter/setter tweens, sequences, and the id/target registry (Kill, IsTweening, KillAll).
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() => TweenManager.Add(new Sequence());

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Make<float, FloatOptions>(getter, setter, endValue, duration, (a, b, e, r) => a + (b - a) * e);

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => Make<int, NoOptions>(getter, setter, endValue, duration, (a, b, e, r) => (int)Math.Round(a + (b - a) * (double)e));

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Make<Vector3, VectorOptions>(getter, setter, endValue, duration, (a, b, e, r) => a + (b - a) * e);

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
            => Make<Color, ColorOptions>(getter, setter, endValue, duration, LerpColor);

        /// <summary>Tweens only the alpha of a colour; the other channels keep their start values.</summary>
        public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            var t = Make<Color, ColorOptions>(getter, setter, default, duration, LerpColor);
            t.plugOptions.alphaOnly = true;
            t.endFromStart = c => new Color(c.r, c.g, c.b, endValue);
            return t;
        }

        /// <summary>Kills the tweens whose id or target equals <paramref name="targetOrId"/>; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in TweenManager.Active)
                if (t.active && Matches(t, targetOrId)) { t.Kill(complete); n++; }
            return n;
        }

        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            foreach (var t in TweenManager.Active)
                if (t.active && Matches(t, targetOrId) && (!alsoCheckIfIsPlaying || t.playing)) return true;
            return false;
        }

        public static int KillAll(bool complete = false)
        {
            int n = 0;
            foreach (var t in TweenManager.Active)
                if (t.active) { t.Kill(complete); n++; }
            return n;
        }

        static bool Matches(Tween t, object targetOrId) => targetOrId != null && (Equals(t.id, targetOrId) || Equals(t.target, targetOrId));

        /// <summary>
        /// Each tween starts with the OutQuad ease and auto-kill that Tween sets for every new
        /// tween, and this stub has no global defaults such as DOTween.defaultEaseType or
        /// DOTween.defaultAutoKill to change them, unlike DOTween.
        /// </summary>
        internal static TweenerCore<T, T, TOptions> Make<T, TOptions>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, float, T> value) where TOptions : struct
            => TweenManager.Add(new TweenerCore<T, T, TOptions>(getter, setter, endValue, duration, v => v, value));

        static Color LerpColor(Color a, Color b, float e, float r)
            => new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e);
    }
}
