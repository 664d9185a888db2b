// Stand-in for Unity's Texture2D (UnityEngine): a texture made at a given size. No pixels are held.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
