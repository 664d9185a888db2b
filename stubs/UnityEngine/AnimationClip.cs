// Stand-in for Unity's AnimationClip (UnityEngine): a named clip; it holds no curves, only its length in
// seconds, which the host sets when it makes a clip.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }
}
