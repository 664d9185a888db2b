// Stand-in for Unity's Collider (UnityEngine): base of the colliders; it can be switched off and answers rays.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        // the distance along the ray to where it enters this collider, or a negative number
        internal virtual float Hit(Ray ray, float maxDistance) { return -1f; }
    }
}
