// Stand-in for UnityEngine.AudioSource and AudioClip: keep their state (a clip its sample data); a playing source's time advances with the frames' real time and stops at the clip's end unless looping; no sound is made.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; }
        public int frequency { get; }
        public int samples => (int)(length * frequency);

        /// <summary>
        /// Unity builds clips with AudioClip.Create and has no public constructor like this one.
        /// </summary>
        public AudioClip(string name, float length, int frequency = 44100)
        {
            this.name = name; this.length = length; this.frequency = frequency;
        }

        float[] _data = new float[0];

        public bool GetData(float[] data, int offsetSamples)
        {
            Array.Clear(data, 0, data.Length);
            if (offsetSamples < _data.Length) Array.Copy(_data, offsetSamples, data, 0, Math.Min(data.Length, _data.Length - offsetSamples));
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            if (_data.Length < offsetSamples + data.Length) Array.Resize(ref _data, offsetSamples + data.Length);
            Array.Copy(data, 0, _data, offsetSamples, data.Length);
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, minDistance = 1f, maxDistance = 500f;
        public bool loop, playOnAwake = true;
        public float time;
        bool _playing;
        float _delay, _lastReal;

        public bool isPlaying => _playing;

        public void Play() => Play(0UL);
        public void Play(ulong delay)
        {
            if (clip == null) return;
            time = 0;
            _playing = true;
            _delay = delay / 44100f;
            _lastReal = Time.realtimeSinceStartup;
        }
        public void Stop() { _playing = false; time = 0; }

        internal override void EngineAwake() { if (playOnAwake) Play(); }

        internal override void EngineUpdate()
        {
            float now = Time.realtimeSinceStartup, dt = now - _lastReal;
            _lastReal = now;
            if (!isPlaying) return;
            if (clip == null) { Stop(); return; }
            if (_delay > 0) { float d = Math.Min(_delay, dt); _delay -= d; dt -= d; }
            time += dt * pitch;
            if (time < clip.length) return;
            if (loop && clip.length > 0) time %= clip.length; else Stop();
        }
    }
}
