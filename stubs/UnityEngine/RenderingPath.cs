// Stand-in for Unity's RenderingPath (UnityEngine).
namespace UnityEngine
{
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2 }
}
