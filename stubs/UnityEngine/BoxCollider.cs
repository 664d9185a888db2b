// Stand-in for Unity's BoxCollider (UnityEngine): a box in the object's space; world bounds and ray hits
// follow the object's transform.
using System;

namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = transform.TransformPoint(center + Vector3.Scale(size * 0.5f,
                        new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
                    min = Vector3.Min(min, corner);
                    max = Vector3.Max(max, corner);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        // slab test in the box's own space (the ray's parameter is the same in both); a ray starting inside misses, as in Unity
        internal override float Hit(Ray ray, float maxDistance)
        {
            Vector3 o3 = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d3 = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o3;
            float[] o = { o3.x, o3.y, o3.z }, d = { d3.x, d3.y, d3.z }, half = { Math.Abs(size.x) / 2, Math.Abs(size.y) / 2, Math.Abs(size.z) / 2 };
            float near = 0f, far = maxDistance;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(d[axis]) < 1e-9f)
                {
                    if (Math.Abs(o[axis]) > half[axis]) return -1f;
                    continue;
                }
                float t1 = (-half[axis] - o[axis]) / d[axis], t2 = (half[axis] - o[axis]) / d[axis];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return -1f;
            }
            return near > 0f ? near : -1f;
        }
    }
}
