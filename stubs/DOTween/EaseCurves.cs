// Stand-in for DOTween: the ease curves (the usual Penner formulas) over normalized time 0..1.
using System;

namespace DG.Tweening
{
    internal static class EaseCurves
    {
        /// <summary>
        /// The back eases always use this fixed overshoot, whereas DOTween also takes an overshoot
        /// argument through SetEase, with 1.70158 as its default.
        /// </summary>
        const double Overshoot = 1.70158;
        const double HalfPi = Math.PI / 2;

        public static float Evaluate(Ease ease, float time)
        {
            double t = time;
            switch (ease)
            {
                case Ease.Linear: return time;
                case Ease.InSine: return (float)(1 - Math.Cos(t * HalfPi));
                case Ease.OutSine: return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine: return (float)(-0.5 * (Math.Cos(Math.PI * t) - 1));
                case Ease.OutQuad: return (float)(-t * (t - 2));
                case Ease.InOutQuad: return (float)(t < 0.5 ? 2 * t * t : -2 * t * t + 4 * t - 1);
                case Ease.OutQuint: return (float)(1 + Math.Pow(t - 1, 5));
                case Ease.InExpo: return (float)(t <= 0 ? 0 : Math.Pow(2, 10 * (t - 1)));
                case Ease.OutExpo: return (float)(t >= 1 ? 1 : 1 - Math.Pow(2, -10 * t));
                case Ease.InBack: return (float)(t * t * ((Overshoot + 1) * t - Overshoot));
                case Ease.OutBack: { double u = t - 1; return (float)(u * u * ((Overshoot + 1) * u + Overshoot) + 1); }
                case Ease.InOutBack:
                    {
                        double s = Overshoot * 1.525;
                        if (t < 0.5)
                            return (float)(0.5 * (4 * t * t * ((s + 1) * 2 * t - s)));
                        double u = 2 * t - 2;
                        return (float)(0.5 * (u * u * ((s + 1) * u + s) + 2));
                    }
                default: return time;
            }
        }
    }
}
