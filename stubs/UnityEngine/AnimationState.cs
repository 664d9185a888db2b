// Stand-in for Unity's AnimationState (UnityEngine): one clip's playback in an Animation: time runs at speed
// while enabled; a clip that is not looping stops at its end (either end when played backwards) and its
// time goes back to 0, as Unity's default wrap mode does.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public float time;
        public bool enabled;

        public float length { get { return clip != null ? clip.length : 0f; } }

        internal void Advance(float dt)
        {
            time += dt * speed;
            if (speed > 0f ? time >= length : speed < 0f && time <= 0f)
            {
                enabled = false;
                time = 0f;
            }
        }
    }
}
