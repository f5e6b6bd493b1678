// Stand-in for Caliburn.Micro.EventAggregator (Caliburn.Micro, whose served Core 5.x has another
// API): keeps weak references to subscribers and really delivers each message to every IHandle<T>
// whose T the message is.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Caliburn.Micro
{
    public class EventAggregator : IEventAggregator
    {
        private readonly List<Handler> handlers = new List<Handler>();

        public virtual bool HandlerExistsFor(Type messageType)
        {
            lock (handlers)
            {
                return handlers.Any(h => h.Handles(messageType) && !h.IsDead);
            }
        }

        public virtual void Subscribe(object subscriber) => Subscribe(subscriber, null);

        public virtual void SubscribeBeginOnUIThread(object subscriber) => Subscribe(subscriber, Execute.BeginOnUIThread);

        private void Subscribe(object subscriber, Action<Action> handlerMarshal)
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            lock (handlers)
            {
                if (handlers.Any(h => h.Matches(subscriber)))
                    return;
                handlers.Add(new Handler(subscriber, handlerMarshal));
            }
        }

        public virtual void Unsubscribe(object subscriber)
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            lock (handlers)
            {
                handlers.RemoveAll(h => h.Matches(subscriber) || h.IsDead);
            }
        }

        public virtual void Publish(object message, Action<Action> marshal)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            if (marshal == null) throw new ArgumentNullException(nameof(marshal));

            Handler[] toNotify;
            lock (handlers)
            {
                handlers.RemoveAll(h => h.IsDead);
                toNotify = handlers.ToArray();
            }

            marshal(() =>
            {
                var messageType = message.GetType();
                foreach (var handler in toNotify)
                    handler.Handle(messageType, message);
            });
        }

        private sealed class Handler
        {
            private readonly WeakReference reference;
            private readonly Action<Action> handlerMarshal;
            private readonly Dictionary<Type, System.Reflection.MethodInfo> supportedHandlers = new Dictionary<Type, System.Reflection.MethodInfo>();

            public Handler(object subscriber, Action<Action> handlerMarshal)
            {
                reference = new WeakReference(subscriber);
                this.handlerMarshal = handlerMarshal;
                foreach (var @interface in subscriber.GetType().GetInterfaces()
                             .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IHandle<>)))
                {
                    var type = @interface.GetGenericArguments()[0];
                    supportedHandlers[type] = @interface.GetMethod("Handle");
                }
            }

            public bool IsDead => reference.Target == null;

            public bool Matches(object instance) => ReferenceEquals(reference.Target, instance);

            public bool Handles(Type messageType) => supportedHandlers.Keys.Any(t => t.IsAssignableFrom(messageType));

            public void Handle(Type messageType, object message)
            {
                var target = reference.Target;
                if (target == null)
                    return;

                foreach (var pair in supportedHandlers)
                {
                    if (!pair.Key.IsAssignableFrom(messageType))
                        continue;
                    var method = pair.Value;
                    if (handlerMarshal == null)
                        Invoke(method, target, message);
                    else
                        handlerMarshal(() => Invoke(method, target, message));
                }
            }

            private static void Invoke(System.Reflection.MethodInfo method, object target, object message)
            {
                try
                {
                    method.Invoke(target, new[] { message });
                }
                catch (System.Reflection.TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }
}
