// Stand-in for Unity's Collision (UnityEngine): what a collision callback receives; nothing simulates physics here.
namespace UnityEngine
{
    public class Collision
    {
    }
}
