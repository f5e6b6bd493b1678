using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace PeldaRia.Utils
{
    /// <summary>
    /// An event that does not keep its subscribers alive: a handler on an object is held through a
    /// weak reference and dropped once that object is collected. Handlers without a target
    /// (static methods) and compiler-made closures (lambdas), which nothing else holds, are held
    /// strongly. Used as a field with += and -=, which also work on a null field.
    /// </summary>
    public class WeakEvent<T> where T : Delegate
    {
        private readonly List<Entry> entries = new List<Entry>();

        public static WeakEvent<T> operator +(WeakEvent<T> weakEvent, T handler)
        {
            weakEvent ??= new WeakEvent<T>();
            weakEvent.Add(handler);
            return weakEvent;
        }

        public static WeakEvent<T> operator -(WeakEvent<T> weakEvent, T handler)
        {
            weakEvent?.Remove(handler);
            return weakEvent;
        }

        public void RemoveAllHandlers()
        {
            lock (entries)
            {
                entries.Clear();
            }
        }

        /// <summary>
        /// Calls every live handler with the arguments, in the order they were added; a handler
        /// that throws does not stop the others, and the first exception is rethrown after all ran.
        /// </summary>
        protected internal void Invoke(object[] args)
        {
            Exception first = null;
            foreach (var handler in GetLiveHandlers())
            {
                try
                {
                    handler.DynamicInvoke(args);
                }
                catch (TargetInvocationException e)
                {
                    first ??= e.InnerException ?? e;
                }
            }
            if (first != null)
            {
                throw first;
            }
        }

        /// <summary>
        /// Raises the event: calls every live handler with the arguments (see Invoke).
        /// </summary>
        public void Call(params object[] args)
        {
            Invoke(args);
        }

        /// <summary>
        /// Hands every live handler, in the order they were added, to the caller's invoker.
        /// </summary>
        internal void SafeCall(Action<Delegate> invoker)
        {
            foreach (var handler in GetLiveHandlers())
            {
                invoker(handler);
            }
        }

        private void Add(T handler)
        {
            if (handler == null)
            {
                return;
            }
            lock (entries)
            {
                foreach (var d in handler.GetInvocationList())
                {
                    entries.Add(new Entry(d));
                }
            }
        }

        private void Remove(T handler)
        {
            if (handler == null)
            {
                return;
            }
            lock (entries)
            {
                foreach (var d in handler.GetInvocationList())
                {
                    // The last one added goes first, as with a plain event.
                    for (int i = entries.Count - 1; i >= 0; i--)
                    {
                        if (entries[i].Matches(d))
                        {
                            entries.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }

        private List<Delegate> GetLiveHandlers()
        {
            var live = new List<Delegate>();
            lock (entries)
            {
                for (int i = 0; i < entries.Count; i++)
                {
                    var handler = entries[i].GetHandler();
                    if (handler == null)
                    {
                        entries.RemoveAt(i--);
                    }
                    else
                    {
                        live.Add(handler);
                    }
                }
            }
            return live;
        }

        private sealed class Entry
        {
            private readonly Delegate strong;
            private readonly WeakReference<object> target;
            private readonly MethodInfo method;

            public Entry(Delegate handler)
            {
                var owner = handler.Target;
                if (owner == null || owner.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false))
                {
                    strong = handler;
                }
                else
                {
                    target = new WeakReference<object>(owner);
                    method = handler.Method;
                }
            }

            public Delegate GetHandler()
            {
                if (strong != null)
                {
                    return strong;
                }
                return target.TryGetTarget(out var owner) ? Delegate.CreateDelegate(typeof(T), owner, method) : null;
            }

            public bool Matches(Delegate handler)
            {
                if (strong != null)
                {
                    return strong.Equals(handler);
                }
                return method.Equals(handler.Method) && target.TryGetTarget(out var owner) && ReferenceEquals(owner, handler.Target);
            }
        }
    }
}
