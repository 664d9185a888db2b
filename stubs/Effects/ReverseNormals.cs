// Stand-in for ReverseNormals (a community mesh helper): on Start turns the MeshFilter's mesh inside
// out, negating every normal and reversing the winding of every triangle.
using UnityEngine;

public class ReverseNormals : MonoBehaviour
{
    void Start()
    {
        MeshFilter filter = GetComponent<MeshFilter>();
        if (filter == null || filter.mesh == null)
        {
            return;
        }
        Mesh mesh = filter.mesh;
        Vector3[] normals = mesh.normals;
        for (int i = 0; i < normals.Length; i++)
        {
            normals[i] = -normals[i];
        }
        mesh.normals = normals;
        int[] triangles = mesh.triangles;
        for (int i = 0; i + 2 < triangles.Length; i += 3)
        {
            int first = triangles[i];
            triangles[i] = triangles[i + 1];
            triangles[i + 1] = first;
        }
        mesh.triangles = triangles;
    }
}
