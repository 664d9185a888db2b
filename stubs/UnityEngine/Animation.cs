// Stand-in for Unity's (legacy) Animation (UnityEngine): keeps its named AnimationStates (added with AddClip)
// and advances the playing ones in scaled time while the component is active and enabled; with playAutomatically
// it plays its default clip each time it is enabled. Nothing is posed.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        List<AnimationState> states = new List<AnimationState>();
        [NonSerialized] float synced;

        public AnimationState this[string name] { get { Sync(); return states.Find(s => s.name == name); } }

        public bool isPlaying { get { Sync(); return states.Exists(s => s.enabled); } }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.enabled;
        }

        public int GetClipCount() { return states.Count; }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = clip });
        }

        // plays the state of the default clip
        public bool Play()
        {
            AnimationState state = clip == null ? null : states.Find(s => s.clip == clip) ?? states.Find(s => s.name == clip.name);
            return state != null && Play(state.name);
        }

        // plays the named state from its current time and stops the others
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null || !isActiveAndEnabled) return false;
            foreach (AnimationState s in states)
                if (s != state && s.enabled) { s.enabled = false; s.time = 0f; }
            state.enabled = true;
            return true;
        }

        public void Stop(string name)
        {
            AnimationState state = this[name];
            if (state == null) return;
            state.enabled = false;
            state.time = 0f;
        }

        public IEnumerator GetEnumerator() { Sync(); return states.ToArray().GetEnumerator(); }

        internal override void EngineEnable(bool on)
        {
            if (!on) Advance();
            else
            {
                synced = Time.time;
                if (playAutomatically) Play();
            }
        }

        void Sync()
        {
            if (isActiveAndEnabled) Advance();
            else synced = Time.time;
        }

        void Advance()
        {
            float dt = Time.time - synced;
            synced = Time.time;
            if (dt > 0f)
                foreach (AnimationState s in states)
                    if (s.enabled) s.Advance(dt);
        }
    }
}
