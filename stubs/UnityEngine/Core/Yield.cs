// Stand-in for Unity's yield instructions (YieldInstruction, WaitForSeconds, Coroutine, AsyncOperation).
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

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    // A running coroutine: a stack of iterators (nested IEnumerators run to completion before the outer resumes).
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        float resumeAt = float.NegativeInfinity;
        object waitingOn;
        internal bool done;
        int steppedFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        // Runs the coroutine until its next yield that waits (a frame, seconds, another coroutine, a load).
        internal void Step()
        {
            if (done || steppedFrame == Time.frameCount) return;
            if (Time.time < resumeAt) return;
            if (waitingOn is Coroutine other && !other.done) return;
            if (waitingOn is AsyncOperation op && !op.isDone) return;
            waitingOn = null;
            steppedFrame = Time.frameCount;
            while (!done && stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (System.Exception e) { done = true; EngineHost.Report(e); return; }
                if (!more) { stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                else if (y is Coroutine || y is AsyncOperation) waitingOn = y;
                // Any other yielded value, null included, ends this frame's step, so the routine
                // resumes on the next frame; Unity resumes WaitForEndOfFrame later in the same
                // frame instead.
                return;
            }
            done = true;
        }
    }
}
