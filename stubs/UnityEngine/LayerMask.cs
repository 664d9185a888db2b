// Stand-in for Unity's LayerMask (UnityEngine): a bit per layer. Layer names follow Unity's built-in layers;
// the project's own layer names take the free user layers (8..31) in the order they are first asked for.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        [SerializeField] int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }

        public static int NameToLayer(string layerName)
        {
            int layer = layerName.Length == 0 ? -1 : names.IndexOf(layerName);
            if (layer < 0 && names.Count < 32 && layerName.Length > 0)
            {
                names.Add(layerName);
                layer = names.Count - 1;
            }
            return layer;
        }
    }
}
