// Stand-in for DG.Tweening.TweenSettingsExtensions: chained settings, callbacks and Sequence building; null or killed tweens are left alone, as in DOTween.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        static bool Ok(Tween t) => t != null && t.active;

        public static T SetId<T>(this T t, object objectId) where T : Tween { if (Ok(t)) t.id = objectId; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { if (Ok(t)) t.target = target; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (Ok(t)) t.ease = ease == Ease.Unset ? Ease.OutQuad : ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (Ok(t)) t.delay = delay; return t; }
        public static T SetAutoKill<T>(this T t) where T : Tween => SetAutoKill(t, true);
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { if (Ok(t)) t.autoKill = autoKillOnCompletion; return t; }
        /// <summary>
        /// The flag is stored but never read, so this stub never pools or reuses a killed tween,
        /// unlike DOTween when recycling is on.
        /// </summary>
        public static T SetRecyclable<T>(this T t, bool recyclable) where T : Tween { if (Ok(t)) t.recyclable = recyclable; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween => SetLoops(t, loops, LoopType.Restart);

        /// <summary><paramref name="loops"/> -1 loops for ever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (Ok(t) && !t.startupDone) { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; }
            return t;
        }

        /// <summary>TRUE: the tween runs on unscaled time.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween => SetUpdate(t, UpdateType.Normal, isIndependentUpdate);
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            if (Ok(t)) { t.updateType = updateType; t.independent = isIndependentUpdate; }
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (Ok(t)) t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (Ok(t)) t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (Ok(t)) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (Ok(t)) t.onKill = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) { if (Ok(s)) s.Append(t); return s; }
        public static Sequence Join(this Sequence s, Tween t) { if (Ok(s)) s.Join(t); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { if (Ok(s)) s.Insert(atPosition, t); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { if (Ok(s)) s.AppendInterval(interval); return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { if (Ok(s)) s.AppendCallback(callback); return s; }
    }
}
