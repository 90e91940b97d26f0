// Stand-in for DOTween: Tween, the base of tweeners and sequences. A tween plays over simulated time (see
// TweenManager): it waits its delay, starts (OnStart), moves through its loops (OnUpdate after every step) and
// completes (OnComplete / onComplete), unless it is killed first or its Unity target is destroyed.
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        const double Epsilon = 1e-6;

        public TweenCallback onComplete;
        public object target;

        internal TweenCallback onStart;
        internal TweenCallback onUpdate;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease;

        internal bool active = true;
        internal bool started;
        internal bool completed;
        internal Sequence sequence;
        internal double sequenceStart;
        internal double lastPosition = -1;
        internal double elapsed;

        internal Tween()
        {
        }

        public void Kill(bool complete = false)
        {
            if (!active)
                return;
            if (complete && sequence == null && loops >= 0 && !completed)
            {
                elapsed = FullDuration;
                GoTo(elapsed);
            }
            active = false;
        }

        // Delay plus every loop (one loop when the loops are endless, as inside a sequence).
        internal double FullDuration
        {
            get { return delay + (double)duration * Math.Max(1, loops); }
        }

        // Captures the start values (first time the tween is reached after its delay).
        internal virtual void Startup()
        {
        }

        // Shows the tween at a normalized time (0..1, before the ease) of the given loop.
        internal abstract void ApplyAt(int loop, float normalizedTime);

        // Puts a started tween back to its start (a sequence restarting its loop).
        internal virtual void Rewind()
        {
            if (started)
                SafeApply(0, 0f);
            completed = false;
            lastPosition = -1;
        }

        internal bool IsTargetDestroyed()
        {
            UnityEngine.Object unityTarget = target as UnityEngine.Object;
            if (this is Tweener && ReferenceEquals(target, null))
                return true;   // a shortcut on a missing object: DOTween only warns and drops the tween
            return !ReferenceEquals(unityTarget, null) && unityTarget == null;
        }

        // Brings the tween to `position` seconds after it began (its delay included).
        internal void GoTo(double position)
        {
            if (!active)
                return;
            if (IsTargetDestroyed())
            {
                active = false;
                return;
            }
            if (position < delay)
                return;
            if (!started)
            {
                started = true;
                Startup();
                Fire(onStart);
                if (!active)
                    return;
            }

            int loopCount = loops == 0 || (loops < 0 && sequence != null) ? 1 : loops;
            double t = position - delay;
            bool finishing = loopCount > 0 && t >= (double)duration * loopCount - Epsilon;
            int loop;
            double fraction;
            if (finishing)
            {
                loop = loopCount - 1;
                fraction = 1;
            }
            else if (duration <= 0)
            {
                loop = 0;
                fraction = 1;
            }
            else
            {
                loop = (int)Math.Floor(t / duration);
                fraction = (t - (double)loop * duration) / duration;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                fraction = 1 - fraction;

            if (!SafeApply(loop, (float)fraction))
                return;
            Fire(onUpdate);
            if (!active)
                return;

            if (finishing && !completed)
            {
                completed = true;
                if (sequence == null)
                    active = false;
                Fire(onComplete);
            }
        }

        bool SafeApply(int loop, float fraction)
        {
            try
            {
                ApplyAt(loop, fraction);
                return active;
            }
            catch (Exception e)
            {
                // As DOTween's safe mode: a tween whose target went away dies quietly.
                active = false;
                UnityEngine.Debug.LogWarning("DOTween: tween killed after an error while updating it: " + e.Message);
                return false;
            }
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
                return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.ReportException(e, "tween callback");
            }
        }
    }
}
