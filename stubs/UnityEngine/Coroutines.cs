// Stand-in for Unity's yield instructions and Coroutine handle: the Engine's frame loop resumes coroutines after
// `yield return null` (next frame), WaitForSeconds (virtual time), WaitForEndOfFrame, a nested IEnumerator or Coroutine
// (when it ends) and an AsyncOperation (when done; loads here finish at once). No WaitUntil/WaitWhile, no realtime waits.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal int yieldFrame;
        internal Func<bool> wait;
        internal bool endOfFrame, done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal AsyncOperation() { }
        public bool isDone => true;
    }

    public class ResourceRequest : AsyncOperation
    {
        internal ResourceRequest(Object asset) { this.asset = asset; }
        public Object asset { get; }
    }
}
