// Stand-in for Unity's YieldInstruction (UnityEngine): base of what a coroutine may yield.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
