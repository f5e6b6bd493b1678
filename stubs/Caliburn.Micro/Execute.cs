// Stand-in for Caliburn.Micro.Execute (Caliburn.Micro, whose served Core 5.x has another API): runs
// work on the UI thread, the thread that runs the engine's frame loop, through its
// SynchronizationContext. Before any thread runs the loop there is no UI thread, and the work runs
// at once on the caller's thread.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Caliburn.Micro
{
    public static class Execute
    {
        // Runs the action on the UI thread and returns when it has run.
        public static void OnUIThread(Action action)
        {
            if (!EngineLoop.HasMainThread || EngineLoop.IsMainThread)
                action();
            else
                EngineLoop.MainThreadContext.Send(_ => action(), null);
        }

        // Runs the action on the UI thread; the task completes when it has run.
        public static Task OnUIThreadAsync(Action action)
        {
            if (!EngineLoop.HasMainThread || EngineLoop.IsMainThread)
            {
                action();
                return Task.CompletedTask;
            }
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            EngineLoop.MainThreadContext.Post(_ =>
            {
                try
                {
                    action();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            }, null);
            return done.Task;
        }

        // Queues the action to the UI thread and returns at once; it runs on the loop's next pump.
        public static void BeginOnUIThread(Action action) =>
            EngineLoop.MainThreadContext.Post(_ => action(), null);
    }
}
