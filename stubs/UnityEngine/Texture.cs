// Stand-in for Unity's Texture (UnityEngine): an image asset's size in pixels. No pixels are held.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }
}
