// Stand-in for Unity's ParticleSystem: no particles; Play/Stop do nothing; the main module keeps its loop flag.
namespace UnityEngine
{
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        internal bool m_Loop = true;

        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }

            public bool loop { get => m_System.m_Loop; set => m_System.m_Loop = value; }
        }

        public MainModule main => new MainModule(this);

        public void Play() { }

        public void Stop() { }
    }
}
