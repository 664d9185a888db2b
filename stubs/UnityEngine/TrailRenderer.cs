// Stand-in for Unity's TrailRenderer (UnityEngine): how long its trail lasts, in seconds. Nothing is drawn.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        public float time = 5f;
    }
}
