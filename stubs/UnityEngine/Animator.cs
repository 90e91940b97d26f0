// Stand-in for Unity's Animator and RuntimeAnimatorController: nothing animates; the last state played and the last
// trigger set are recorded so that a test can see them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        /// <summary>Stand-in extra: the state name last given to Play/CrossFade.</summary>
        public string lastState { get; private set; }

        /// <summary>Stand-in extra: the last trigger set.</summary>
        public string lastTrigger { get; private set; }

        /// <summary>Stand-in extra: false after StopPlayback until the next Play/CrossFade.</summary>
        public bool isPlaying { get; private set; }

        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime) { lastState = stateName; isPlaying = true; }

        public void CrossFade(string stateName, float normalizedTransitionDuration) => CrossFade(stateName, normalizedTransitionDuration, -1);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { lastState = stateName; isPlaying = true; }

        public void SetTrigger(string name) { lastTrigger = name; m_Parameters[name] = true; }
        public void ResetTrigger(string name) { m_Parameters.Remove(name); }
        public void SetBool(string name, bool value) => m_Parameters[name] = value;
        public bool GetBool(string name) => m_Parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => m_Parameters[name] = value;
        public int GetInteger(string name) => m_Parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => m_Parameters[name] = value;
        public float GetFloat(string name) => m_Parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;

        public void StopPlayback() { isPlaying = false; }
        public void StartPlayback() { isPlaying = true; }
        public void Rebind() { }
    }
}
