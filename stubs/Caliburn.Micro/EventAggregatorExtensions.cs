// Stand-in for Caliburn.Micro.EventAggregatorExtensions (Caliburn.Micro, whose served Core 5.x has
// another API): the publish and subscribe forms the code calls. The UI thread is the thread that
// runs the engine's frame loop (see Execute).
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Caliburn.Micro
{
    public static class EventAggregatorExtensions
    {
        // The subscriber's handlers run on the publishing call.
        public static void Subscribe(this IEventAggregator eventAggregator, object subscriber) =>
            eventAggregator.Subscribe(subscriber, null);

        // The subscriber's handlers are queued to the UI thread, to run on a later pump.
        public static void SubscribeBeginOnUIThread(this IEventAggregator eventAggregator, object subscriber) =>
            eventAggregator.Subscribe(subscriber, Execute.BeginOnUIThread);

        public static void PublishOnCurrentThread(this IEventAggregator eventAggregator, object message) =>
            eventAggregator.Publish(message, action => action());

        public static void PublishOnBackgroundThread(this IEventAggregator eventAggregator, object message) =>
            eventAggregator.Publish(message, action => Task.Run(action));

        // Runs the publication on the UI thread and returns when it has run.
        public static void PublishOnUIThread(this IEventAggregator eventAggregator, object message) =>
            eventAggregator.Publish(message, Execute.OnUIThread);

        // Queues the publication to the UI thread and returns at once.
        public static void BeginPublishOnUIThread(this IEventAggregator eventAggregator, object message) =>
            eventAggregator.Publish(message, Execute.BeginOnUIThread);

        // Queues the publication to the UI thread; the task completes when it has run.
        public static Task PublishOnUIThreadAsync(this IEventAggregator eventAggregator, object message)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            eventAggregator.Publish(message, action => Execute.BeginOnUIThread(() =>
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
            }));
            return done.Task;
        }
    }
}
