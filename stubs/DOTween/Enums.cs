// Stand-in for DG.Tweening's enums (Ease, LoopType, UpdateType, RotateMode) and the ease curves: the values src/ uses.
using System;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, InQuad, OutQuad, InCubic, InOutCubic, InExpo, OutBack, Flash, InFlash, OutFlash }

    public enum LoopType { Restart, Yoyo }

    /// <summary>Which engine step advances a tween: Update, LateUpdate or FixedUpdate.</summary>
    public enum UpdateType { Normal, Late, Fixed }

    public enum RotateMode { Fast, FastBeyond360 }

    internal static class EaseCurve
    {
        const float Back = 1.70158f;

        /// <summary>Eased progress for t in 0..1 (0 and 1 map to 0 and 1). The Flash eases have no flash count set
        /// in src/, so they follow their plain shape: Flash linear, InFlash in, OutFlash out.</summary>
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: case Ease.Flash: return t;
                case Ease.InQuad: case Ease.InFlash: return t * t;
                case Ease.InCubic: return t * t * t;
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 3) / 2;
                case Ease.InExpo: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutBack: { float u = t - 1; return u * u * ((Back + 1) * u + Back) + 1; }
                default: return -t * (t - 2); // OutQuad, DOTween's default ease
            }
        }
    }
}
