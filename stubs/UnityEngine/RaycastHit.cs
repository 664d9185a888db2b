// Stand-in for Unity's RaycastHit (UnityEngine): where a ray met a collider.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
        internal float distance;
    }
}
