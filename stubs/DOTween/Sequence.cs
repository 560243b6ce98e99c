// Stand-in for DG.Tweening.Sequence: tweens, intervals and callbacks placed on one timeline and played as one tween.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
            public float End => tween == null ? start : start + tween.FullDuration;
        }

        readonly List<Item> items = new List<Item>();
        float lastInsertTime, renderedPosition;

        internal Sequence() { }

        internal void Insert(float at, Tween t)
        {
            if (t == null || !t.active || t.sequence != null || t == this) return;
            TweenManager.Remove(t);
            t.sequence = this;
            t.playing = true;
            if (t.loops < 0) t.loops = 1;
            var item = new Item { start = at, tween = t };
            items.Add(item);
            lastInsertTime = at;
            duration = Math.Max(duration, item.End);
        }

        internal void Append(Tween t) => Insert(duration, t);
        internal void Join(Tween t) => Insert(lastInsertTime, t);

        internal void AppendInterval(float interval)
        {
            lastInsertTime = duration;
            duration += interval;
        }

        internal void AppendCallback(TweenCallback callback)
        {
            lastInsertTime = duration;
            if (callback != null) items.Add(new Item { start = duration, callback = callback });
        }

        /// <summary>
        /// This Render never reads the Sequence's ease, so SetEase on a Sequence has no effect in
        /// this stub, while DOTween eases the whole Sequence timeline with it.
        /// </summary>
        internal override void Render(float loopPosition, int loop, int previousLoop)
        {
            bool yoyo = loopType == LoopType.Yoyo;
            if (loop > previousLoop)
            {
                // Finish the loop that was left, then start the next one from its beginning.
                RenderTo(yoyo && (previousLoop & 1) == 1 ? 0 : duration);
                if (!yoyo) RewindChildren();
            }
            RenderTo(yoyo && (loop & 1) == 1 ? duration - loopPosition : loopPosition);
        }

        void RenderTo(float p)
        {
            float prev = renderedPosition;
            renderedPosition = p;
            if (p >= prev)
            {
                foreach (var item in items.ToArray())
                {
                    if (!active) return;
                    if (item.callback != null)
                    {
                        if (p >= item.start && !item.fired) { item.fired = true; item.callback(); }
                    }
                    else if (p >= item.start && !(item.tween.complete && prev >= item.End))
                        item.tween.GotoFromParent(Math.Min(p - item.start, item.tween.FullDuration));
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    var item = items[i];
                    if (item.callback != null) { if (p < item.start) item.fired = false; }
                    else if (prev > item.start && item.tween.startupDone)
                        item.tween.GotoFromParent(Math.Max(0f, p - item.start));
                }
            }
        }

        internal override void RenderRewound() => RewindChildren();

        void RewindChildren()
        {
            RenderTo(0);
            foreach (var item in items) item.fired = false;
            renderedPosition = 0;
        }

        internal override void Despawn()
        {
            base.Despawn();
            foreach (var item in items)
                if (item.tween != null && item.tween.active)
                {
                    item.tween.sequence = null;
                    item.tween.Despawn();
                }
        }
    }
}
