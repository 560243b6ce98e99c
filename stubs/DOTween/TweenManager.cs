// Stand-in for DOTween's tween manager and its hidden DontDestroyOnLoad driver component, which advance the tweens from the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent driver;

        internal static IEnumerable<Tween> Active => tweens.ToArray();

        internal static T Add<T>(T t) where T : Tween
        {
            if (!driver)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
            return t;
        }

        internal static void Remove(Tween t) => tweens.Remove(t);

        internal static void Update(UpdateType type, float dt, float unscaledDt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.sequence != null || t.updateType != type) continue;
                // A tween whose target object was destroyed is killed, as DOTween's safe mode does.
                if (t.target is UnityEngine.Object o && !o) { t.Kill(false); continue; }
                try { t.Advance(t.independent ? unscaledDt : dt); }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween threw and was killed: " + e);
                    t.Kill(false);
                }
            }
        }

        /// <summary>Drops every tween without callbacks (the driver was destroyed, e.g. by an engine reset).</summary>
        internal static void Clear(DOTweenComponent from)
        {
            if (driver != from) return;
            foreach (var t in tweens) t.active = t.playing = false;
            tweens.Clear();
            driver = null;
        }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update() => TweenManager.Update(UpdateType.Normal, Time.deltaTime, Time.unscaledDeltaTime);
        void LateUpdate() => TweenManager.Update(UpdateType.Late, Time.deltaTime, Time.unscaledDeltaTime);
        void FixedUpdate() => TweenManager.Update(UpdateType.Fixed, Time.fixedDeltaTime, Time.fixedDeltaTime);
        void OnDestroy() => TweenManager.Clear(this);
    }
}
