// Stand-in for Unity's Renderer (UnityEngine): its materials (material/materials give the renderer its own
// copies of the shared ones on first use, as Unity does), world bounds from the MeshFilter's mesh, and
// isVisible: enabled on an active object whose bounds' centre lies in the view of an enabled camera that
// draws its layer. Nothing is drawn.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] mats = new Material[0];
        [NonSerialized] bool instanced;

        public Material material
        {
            get { Instance(); return mats.Length > 0 ? mats[0] : null; }
            set
            {
                Instance();
                if (mats.Length == 0) mats = new Material[1];
                mats[0] = value;
            }
        }

        public Material[] materials
        {
            get { Instance(); return (Material[])mats.Clone(); }
            set { mats = (Material[])value.Clone(); instanced = true; }
        }

        void Instance()
        {
            if (instanced) return;
            instanced = true;
            mats = mats.Select(m => m ? m.Instance() : m).ToArray();
        }

        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                if (filter == null || filter.sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
                Bounds local = filter.sharedMesh.bounds;
                Matrix4x4 toWorld = transform.localToWorldMatrix;
                Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = toWorld.MultiplyPoint3x4(local.center + Vector3.Scale(local.extents,
                        new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
                    min = Vector3.Min(min, corner);
                    max = Vector3.Max(max, corner);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy) return false;
                Vector3 centre = bounds.center;
                return EngineHost.objects.Where(g => !g.destroyed).SelectMany(g => g.GetComponents<Camera>()).Any(c =>
                {
                    if (!c.isActiveAndEnabled || (c.cullingMask & (1 << gameObject.layer)) == 0) return false;
                    Vector3 p = c.WorldToScreenPoint(centre);
                    return p.z > 0f && p.x >= c.rect.x * Screen.width && p.x <= (c.rect.x + c.rect.width) * Screen.width
                        && p.y >= c.rect.y * Screen.height && p.y <= (c.rect.y + c.rect.height) * Screen.height;
                });
            }
        }
    }
}
