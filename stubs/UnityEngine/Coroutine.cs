// Stand-in for UnityEngine.Coroutine (the engine): a running coroutine of a MonoBehaviour, stepped
// by EngineLoop once a frame; yielding one waits until it ends.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitingOn;
        private float resumeAt;
        private int lastStepFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool finished { get; private set; }

        internal bool WaitsForEndOfFrame => waitingOn is WaitForEndOfFrame;

        internal void Stop()
        {
            finished = true;
            stack.Clear();
        }

        // Whether what the coroutine last yielded lets it go on now.
        internal bool CanResume(bool endOfFrame)
        {
            if (finished || lastStepFrame == Time.frameCount && !(endOfFrame && WaitsForEndOfFrame))
                return false;
            switch (waitingOn)
            {
                case WaitForEndOfFrame _:
                    return endOfFrame;
                case WaitForSeconds _:
                    return Time.time >= resumeAt;
                case Coroutine other:
                    return other.finished;
                case AsyncOperation operation:
                    return operation.isDone;
                // Every other yielded value, as yield null, resumes next frame; Unity resumes
                // WaitForFixedUpdate after FixedUpdate.
                default:
                    return !endOfFrame;
            }
        }

        // Runs the routine to its next yield; a yielded IEnumerator (CustomYieldInstruction
        // included) runs nested, inside this one.
        internal void Step()
        {
            lastStepFrame = Time.frameCount;
            waitingOn = null;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (finished)
                    return;
                if (!moved)
                {
                    stack.Pop();
                    continue;
                }
                var yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitingOn = yielded;
                if (yielded is WaitForSeconds wait)
                    resumeAt = Time.time + wait.seconds;
                return;
            }
            finished = true;
        }
    }
}
