// Stand-in for UnityEngine.ParticleSystem and the legacy ParticleEmitter: keep their settings and a list of live particles that are emitted, moved and aged each frame; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position, velocity;
            public float lifetime, startLifetime;
        }

        public bool playOnAwake = true, loop = true, enableEmission = true;
        public float duration = 5f, startLifetime = 5f, startSpeed = 5f, emissionRate = 10f;
        public Color startColor = Color.white;
        public int maxParticles = 1000;
        public float time;
        readonly List<Particle> _particles = new List<Particle>();
        bool _playing;
        float _toEmit;

        public bool isStopped => !_playing && _particles.Count == 0;
        public bool isPlaying => !isStopped;
        public int particleCount => _particles.Count;

        public void Play() { if (!_playing) { _playing = true; time = 0; _toEmit = 0; } }
        public void Stop() => _playing = false;

        /// <summary>
        /// Each particle starts at the transform's position and moves straight along its forward
        /// axis, with no emission shape or spread, unlike Unity's default cone shape.
        /// </summary>
        public void Emit(int count)
        {
            for (int i = 0; i < count && _particles.Count < maxParticles; i++)
                _particles.Add(new Particle
                {
                    position = transform.position, velocity = transform.rotation * Vector3.forward * startSpeed,
                    lifetime = startLifetime, startLifetime = startLifetime
                });
        }

        public int GetParticles(Particle[] into)
        {
            int n = System.Math.Min(into.Length, _particles.Count);
            _particles.CopyTo(0, into, 0, n);
            return n;
        }

        public void SetParticles(Particle[] from, int size)
        {
            _particles.Clear();
            for (int i = 0; i < size && i < from.Length; i++) if (from[i].lifetime > 0) _particles.Add(from[i]);
        }

        internal override void EngineAwake() { if (playOnAwake) Play(); }

        internal override void EngineUpdate()
        {
            float dt = Time.deltaTime;
            for (int i = _particles.Count - 1; i >= 0; i--)
            {
                Particle p = _particles[i];
                p.lifetime -= dt;
                p.position += p.velocity * dt;
                if (p.lifetime <= 0) _particles.RemoveAt(i); else _particles[i] = p;
            }
            if (!_playing) return;
            time += dt;
            if (time >= duration)
            {
                if (loop) time %= duration;
                else { _playing = false; time = duration; return; }
            }
            if (!enableEmission) return;
            _toEmit += emissionRate * dt;
            int n = (int)_toEmit;
            _toEmit -= n;
            Emit(n);
        }
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public float minEmission = 50f, maxEmission = 50f, minEnergy = 3f, maxEnergy = 3f;
        readonly List<float> _energies = new List<float>();
        float _toEmit;

        public int particleCount => _energies.Count;
        /// <summary>
        /// Count and energy both use the midpoint of their min and max, whereas Unity's legacy
        /// emitter picks random values between them.
        /// </summary>
        public void Emit() => Emit(Mathf.RoundToInt((minEmission + maxEmission) * 0.5f));
        public void Emit(int count) { for (int i = 0; i < count; i++) _energies.Add((minEnergy + maxEnergy) * 0.5f); }

        internal override void EngineUpdate()
        {
            for (int i = _energies.Count - 1; i >= 0; i--)
                if ((_energies[i] -= Time.deltaTime) <= 0) _energies.RemoveAt(i);
            if (!emit) return;
            _toEmit += (minEmission + maxEmission) * 0.5f * Time.deltaTime;
            int n = (int)_toEmit;
            _toEmit -= n;
            Emit(n);
        }
    }
}
