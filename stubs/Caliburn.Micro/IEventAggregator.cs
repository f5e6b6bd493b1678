// Stand-in for Caliburn.Micro.IEventAggregator (Caliburn.Micro, whose served Core 5.x has another
// API): delivers published messages to the subscribers that implement IHandle<T> for the message's
// type. The code calls the publish and subscribe forms on the interface itself, with or without
// importing the namespace. The UI thread is the thread that runs the engine's frame loop (see
// Execute).
using System;
using System.Threading.Tasks;

namespace Caliburn.Micro
{
    public interface IEventAggregator
    {
        // The subscriber's handlers run on the publishing call.
        void Subscribe(object subscriber);

        // The subscriber's handlers are queued to the UI thread, to run on a later pump.
        void SubscribeBeginOnUIThread(object subscriber);

        void Unsubscribe(object subscriber);

        // The marshal runs the whole publication.
        void Publish(object message, Action<Action> marshal);

        void PublishOnCurrentThread(object message);

        void PublishOnBackgroundThread(object message);

        // Runs the publication on the UI thread and returns when it has run.
        void PublishOnUIThread(object message);

        // Queues the publication to the UI thread and returns at once.
        void BeginPublishOnUIThread(object message);

        // Queues the publication to the UI thread; the task completes when it has run.
        Task PublishOnUIThreadAsync(object message);
    }
}
