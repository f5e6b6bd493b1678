// Stand-in for Caliburn.Micro.Execute (Caliburn.Micro, whose served Core 5.x has another API): runs
// work on the UI thread, the thread that runs the engine's frame loop, through its
// SynchronizationContext. Before any thread runs the loop there is no UI thread, and the work runs
// at once on the caller's thread.
using System;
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

        // Queues the action to the UI thread and returns at once; with no UI thread yet it runs
        // at once on the caller's thread.
        public static void BeginOnUIThread(Action action)
        {
            if (!EngineLoop.HasMainThread)
                action();
            else
                EngineLoop.MainThreadContext.Post(_ => action(), null);
        }

        // Runs the action on the UI thread; the task ends when it has run (or failed).
        public static System.Threading.Tasks.Task OnUIThreadAsync(Action action)
        {
            if (!EngineLoop.HasMainThread || EngineLoop.IsMainThread)
            {
                try { action(); }
                catch (Exception e) { return System.Threading.Tasks.Task.FromException(e); }
                return System.Threading.Tasks.Task.CompletedTask;
            }

            var done = new System.Threading.Tasks.TaskCompletionSource<bool>(System.Threading.Tasks.TaskCreationOptions.RunContinuationsAsynchronously);
            EngineLoop.MainThreadContext.Post(_ =>
            {
                try { action(); done.SetResult(true); }
                catch (Exception e) { done.SetException(e); }
            }, null);
            return done.Task;
        }
    }
}
