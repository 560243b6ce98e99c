// Stand-in for DG.Tweening.DOTweenModuleUI: the CanvasGroup, Graphic (Image, Text), Image and RectTransform shortcuts.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
            => DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration).SetTarget(target);

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
            => DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration)
            => DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);

        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration)
            => DOTween.To(() => target.fillAmount, x => target.fillAmount = x, Mathf.Clamp01(endValue), duration).SetTarget(target);

        /// <summary>
        /// This returns a float tween of one axis, unlike DOTween, where DOAnchorPosX and
        /// DOAnchorPosY return a Vector2 tween of the whole anchored position with the other axis
        /// constrained.
        /// </summary>
        public static TweenerCore<float, float, FloatOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
            => Axis(target, 0, endValue, duration, snapping);

        public static TweenerCore<float, float, FloatOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
            => Axis(target, 1, endValue, duration, snapping);

        static TweenerCore<float, float, FloatOptions> Axis(RectTransform target, int axis, float endValue, float duration, bool snapping)
            => DOTween.To(() => axis == 0 ? target.anchoredPosition.x : target.anchoredPosition.y, x =>
            {
                var p = target.anchoredPosition;
                if (snapping) x = (float)Math.Round(x);
                if (axis == 0) p.x = x; else p.y = x;
                target.anchoredPosition = p;
            }, endValue, duration).SetTarget(target);
    }
}
