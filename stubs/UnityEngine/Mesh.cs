// Stand-in for Unity's Mesh (UnityEngine): vertex data and triangles, handed out and taken in as copies as
// Unity does; a per-vertex array must be empty or as long as vertices, triangles must index existing
// vertices. RecalculateBounds and RecalculateNormals compute from the data.
using System;

namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        Vector4[] m_Tangents = new Vector4[0];
        Vector2[] m_Uv = new Vector2[0], m_Uv2 = new Vector2[0];
        Color[] m_Colors = new Color[0];
        BoneWeight[] m_BoneWeights = new BoneWeight[0];
        Matrix4x4[] m_Bindposes = new Matrix4x4[0];
        int[] m_Triangles = new int[0];

        public Bounds bounds { get; set; }

        public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); } }
        public Vector3[] normals { get { return Copy(m_Normals); } set { PerVertex(ref m_Normals, value, "normals"); } }
        public Vector4[] tangents { get { return Copy(m_Tangents); } set { PerVertex(ref m_Tangents, value, "tangents"); } }
        public Vector2[] uv { get { return Copy(m_Uv); } set { PerVertex(ref m_Uv, value, "uv"); } }
        public Vector2[] uv2 { get { return Copy(m_Uv2); } set { PerVertex(ref m_Uv2, value, "uv2"); } }
        public Color[] colors { get { return Copy(m_Colors); } set { PerVertex(ref m_Colors, value, "colors"); } }
        public BoneWeight[] boneWeights { get { return Copy(m_BoneWeights); } set { PerVertex(ref m_BoneWeights, value, "boneWeights"); } }
        public Matrix4x4[] bindposes { get { return Copy(m_Bindposes); } set { m_Bindposes = Copy(value); } }

        public int[] triangles
        {
            get { return Copy(m_Triangles); }
            set
            {
                value = value ?? new int[0];
                if (value.Length % 3 != 0 || Array.Exists(value, i => i < 0 || i >= m_Vertices.Length))
                    Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
                else m_Triangles = Copy(value);
            }
        }

        static T[] Copy<T>(T[] array) { return array == null ? new T[0] : (T[])array.Clone(); }

        void PerVertex<T>(ref T[] field, T[] value, string what)
        {
            value = value ?? new T[0];
            if (value.Length != 0 && value.Length != m_Vertices.Length)
                Debug.LogError("Mesh." + what + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
            else field = Copy(value);
        }

        // the filter's own copy of a shared mesh
        internal Mesh Instance()
        {
            var copy = (Mesh)MemberwiseClone();
            copy.name = name + " Instance";
            return copy;
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (Vector3 v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        // each vertex gets the sum of its triangles' area-weighted face normals, normalized
        public void RecalculateNormals()
        {
            var sum = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                Vector3 n = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                sum[a] += n;
                sum[b] += n;
                sum[c] += n;
            }
            for (int i = 0; i < sum.Length; i++) sum[i] = sum[i].normalized;
            m_Normals = sum;
        }

        // reorders data for the GPU's caches in Unity; the mesh's content stays the same
        public void Optimize() { }
    }
}
