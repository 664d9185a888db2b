// Stand-in for Unity's Physics (UnityEngine): Raycast finds the nearest enabled BoxCollider of an active object
// on the masked layers.
namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            foreach (GameObject g in EngineHost.objects)
            {
                if (g.destroyed || !g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0) continue;
                foreach (Component c in g.components)
                {
                    // Only enabled BoxColliders are tested here; Unity's Raycast also hits every
                    // other collider type.
                    var box = c as BoxCollider;
                    float distance = box != null && box.enabled ? box.Hit(ray, maxDistance) : -1f;
                    if (distance >= 0f && distance < hitInfo.distance)
                        hitInfo = new RaycastHit { distance = distance, collider = box, point = ray.origin + ray.direction * distance };
                }
            }
            return hitInfo.collider != null;
        }
    }
}
