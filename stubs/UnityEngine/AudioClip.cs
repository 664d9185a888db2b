// Stand-in for Unity's AudioClip (UnityEngine): a sound asset; no samples are held, only its length in
// seconds, which the host sets when it makes a clip.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }
}
