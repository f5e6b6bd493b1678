// Stand-in for Caliburn.Micro.EventAggregator (Caliburn.Micro, whose served Core 5.x has another
// API): keeps weak references to its subscribers and delivers each published message to every live
// subscriber's IHandle<T>.Handle whose T the message is assignable to, on the thread its marshals
// choose. A subscriber on the UI thread gets a message published there at once (as the app's device
// pairing relies on: a connecting device's status change must reach the scan list before the list
// marks it pending), one published on another thread on the loop's next pump.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Caliburn.Micro
{
    public class EventAggregator : IEventAggregator
    {
        private readonly List<Handler> handlers = new List<Handler>();

        public void Subscribe(object subscriber) => Subscribe(subscriber, null);

        public void SubscribeBeginOnUIThread(object subscriber) =>
            Subscribe(subscriber, action =>
            {
                if (UnityEngine.EngineLoop.IsMainThread)
                    action();
                else
                    Execute.BeginOnUIThread(action);
            });

        private void Subscribe(object subscriber, Action<Action> marshal)
        {
            if (subscriber == null)
                throw new ArgumentNullException(nameof(subscriber));
            lock (handlers)
            {
                if (handlers.Any(h => h.Matches(subscriber)))
                    return;
                handlers.Add(new Handler(subscriber, marshal));
            }
        }

        public void Unsubscribe(object subscriber)
        {
            if (subscriber == null)
                throw new ArgumentNullException(nameof(subscriber));
            lock (handlers)
                handlers.RemoveAll(h => h.Matches(subscriber));
        }

        public void Publish(object message, Action<Action> marshal)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            // A null marshal runs the delivery on the calling thread in this stub, unlike
            // Caliburn.Micro's Publish, which throws ArgumentNullException for it.
            Handler[] toNotify;
            lock (handlers)
                toNotify = handlers.ToArray();
            (marshal ?? (a => a()))(() =>
            {
                var messageType = message.GetType();
                var dead = toNotify.Where(h => !h.Handle(messageType, message)).ToList();
                if (dead.Count > 0)
                {
                    lock (handlers)
                        handlers.RemoveAll(dead.Contains);
                }
            });
        }

        public void PublishOnCurrentThread(object message) => Publish(message, action => action());

        public void PublishOnBackgroundThread(object message) => Publish(message, action => Task.Run(action));

        public void PublishOnUIThread(object message) => Publish(message, Execute.OnUIThread);

        public void BeginPublishOnUIThread(object message) => Publish(message, Execute.BeginOnUIThread);

        public Task PublishOnUIThreadAsync(object message)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Publish(message, action => Execute.BeginOnUIThread(() =>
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

        private sealed class Handler
        {
            private readonly WeakReference reference;
            private readonly Action<Action> marshal;
            private readonly Dictionary<Type, MethodInfo> supportedHandlers = new Dictionary<Type, MethodInfo>();

            public Handler(object subscriber, Action<Action> marshal)
            {
                reference = new WeakReference(subscriber);
                this.marshal = marshal;
                foreach (var handle in subscriber.GetType().GetInterfaces()
                             .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IHandle<>)))
                {
                    var type = handle.GetGenericArguments()[0];
                    supportedHandlers[type] = handle.GetMethod("Handle");
                }
            }

            public bool Matches(object subscriber) => ReferenceEquals(reference.Target, subscriber);

            // False once the subscriber has been collected.
            public bool Handle(Type messageType, object message)
            {
                var target = reference.Target;
                if (target == null)
                    return false;
                foreach (var pair in supportedHandlers)
                {
                    if (!pair.Key.IsAssignableFrom(messageType))
                        continue;
                    var method = pair.Value;
                    Action deliver = () =>
                    {
                        try
                        {
                            method.Invoke(target, new[] { message });
                        }
                        catch (TargetInvocationException e) when (e.InnerException != null)
                        {
                            // A handler's own exception is rethrown here, whereas Caliburn.Micro
                            // lets the TargetInvocationException from Invoke propagate.
                            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                        }
                    };
                    if (marshal != null)
                        marshal(deliver);
                    else
                        deliver();
                }
                return true;
            }
        }
    }
}
