// Stand-in for Unity's Light (UnityEngine): colour and intensity it would light with. Nothing is lit.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }
}
