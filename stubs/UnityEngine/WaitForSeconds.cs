// Stand-in for Unity's WaitForSeconds (UnityEngine): a coroutine yielding it goes on after that much scaled time.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
