// Stand-in for DG.Tweening.Tween and Tweener: the timing (delay, loops, play state, auto-kill) and callbacks of one tween.
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public object id;
        public object target;

        internal bool active = true, playing = true, autoKill = true, recyclable, independent;
        internal UpdateType updateType = UpdateType.Normal;
        internal float delay, duration, delayElapsed, position;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onStart, onUpdate, onComplete, onKill, onStepComplete;
        internal Sequence sequence;
        internal bool startupDone, playedOnce, complete;
        int lastLoop, loopsDone;

        internal float TotalDuration => loops < 0 ? float.PositiveInfinity : duration * loops;
        internal float FullDuration => delay + duration * Math.Max(loops, 1);

        /// <summary>Reads the start values (first time the tween is rendered).</summary>
        internal virtual void Startup() { }
        /// <summary>Renders the position inside loop number <paramref name="loop"/>.</summary>
        internal abstract void Render(float loopPosition, int loop, int previousLoop);
        /// <summary>Puts the target back to the start values, firing no callbacks.</summary>
        internal virtual void RenderRewound() => Render(0, 0, 0);

        /// <summary>One step of the update loop: the delay first, then the tween's own time.</summary>
        internal void Advance(float dt)
        {
            if (!active || !playing || complete) return;
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
                delayElapsed = delay;
            }
            if (!playedOnce)
            {
                playedOnce = true;
                onStart?.Invoke();
                if (!active) return;
            }
            Goto(position + dt, true);
        }

        /// <summary>Renders a nested tween at a time measured from its start in the parent Sequence (its delay included).</summary>
        internal void GotoFromParent(float local)
        {
            float p = local - delay;
            if (p < 0)
            {
                if (startupDone) Goto(0, false);
                return;
            }
            if (!playedOnce) { playedOnce = true; onStart?.Invoke(); }
            Goto(p, true);
        }

        internal void Goto(float to, bool withUpdate)
        {
            if (!startupDone) { startupDone = true; Startup(); }
            float total = TotalDuration;
            position = Math.Max(0f, Math.Min(to, total));
            bool atEnd = position >= total;
            int loop; float loopPos;
            if (atEnd) { loop = Math.Max(loops, 1) - 1; loopPos = duration; }
            else if (duration <= 0) { loop = 0; loopPos = 0; }
            else { loop = (int)(position / duration); loopPos = position - loop * duration; }
            int previous = lastLoop;
            lastLoop = loop;
            Render(loopPos, loop, previous);
            if (!active) return;
            if (withUpdate) onUpdate?.Invoke();
            int doneLoops = atEnd ? Math.Max(loops, 1) : loop;
            for (; loopsDone < doneLoops; loopsDone++) onStepComplete?.Invoke();
            loopsDone = doneLoops;
            if (!atEnd) { complete = false; return; }
            if (complete) return;
            complete = true;
            playing = false;
            onComplete?.Invoke();
            if (autoKill && sequence == null && active) Kill(false);
        }

        internal void Kill(bool completeFirst)
        {
            if (!active || sequence != null) return;
            if (completeFirst) Complete();
            if (active) Despawn();
        }

        internal virtual void Despawn()
        {
            active = false;
            playing = false;
            TweenManager.Remove(this);
            onKill?.Invoke();
        }

        internal void Complete()
        {
            if (!active || complete || loops < 0 || sequence != null) return;
            delayElapsed = delay;
            Goto(TotalDuration, true);
        }

        internal void Rewind(bool includeDelay)
        {
            if (!active) return;
            playing = false;
            if (startupDone)
            {
                position = 0;
                lastLoop = loopsDone = 0;
                RenderRewound();
            }
            complete = false;
            if (includeDelay) delayElapsed = 0;
        }

        internal void Restart(bool includeDelay, float changeDelayTo)
        {
            if (!active) return;
            Rewind(includeDelay);
            if (changeDelayTo >= 0) { delay = changeDelayTo; delayElapsed = 0; }
            playing = true;
        }
    }

    /// <summary>A tween of one value from a start to an end.</summary>
    public abstract class Tweener : Tween
    {
        internal override void Render(float loopPosition, int loop, int previousLoop)
        {
            float t = duration > 0 ? loopPosition / duration : 1f;
            if (loopType == LoopType.Yoyo && (loop & 1) == 1) t = 1f - t;
            Apply(EaseCurve.Evaluate(ease, t), t);
        }

        /// <summary>Sets the value for an eased progress (<paramref name="raw"/> is the linear one).</summary>
        internal abstract void Apply(float eased, float raw);
    }
}
