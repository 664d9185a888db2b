// Stand-in for Unity's Texture2D (UnityEngine): the type only. No pixels are held.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
    }
}
