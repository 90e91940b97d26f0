// Stand-in for DOTween: Tweener, a tween of one value of its target (what every DO* shortcut returns).
using System;
using UnityEngine;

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

        // The shape of the shortcuts (as DOTween.To and DOTween.ToAlpha): from the value `get` reads when the tween
        // starts to endValue, written through `set`.
        internal static Tweener To(object target, Func<float> get, Action<float> set, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = get(), e => set(from + (endValue - from) * e));
        }

        internal static Tweener To(object target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(target, duration, () => from = get(), e => set(from + (endValue - from) * e));
        }

        // Only the alpha of the colour changes.
        internal static Tweener ToAlpha(object target, Func<Color> get, Action<Color> set, float endValue, float duration)
        {
            return To(target, () => get().a, a =>
            {
                Color c = get();
                c.a = a;
                set(c);
            }, endValue, duration);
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
