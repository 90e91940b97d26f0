// Stand-in for DOTween: the static entry point (new sequences, kill and query by target).
namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        // True while a tween whose target is targetOrId runs (or waits for its delay).
        public static bool IsTweening(object targetOrId)
        {
            foreach (Tween t in TweenManager.Active())
            {
                if (Matches(t, targetOrId))
                    return true;
            }
            return false;
        }

        // Kills the tweens whose target is targetOrId (completing them first if asked); returns how many.
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in TweenManager.Active())
            {
                if (Matches(t, targetOrId))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        private static bool Matches(Tween t, object targetOrId)
        {
            if (targetOrId == null)
                return false;
            return ReferenceEquals(t.target, targetOrId);
        }
    }
}
