// Stand-in for Unity's AnimatorStateInfo (UnityEngine): where an Animator layer's current state is.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }
}
