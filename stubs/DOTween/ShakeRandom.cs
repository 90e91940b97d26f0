// Stand-in for DOTween: the random offsets of a shake. They come from a generator of their own (restarted by
// EngineLoop.OnReset), so shakes do not disturb UnityEngine.Random and runs repeat.
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal static class ShakeRandom
    {
        private static System.Random random = new System.Random(0);

        internal static void Reset()
        {
            random = new System.Random(0);
        }

        // Offsets at evenly spaced times 0..1: none at the start and at the end, in between a swing of `strength`
        // (fading towards the end when fadeOut) whose direction turns round, give or take `randomness` degrees.
        internal static Vector3[] Offsets(float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut)
        {
            int count = Math.Max(2, (int)(vibrato * duration));
            Vector3[] offsets = new Vector3[count + 1];
            double angle = random.NextDouble() * 360.0;
            for (int i = 1; i < count; i++)
            {
                double fade = fadeOut ? 1.0 - (double)i / count : 1.0;
                double radians = angle * Math.PI / 180.0;
                offsets[i] = new Vector3((float)(Math.Cos(radians) * strength.x * fade), (float)(Math.Sin(radians) * strength.y * fade), 0f);
                angle += 180.0 + (random.NextDouble() * 2.0 - 1.0) * randomness;
            }
            return offsets;
        }

        internal static Vector3 At(Vector3[] offsets, float t)
        {
            if (t <= 0f || t >= 1f)
                return Vector3.zero;
            float at = t * (offsets.Length - 1);
            int i = (int)at;
            float k = at - i;
            return offsets[i] + (offsets[i + 1] - offsets[i]) * k;
        }
    }
}
