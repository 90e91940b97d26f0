// Stand-in for DOTween: the Transform shortcuts (moves, scales, rotations, paths, punches and shakes).
// Each returns a Tweener whose target is the transform, with DOTween's default ease OutQuad (Linear for punches,
// shakes and paths, whose shape is their own). Start values are taken when the tween starts (after its delay).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.To(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Tweener.To(target, () => target.position.y, y => target.position = WithY(target.position, y), endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Tweener.To(target, () => target.localPosition.y, y => target.localPosition = WithY(target.localPosition, y), endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.To(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Turns the euler angles to endValue the short way round each axis.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            Vector3 change = Vector3.zero;
            return new Tweener(target, duration, () =>
            {
                from = target.eulerAngles;
                change = new Vector3(ShortAngle(from.x, endValue.x), ShortAngle(from.y, endValue.y), ShortAngle(from.z, endValue.z));
            }, e => target.eulerAngles = from + change * e);
        }

        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType)
        {
            return target.DOPath(path, duration, pathType, PathMode.Full3D, 10);
        }

        // Moves the position along the waypoints (starting from where the transform is) at an even speed,
        // on a CatmullRom curve through them, sampled `resolution` times between two waypoints. The path mode only
        // concerns orientation, which is not tweened here.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            Vector3[] waypoints = path == null ? new Vector3[0] : (Vector3[])path.Clone();
            List<Vector3> samples = new List<Vector3>();
            List<float> lengths = new List<float>();
            // This path tween is given Ease.Linear, while DOTween's DOPath keeps the default ease
            // (OutQuad unless changed), so there a path slows toward its end unless
            // SetEase(Ease.Linear) is added.
            return new Tweener(target, duration, () =>
            {
                List<Vector3> points = new List<Vector3> { target.position };
                points.AddRange(waypoints);
                BuildPath(points, Math.Max(1, resolution), samples, lengths);
            }, e => target.position = PointOnPath(samples, lengths, e), Ease.Linear);
        }

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(target, duration, () => from = target.localPosition, e =>
            {
                Vector3 p = from + punch * Punch(e, vibrato, elasticity);
                target.localPosition = snapping ? Snap(p) : p;
            }, Ease.Linear);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(target, duration, () => from = target.localScale,
                e => target.localScale = from + punch * Punch(e, vibrato, elasticity), Ease.Linear);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            return target.DOShakePosition(duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Vector3 from = Vector3.zero;
            Vector3[] offsets = ShakeRandom.Offsets(duration, strength, vibrato, randomness, fadeOut);
            return new Tweener(target, duration, () => from = target.localPosition, e =>
            {
                Vector3 p = from + ShakeRandom.At(offsets, e);
                target.localPosition = snapping ? Snap(p) : p;
            }, Ease.Linear);
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Vector3 from = Vector3.zero;
            Vector3[] offsets = ShakeRandom.Offsets(duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut);
            return new Tweener(target, duration, () => from = target.localScale,
                e => target.localScale = from + ShakeRandom.At(offsets, e), Ease.Linear);
        }

        private static Vector3 Lerp(Vector3 from, Vector3 to, float t)
        {
            return from + (to - from) * t;
        }

        private static Vector3 WithY(Vector3 v, float y)
        {
            v.y = y;
            return v;
        }

        private static float ShortAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        private static Vector3 Snap(Vector3 v)
        {
            return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
        }

        // A decaying oscillation: 0 at the start, out to about 1 (the punch) at once, back and forth `vibrato`
        // times with the swings past the start scaled by elasticity, and 0 again at the end.
        private static float Punch(float t, int vibrato, float elasticity)
        {
            if (t <= 0f || t >= 1f)
                return 0f;
            double wave = Math.Sin(Math.PI * Math.Max(1, vibrato) * t);
            if (wave < 0)
                wave *= Math.Max(0f, Math.Min(1f, elasticity));
            return (float)(wave * (1 - t));
        }

        private static void BuildPath(List<Vector3> points, int resolution, List<Vector3> samples, List<float> lengths)
        {
            samples.Clear();
            lengths.Clear();
            samples.Add(points[0]);
            for (int i = 0; i + 1 < points.Count; i++)
            {
                Vector3 p0 = i > 0 ? points[i - 1] : points[i] + (points[i] - points[i + 1]);
                Vector3 p1 = points[i];
                Vector3 p2 = points[i + 1];
                Vector3 p3 = i + 2 < points.Count ? points[i + 2] : p2 + (p2 - p1);
                for (int s = 1; s <= resolution; s++)
                {
                    float u = (float)s / resolution;
                    samples.Add(s == resolution ? p2 : CatmullRom(p0, p1, p2, p3, u));
                }
            }
            float total = 0f;
            lengths.Add(0f);
            for (int i = 1; i < samples.Count; i++)
            {
                total += (samples[i] - samples[i - 1]).magnitude;
                lengths.Add(total);
            }
        }

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float u)
        {
            float u2 = u * u;
            float u3 = u2 * u;
            return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
        }

        private static Vector3 PointOnPath(List<Vector3> samples, List<float> lengths, float t)
        {
            if (samples.Count == 0)
                return Vector3.zero;
            float total = lengths[lengths.Count - 1];
            if (t >= 1f || total <= 0f)
                return samples[samples.Count - 1];
            if (t <= 0f)
                return samples[0];
            float at = t * total;
            for (int i = 1; i < samples.Count; i++)
            {
                if (lengths[i] >= at)
                {
                    float segment = lengths[i] - lengths[i - 1];
                    float k = segment <= 0f ? 1f : (at - lengths[i - 1]) / segment;
                    return Lerp(samples[i - 1], samples[i], k);
                }
            }
            return samples[samples.Count - 1];
        }
    }
}
