// Stand-in for Caliburn.Micro.EventAggregatorExtensions (Caliburn.Micro, whose served Core 5.x has
// another API): subscribing, and publishing on the UI thread (the thread that runs the engine's
// frame loop; before one runs, the caller's), on a background thread or on the current thread.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Caliburn.Micro
{
    public static class EventAggregatorExtensions
    {
        public static void Subscribe(this IEventAggregator eventAggregator, object subscriber)
        {
            eventAggregator.Subscribe(subscriber);
        }

        // Delivers on the UI thread and returns when delivered.
        public static void PublishOnUIThread(this IEventAggregator eventAggregator, object message)
        {
            eventAggregator.Publish(message, Execute.OnUIThread);
        }

        // Delivers on a thread-pool thread and returns at once.
        public static void PublishOnBackgroundThread(this IEventAggregator eventAggregator, object message)
        {
            eventAggregator.Publish(message, action => Task.Run(action));
        }

        // Delivers on the caller's thread.
        public static void PublishOnCurrentThread(this IEventAggregator eventAggregator, object message)
        {
            eventAggregator.Publish(message, action => action());
        }

        // Delivers on the UI thread; the task completes when delivered (or faults with the
        // handler's exception).
        public static Task PublishOnUIThreadAsync(this IEventAggregator eventAggregator, object message)
        {
            var completion = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            eventAggregator.Publish(message, action =>
            {
                void Deliver()
                {
                    try
                    {
                        action();
                        completion.TrySetResult(null);
                    }
                    catch (Exception e)
                    {
                        completion.TrySetException(e);
                    }
                }

                if (!EngineLoop.HasMainThread || EngineLoop.IsMainThread)
                    Deliver();
                else
                    EngineLoop.MainThreadContext.Post(_ => Deliver(), null);
            });
            return completion.Task;
        }
    }
}
