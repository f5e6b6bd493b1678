// Stand-in for Caliburn.Micro.IEventAggregator (Caliburn.Micro, whose served Core 5.x has another
// API): subscribers implement IHandle<T>; a publication reaches every live subscriber that handles
// the message's type, on the thread the publication's marshal chooses.
using System;

namespace Caliburn.Micro
{
    public interface IEventAggregator
    {
        bool HandlerExistsFor(Type messageType);

        void Subscribe(object subscriber);

        // Subscribes so that this subscriber's handlers are queued to the UI thread.
        void SubscribeBeginOnUIThread(object subscriber);

        void Unsubscribe(object subscriber);

        void Publish(object message, Action<Action> marshal);
    }
}
