// Stand-in for Unity's Coroutine (UnityEngine): a running coroutine; the engine keeps its stack of nested
// IEnumerators and when it goes on (next frame, a time, or another coroutine's end).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string name;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int frame;
        internal float resumeAt;
        internal Coroutine waitFor;
    }
}
