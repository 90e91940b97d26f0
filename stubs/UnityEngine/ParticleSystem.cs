// Stand-in for Unity's ParticleSystem: no particles; Play/Stop/isPlaying and the main module's loop/duration.
namespace UnityEngine
{
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        internal bool m_Loop = true;
        internal float m_Duration = 5f;
        bool m_Playing;
        double m_PlayStart;

        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }

            public bool loop { get => m_System.m_Loop; set => m_System.m_Loop = value; }
            public float duration { get => m_System.m_Duration; set => m_System.m_Duration = value; }
        }

        public MainModule main => new MainModule(this);

        /// <summary>Looping systems play until stopped; others for their duration (simulated time).</summary>
        public bool isPlaying => m_Playing && (m_Loop || Time.s_Time - m_PlayStart < m_Duration);
        public bool isStopped => !isPlaying;
        public bool isPaused => false;
        public float duration => m_Duration;

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            m_Playing = true;
            m_PlayStart = Time.s_Time;
            if (withChildren) ForChildren(p => p.Play(false));
        }

        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            m_Playing = false;
            if (withChildren) ForChildren(p => p.Stop(false));
        }

        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { Stop(withChildren); }

        public void Clear() { }
        public void Clear(bool withChildren) { }

        public void Simulate(float t) { }

        void ForChildren(System.Action<ParticleSystem> action)
        {
            foreach (var p in gameObject.GetComponentsInChildren<ParticleSystem>(true))
                if (p != this) action(p);
        }
    }
}
