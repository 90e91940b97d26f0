// Stand-in for DOTween: the ease curves (the usual Penner formulas) over normalized time 0..1.
using System;

namespace DG.Tweening
{
    internal static class EaseCurves
    {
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
                case Ease.InQuad: return (float)(t * t);
                case Ease.Unset:
                case Ease.OutQuad: return (float)(-t * (t - 2));
                case Ease.InOutQuad: return (float)(t < 0.5 ? 2 * t * t : -2 * t * t + 4 * t - 1);
                case Ease.InCubic: return (float)(t * t * t);
                case Ease.OutCubic: { double u = t - 1; return (float)(u * u * u + 1); }
                case Ease.InOutCubic: return (float)(t < 0.5 ? 4 * t * t * t : 1 + 4 * Math.Pow(t - 1, 3));
                case Ease.InQuart: return (float)Math.Pow(t, 4);
                case Ease.OutQuart: return (float)(1 - Math.Pow(t - 1, 4));
                case Ease.InOutQuart: return (float)(t < 0.5 ? 8 * Math.Pow(t, 4) : 1 - 8 * Math.Pow(t - 1, 4));
                case Ease.InQuint: return (float)Math.Pow(t, 5);
                case Ease.OutQuint: return (float)(1 + Math.Pow(t - 1, 5));
                case Ease.InOutQuint: return (float)(t < 0.5 ? 16 * Math.Pow(t, 5) : 1 + 16 * Math.Pow(t - 1, 5));
                case Ease.InExpo: return (float)(t <= 0 ? 0 : Math.Pow(2, 10 * (t - 1)));
                case Ease.OutExpo: return (float)(t >= 1 ? 1 : 1 - Math.Pow(2, -10 * t));
                case Ease.InOutExpo:
                    if (t <= 0) return 0;
                    if (t >= 1) return 1;
                    return (float)(t < 0.5 ? 0.5 * Math.Pow(2, 20 * t - 10) : 1 - 0.5 * Math.Pow(2, -20 * t + 10));
                case Ease.InCirc: return (float)(1 - Math.Sqrt(Math.Max(0, 1 - t * t)));
                case Ease.OutCirc: return (float)Math.Sqrt(Math.Max(0, 1 - (t - 1) * (t - 1)));
                case Ease.InOutCirc:
                    return (float)(t < 0.5
                        ? 0.5 * (1 - Math.Sqrt(Math.Max(0, 1 - 4 * t * t)))
                        : 0.5 * (Math.Sqrt(Math.Max(0, 1 - (2 * t - 2) * (2 * t - 2))) + 1));
                case Ease.InElastic: return (float)InElastic(t);
                case Ease.OutElastic: return (float)(1 - InElastic(1 - t));
                case Ease.InOutElastic:
                    return (float)(t < 0.5 ? 0.5 * InElastic(2 * t) : 1 - 0.5 * InElastic(2 - 2 * t));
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
                case Ease.InBounce: return (float)(1 - OutBounce(1 - t));
                case Ease.OutBounce: return (float)OutBounce(t);
                case Ease.InOutBounce:
                    return (float)(t < 0.5 ? 0.5 * (1 - OutBounce(1 - 2 * t)) : 0.5 * OutBounce(2 * t - 1) + 0.5);
                default: return time;
            }
        }

        static double InElastic(double t)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            const double period = 0.3;
            return -Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1 - period / 4) * (2 * Math.PI) / period);
        }

        static double OutBounce(double t)
        {
            if (t < 1 / 2.75) return 7.5625 * t * t;
            if (t < 2 / 2.75) { t -= 1.5 / 2.75; return 7.5625 * t * t + 0.75; }
            if (t < 2.5 / 2.75) { t -= 2.25 / 2.75; return 7.5625 * t * t + 0.9375; }
            t -= 2.625 / 2.75;
            return 7.5625 * t * t + 0.984375;
        }
    }
}
