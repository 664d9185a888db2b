// Stand-in for Unity's Animator (UnityEngine): no controller is loaded, so layer 0 sits in one motionless
// state, which Unity times as 1 second long; the state starts over each time the Animator is enabled and its
// normalized time runs with scaled time.
using System;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [NonSerialized] float enabledAt;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { normalizedTime = isActiveAndEnabled ? Time.time - enabledAt : 0f };
        }

        internal override void EngineEnable(bool on)
        {
            if (on) enabledAt = Time.time;
        }
    }
}
