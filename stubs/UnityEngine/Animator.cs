// Stand-in for Unity's Animator and RuntimeAnimatorController: nothing animates; the last state played is recorded so
// that a test can see it.

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>Stand-in extra: the state name last given to Play/CrossFade.</summary>
        public string lastState { get; private set; }

        /// <summary>Stand-in extra: false after StopPlayback until the next Play/CrossFade.</summary>
        public bool isPlaying { get; private set; }

        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer, float normalizedTime) { lastState = stateName; isPlaying = true; }

        public void CrossFade(string stateName, float normalizedTransitionDuration) => CrossFade(stateName, normalizedTransitionDuration, -1);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { lastState = stateName; isPlaying = true; }

        public void SetTrigger(string name) { }

        public void StopPlayback() { isPlaying = false; }
    }
}
