// Stand-in for Unity's MeshCollider (UnityEngine): present on objects; rays are tested against box colliders only.
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
    }
}
