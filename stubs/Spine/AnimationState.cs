// Stand-in for Spine's AnimationState: setting an animation does nothing (nothing is animated).
namespace Spine
{
    public class AnimationState
    {
        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
        }
    }
}
