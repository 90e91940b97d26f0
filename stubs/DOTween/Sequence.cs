// Stand-in for DOTween: Sequence, a tween made of tweens and intervals placed on its own time line.
// A nested tween starts (takes its start values) when the sequence first reaches it; a restarting loop puts the
// nested tweens back to their start, last first.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> children = new List<Tween>();
        private double lastTime;
        private int currentLoop = -1;

        internal Sequence()
        {
            ease = Ease.Linear;
            TweenManager.Add(this);
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            if (!CanAdd(t))
                return this;
            TweenManager.Remove(t);
            t.sequence = this;
            t.sequenceStart = atPosition;
            children.Add(t);
            duration = System.Math.Max(duration, (float)(atPosition + t.FullDuration));
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            if (CanAdd(null))
                duration += interval;
            return this;
        }

        private bool CanAdd(Tween t)
        {
            if (started || elapsed > 0 || !active)
            {
                UnityEngine.Debug.LogWarning("DOTween: a Sequence cannot be changed once it has started");
                return false;
            }
            if (t != null && (t == this || t.sequence != null || t.started || !t.active))
            {
                UnityEngine.Debug.LogWarning("DOTween: this tween cannot be added to a Sequence");
                return false;
            }
            return true;
        }

        internal override void ApplyAt(int loop, float normalizedTime)
        {
            double time = EaseCurves.Evaluate(ease, normalizedTime) * (double)duration;
            if (loop != currentLoop)
            {
                if (currentLoop >= 0)
                {
                    bool wasBackward = loopType == LoopType.Yoyo && currentLoop % 2 == 1;
                    RenderChildren(wasBackward ? 0 : duration);
                    if (loopType != LoopType.Yoyo)
                        RewindChildren();
                }
                currentLoop = loop;
            }
            RenderChildren(time);
        }

        internal override void Rewind()
        {
            RewindChildren();
            currentLoop = -1;
            completed = false;
            lastPosition = -1;
        }

        private void RewindChildren()
        {
            for (int i = children.Count - 1; i >= 0; i--)
            {
                if (children[i].active)
                    children[i].Rewind();
            }
            lastTime = 0;
        }

        private void RenderChildren(double time)
        {
            bool backward = time < lastTime;
            Tween[] list = children.ToArray();
            for (int n = 0; n < list.Length; n++)
            {
                Tween child = list[backward ? list.Length - 1 - n : n];
                if (!child.active)
                    continue;
                double childTime = time - child.sequenceStart;
                if (childTime < 0)
                {
                    if (child.started && child.lastPosition >= 0)
                        child.Rewind();
                    continue;
                }
                double full = child.FullDuration;
                if (childTime > full)
                    childTime = full;
                if (child.lastPosition == childTime)
                    continue;
                child.lastPosition = childTime;
                if (childTime < full)
                    child.completed = false;
                child.GoTo(childTime);
                if (!active)
                    return;
            }
            lastTime = time;
        }
    }
}
