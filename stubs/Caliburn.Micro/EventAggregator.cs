// Stand-in for Caliburn.Micro.EventAggregator (Caliburn.Micro, whose served Core 5.x has another
// API): keeps its subscribers by weak reference and delivers each message to every IHandle<T> of
// every live subscriber whose T the message's type is assignable to.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Caliburn.Micro
{
    public class EventAggregator : IEventAggregator
    {
        private readonly List<WeakReference> subscribers = new List<WeakReference>();

        public bool HandlerExistsFor(Type messageType)
        {
            lock (subscribers)
            {
                return subscribers.Select(s => s.Target).Where(t => t != null)
                    .Any(t => HandledTypes(t).Any(h => h.IsAssignableFrom(messageType)));
            }
        }

        public void Subscribe(object subscriber)
        {
            if (subscriber == null)
                throw new ArgumentNullException(nameof(subscriber));
            lock (subscribers)
            {
                if (subscribers.Any(s => ReferenceEquals(s.Target, subscriber)))
                    return;
                subscribers.Add(new WeakReference(subscriber));
            }
        }

        public void Unsubscribe(object subscriber)
        {
            if (subscriber == null)
                throw new ArgumentNullException(nameof(subscriber));
            lock (subscribers)
            {
                subscribers.RemoveAll(s => ReferenceEquals(s.Target, subscriber));
            }
        }

        public void Publish(object message, Action<Action> marshal)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            if (marshal == null)
                throw new ArgumentNullException(nameof(marshal));

            object[] targets;
            lock (subscribers)
            {
                subscribers.RemoveAll(s => !s.IsAlive);
                targets = subscribers.Select(s => s.Target).Where(t => t != null).ToArray();
            }

            var messageType = message.GetType();
            marshal(() =>
            {
                foreach (var target in targets)
                {
                    foreach (var handled in HandledTypes(target).Where(h => h.IsAssignableFrom(messageType)))
                    {
                        try
                        {
                            typeof(IHandle<>).MakeGenericType(handled).GetMethod("Handle")
                                .Invoke(target, new[] { message });
                        }
                        catch (TargetInvocationException e) when (e.InnerException != null)
                        {
                            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                        }
                    }
                }
            });
        }

        private static IEnumerable<Type> HandledTypes(object subscriber) =>
            subscriber.GetType().GetInterfaces()
                .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IHandle<>))
                .Select(i => i.GetGenericArguments()[0]);
    }
}
