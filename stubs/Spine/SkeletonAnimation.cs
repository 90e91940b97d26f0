// Stand-in for Spine's SkeletonAnimation (Spine.Unity): a skeleton component; nothing is drawn or animated.
namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        [System.NonSerialized]
        private Spine.AnimationState state;

        public Spine.AnimationState AnimationState
        {
            get
            {
                if (state == null)
                    state = new Spine.AnimationState();
                return state;
            }
        }
    }
}
