// Stand-in for Unity's MeshRenderer (UnityEngine): renders the MeshFilter's mesh; all state is Renderer's.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
