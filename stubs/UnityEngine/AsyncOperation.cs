// Stand-in for UnityEngine.AsyncOperation (the engine): an operation that completes later; a
// coroutine yielding it resumes once isDone; completed is raised on the main thread.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> completedHandlers;

        public bool isDone { get; private set; }

        // A handler added after completion is called at once, as in the engine.
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                    value(this);
                else
                    completedHandlers += value;
            }
            remove => completedHandlers -= value;
        }

        // Called by the stand-in that runs the operation, on the main thread.
        internal void Complete()
        {
            if (isDone)
                return;
            isDone = true;
            var handlers = completedHandlers;
            completedHandlers = null;
            handlers?.Invoke(this);
        }

        // As the engine does, completes on the main thread in a later frame; before any frame has
        // run, at once.
        internal void CompleteOnMainThread()
        {
            if (EngineLoop.HasMainThread)
                EngineLoop.MainThreadContext.Post(_ => Complete(), null);
            else
                Complete();
        }
    }
}
