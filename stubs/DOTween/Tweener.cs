// Stand-in for DOTween: Tweener, a tween of one value of its target (what every DO* shortcut returns).
using System;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        private readonly Action startup;
        private readonly Action<float> setter;

        // startup captures the start value; setter(easedTime) writes the value for an eased time.
        internal Tweener(object target, float duration, Action startup, Action<float> setter, Ease defaultEase = Ease.OutQuad)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.setter = setter;
            ease = defaultEase;
            TweenManager.Add(this);
        }

        internal override void Startup()
        {
            if (startup != null)
                startup();
        }

        internal override void ApplyAt(int loop, float normalizedTime)
        {
            float eased = EaseCurves.Evaluate(ease, normalizedTime);
            setter(eased);
        }
    }
}
