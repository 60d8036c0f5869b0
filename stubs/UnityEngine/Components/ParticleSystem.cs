// Stand-in for Unity's ParticleSystem: emission and play state held; no particle is simulated, only those handed in by SetParticles are kept.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        /// <summary>
        /// Unity's Particle also carries position, velocity, colour and more; here only the
        /// remaining lifetime is kept.
        /// </summary>
        public struct Particle
        {
            public float remainingLifetime;
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get => system.enableEmission;
                set => system.enableEmission = value;
            }
        }

        public bool enableEmission = true;
        // Plays on awake, as Unity's default.
        public bool isPlaying { get; private set; } = true;
        Particle[] particles = new Particle[0];

        public EmissionModule emission => new EmissionModule(this);

        public int particleCount => particles.Length;

        public void Play(bool withChildren = true) => SetPlaying(true, withChildren);

        public void Stop(bool withChildren = true) => SetPlaying(false, withChildren);

        void SetPlaying(bool value, bool withChildren)
        {
            isPlaying = value;
            if (withChildren)
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
                    child.isPlaying = value;
        }

        public int GetParticles(Particle[] output)
        {
            int count = Math.Min(output.Length, particles.Length);
            Array.Copy(particles, output, count);
            return count;
        }

        public void SetParticles(Particle[] input, int size)
        {
            particles = new Particle[size];
            Array.Copy(input, particles, size);
        }
    }
}
