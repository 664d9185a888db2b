// Stand-in for Unity's AsyncOperation (UnityEngine): a scene load here finishes at once.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }
    }
}
