// Stand-in for Unity's ParticleSystem: nothing is simulated; it keeps the play / stop state, the
// emission settings, its time and a list of particles that GetParticles and SetParticles read and
// write. Play, Stop, Clear and IsAlive include the child systems by default, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
        }

        public float emissionRate = 10f;
        public bool enableEmission = true;

        [NonSerialized] private bool m_Playing;
        [NonSerialized] private float m_Time;
        [NonSerialized] private List<Particle> m_Particles = new List<Particle>();

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public bool isStopped
        {
            get { return !m_Playing; }
        }

        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        public int particleCount
        {
            get { return m_Particles.Count; }
        }

        // A stopped system starts again from time 0.
        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (!system.m_Playing)
                {
                    system.m_Time = 0f;
                    system.m_Playing = true;
                }
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.m_Playing = false;
            }
        }

        public void Clear(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                system.m_Particles.Clear();
            }
        }

        // Alive while playing or while it still holds particles.
        public bool IsAlive(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
            {
                if (system.m_Playing || system.m_Particles.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public int GetParticles(Particle[] particles)
        {
            int count = Math.Min(particles.Length, m_Particles.Count);
            m_Particles.CopyTo(0, particles, 0, count);
            return count;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            m_Particles = new List<Particle>(particles);
            m_Particles.RemoveRange(size, m_Particles.Count - size);
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this };
        }

        internal static void Advance(float dt)
        {
            foreach (ParticleSystem system in FindObjectsOfType<ParticleSystem>())
            {
                if (system.m_Playing)
                {
                    system.m_Time += dt;
                }
            }
        }
    }
}
