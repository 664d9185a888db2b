// Stand-in for Unity's LineRenderer (UnityEngine): keeps its points, widths and space. Nothing is drawn.
using System;

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        public bool useWorldSpace = true;
        float startWidth = 1f, endWidth = 1f;
        Vector3[] positions = new Vector3[2];

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetVertexCount(int count) { Array.Resize(ref positions, count); }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length) Debug.LogError("LineRenderer.SetPosition index out of bounds!");
            else positions[index] = position;
        }
    }
}
