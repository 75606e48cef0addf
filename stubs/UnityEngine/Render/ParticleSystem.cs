// Stands in for Unity's UnityEngine.ParticleSystem: the module values set, no particles.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool m_EmissionEnabled = true;
        MinMaxCurve m_StartRotation;

        public void Play() { }
        public void Stop() { }

        public EmissionModule emission => new EmissionModule(this);
        public MainModule main => new MainModule(this);

        // The modules are handles on their system, as in Unity.
        public struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }
            public bool enabled { get => m_System.m_EmissionEnabled; set => m_System.m_EmissionEnabled = value; }
        }

        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public MinMaxCurve startRotation { get => m_System.m_StartRotation; set => m_System.m_StartRotation = value; }
        }

        public struct MinMaxCurve
        {
            /// <summary>
            /// The float is dropped here, unlike Unity, where the curve keeps it as its constant
            /// value.
            /// </summary>
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve();
        }
    }
}
