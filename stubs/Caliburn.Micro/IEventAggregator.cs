// Stand-in for Caliburn.Micro.IEventAggregator (Caliburn.Micro, whose served Core 5.x has another
// API): publishes messages to the subscribers that handle them.
using System;

namespace Caliburn.Micro
{
    public interface IEventAggregator
    {
        // Whether a live subscriber handles messages of the type.
        bool HandlerExistsFor(Type messageType);

        // Adds a subscriber; it receives every message whose type one of its IHandle<T> accepts.
        void Subscribe(object subscriber);

        void Unsubscribe(object subscriber);

        // Delivers the message to every subscriber that handles it, through marshal (which runs
        // the delivery on the thread it chooses).
        void Publish(object message, Action<Action> marshal);
    }
}
