// Stand-in for the engine's main-thread SynchronizationContext (internal to the engine): work
// posted from any thread runs on the thread that runs EngineLoop, once a frame; Send from another
// thread waits until it has run there.
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    internal sealed class UnitySynchronizationContext : SynchronizationContext
    {
        private readonly ConcurrentQueue<WorkItem> queue = new ConcurrentQueue<WorkItem>();

        internal int MainThreadId { get; set; } = -1;

        public override void Post(SendOrPostCallback d, object state) => queue.Enqueue(new WorkItem(d, state, null));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread.ManagedThreadId == MainThreadId)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                var item = new WorkItem(d, state, done);
                queue.Enqueue(item);
                done.Wait();
                if (item.Error != null)
                    throw new TargetInvocationException(item.Error);
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        // Runs what was posted before this call; what that posts runs on the next frame.
        internal void Pump()
        {
            for (int count = queue.Count; count > 0 && queue.TryDequeue(out var item); count--)
                item.Run();
        }

        private sealed class WorkItem
        {
            private readonly SendOrPostCallback callback;
            private readonly object state;
            private readonly ManualResetEventSlim done;

            public WorkItem(SendOrPostCallback callback, object state, ManualResetEventSlim done)
            {
                this.callback = callback;
                this.state = state;
                this.done = done;
            }

            public Exception Error { get; private set; }

            public void Run()
            {
                try
                {
                    callback(state);
                }
                catch (Exception e)
                {
                    if (done == null)
                        Debug.LogException(e);
                    Error = e;
                }
                finally
                {
                    done?.Set();
                }
            }
        }
    }
}
