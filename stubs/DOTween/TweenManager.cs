// Stand-in for DOTween: the list of running tweens, stepped once a frame by the engine stand-in
// (UnityEngine.EngineLoop.LateTick) with Time.deltaTime, and emptied by EngineLoop.OnReset.
// A tween created during a frame first moves at the next LateTick.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static bool hooked;

        internal static void Add(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                EngineLoop.LateTick += Step;
                EngineLoop.OnReset += Clear;
            }
            tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        // The running top-level tweens (not the ones inside a sequence), oldest first.
        internal static List<Tween> Active()
        {
            List<Tween> result = new List<Tween>();
            foreach (Tween t in tweens)
            {
                if (t.active && t.sequence == null)
                    result.Add(t);
            }
            return result;
        }

        private static void Step()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.sequence != null)
                    continue;
                t.elapsed += dt;
                t.GoTo(t.elapsed);
            }
            tweens.RemoveAll(t => !t.active || t.sequence != null);
        }

        private static void Clear()
        {
            foreach (Tween t in tweens)
                t.active = false;
            tweens.Clear();
            ShakeRandom.Reset();
            hooked = false;
            EngineLoop.LateTick -= Step;
            EngineLoop.OnReset -= Clear;
        }
    }
}
