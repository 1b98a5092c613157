// Stand-in for UnityEngine.Animation, AnimationClip, AnimationState and WrapMode: clips play for their length in the player loop (no curves are sampled).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
        public AnimationClip() { }
        public AnimationClip(string name, float length, WrapMode wrapMode = WrapMode.Default) { this.name = name; this.length = length; this.wrapMode = wrapMode; }
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        internal int owner;
        public bool enabled;
        public float time, speed = 1f;
        public WrapMode wrapMode;
        public float length => clip.length;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        List<AnimationState> _states = new List<AnimationState>();

        List<AnimationState> States
        {
            get
            {
                int id = GetInstanceID();
                if (_states.Exists(s => s.owner != id))
                    _states = _states.ConvertAll(s => new AnimationState { name = s.name, clip = s.clip, owner = id, enabled = s.enabled, time = s.time, speed = s.speed, wrapMode = s.wrapMode });
                return _states;
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s = States.Find(x => x.name == name);
                if (s == null && clip != null && clip.name == name) { AddClip(clip, name); s = States[_states.Count - 1]; }
                return s;
            }
        }

        public void AddClip(AnimationClip c, string name) { States.RemoveAll(x => x.name == name); _states.Add(new AnimationState { name = name, clip = c, owner = GetInstanceID() }); }
        public bool isPlaying => States.Exists(s => s.enabled);
        public bool IsPlaying(string name) => this[name]?.enabled == true;

        public bool Play() => clip != null && Play(clip.name);
        public bool Play(string name)
        {
            AnimationState s = this[name];
            // An unknown name returns false silently; Unity also logs a warning that the state
            // couldn't be found.
            if (s == null) return false;
            foreach (AnimationState o in States) if (o != s) { o.enabled = false; o.time = 0; }
            s.enabled = true;
            return true;
        }

        public void Stop() { foreach (AnimationState s in States) { s.enabled = false; s.time = 0; } }

        internal override void EngineAwake() { if (playAutomatically) Play(); }

        internal override void EngineUpdate()
        {
            foreach (AnimationState s in States)
            {
                if (!s.enabled) continue;
                s.time += Time.deltaTime * s.speed;
                WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : s.clip.wrapMode != WrapMode.Default ? s.clip.wrapMode : wrapMode;
                if (w == WrapMode.Loop || w == WrapMode.PingPong) continue;
                if (w == WrapMode.ClampForever) s.time = Mathf.Clamp(s.time, 0, s.length);
                else if (s.time >= s.length || s.time < 0) { s.enabled = false; s.time = 0; }
            }
        }
    }
}
