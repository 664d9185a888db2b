// Stand-in for Unity's MeshFilter (UnityEngine): the mesh an object shows; mesh gives the filter its own copy
// of the shared mesh (a new empty one if it has none) on first use, as Unity does.
using System;

namespace UnityEngine
{
    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        [NonSerialized] bool instanced;

        public Mesh mesh
        {
            get
            {
                if (!instanced) sharedMesh = sharedMesh ? sharedMesh.Instance() : new Mesh();
                instanced = true;
                return sharedMesh;
            }
            set
            {
                sharedMesh = value;
                instanced = true;
            }
        }
    }
}
