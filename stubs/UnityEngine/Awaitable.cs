// Stand-in for UnityEngine.Awaitable (the engine): awaits that move the rest of a method to a pool
// thread, to the thread that runs the frame loop, or to the loop's next frame. Before any thread
// runs the loop, the main-thread forms go on at once on the caller's thread.
using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
    public class Awaitable
    {
        private readonly Func<bool> isCompleted;
        private readonly Action<Action> schedule;
        private readonly CancellationToken cancellationToken;

        private Awaitable(Func<bool> isCompleted, Action<Action> schedule, CancellationToken cancellationToken = default)
        {
            this.isCompleted = isCompleted;
            this.schedule = schedule;
            this.cancellationToken = cancellationToken;
        }

        public static Awaitable BackgroundThreadAsync() =>
            new Awaitable(() => Thread.CurrentThread.IsThreadPoolThread, c => ThreadPool.QueueUserWorkItem(_ => c()));

        public static Awaitable MainThreadAsync() =>
            new Awaitable(() => !EngineLoop.HasMainThread || EngineLoop.IsMainThread, PostToMainThread);

        // Continues when the loop runs its next frame (the main-thread context is pumped once a frame).
        public static Awaitable NextFrameAsync(CancellationToken cancellationToken = default) =>
            new Awaitable(() => false, PostToMainThread, cancellationToken);

        private static void PostToMainThread(Action continuation)
        {
            if (EngineLoop.HasMainThread)
                EngineLoop.MainThreadContext.Post(_ => continuation(), null);
            else
                ThreadPool.QueueUserWorkItem(_ => continuation());
        }

        public Awaiter GetAwaiter() => new Awaiter(this);

        public readonly struct Awaiter : INotifyCompletion
        {
            private readonly Awaitable awaitable;

            internal Awaiter(Awaitable awaitable)
            {
                this.awaitable = awaitable;
            }

            public bool IsCompleted => awaitable.isCompleted();

            public void OnCompleted(Action continuation) => awaitable.schedule(continuation);

            public void GetResult() => awaitable.cancellationToken.ThrowIfCancellationRequested();
        }

        // Continues when the operation is done, on the thread that completes it (the main thread).
        internal static Awaitable FromAsyncOperation(AsyncOperation operation) =>
            new Awaitable(() => operation.isDone, continuation => operation.completed += _ => continuation());
    }
}
