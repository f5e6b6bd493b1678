// Stand-in for Caliburn.Micro.IEventAggregator (Caliburn.Micro, whose served Core 5.x has another
// API): publishes messages to the subscribers that implement IHandle<T> for the message's type.
// The marshal given to Subscribe runs each delivery to that subscriber (null: on the publishing
// call); the marshal given to Publish runs the whole publication.
using System;

namespace Caliburn.Micro
{
    public interface IEventAggregator
    {
        void Subscribe(object subscriber, Action<Action> marshal);

        void Unsubscribe(object subscriber);

        void Publish(object message, Action<Action> marshal);
    }
}
