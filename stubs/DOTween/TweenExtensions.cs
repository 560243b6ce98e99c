// Stand-in for DG.Tweening.TweenExtensions: control of a created tween (Kill, Play, Pause, Restart, Rewind, Complete, state queries).
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>Kills the tween (completing it first if <paramref name="complete"/>); tweens nested in a Sequence cannot be killed alone.</summary>
        public static void Kill(this Tween t, bool complete = false) => t?.Kill(complete);

        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.playing;

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.complete) t.playing = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.playing = false;
            return t;
        }

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1) => t?.Restart(includeDelay, changeDelayTo);
        public static void Rewind(this Tween t, bool includeDelay = true) => t?.Rewind(includeDelay);
        public static void Complete(this Tween t) => t?.Complete();
    }
}
