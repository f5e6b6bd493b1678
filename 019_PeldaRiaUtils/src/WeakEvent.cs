using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace PeldaRia.Utils
{
    /// <summary>
    /// An event whose handlers do not keep their owners alive: a handler that is a method of an
    /// object is held by a weak reference to that object and dropped once it is collected. Handlers
    /// with no such owner (static methods, lambdas that capture locals) are held strongly. Add and
    /// remove with += and -= on a field that may be null; raise with SafeInvoke.
    /// </summary>
    public sealed class WeakEvent<T> where T : Delegate
    {
        private readonly List<Entry> entries = new List<Entry>();

        public static WeakEvent<T> operator +(WeakEvent<T> weakEvent, T handler)
        {
            weakEvent = weakEvent ?? new WeakEvent<T>();
            if (handler != null)
            {
                lock (weakEvent.entries)
                {
                    foreach (var single in handler.GetInvocationList())
                    {
                        weakEvent.entries.Add(new Entry(single));
                    }
                }
            }

            return weakEvent;
        }

        public static WeakEvent<T> operator -(WeakEvent<T> weakEvent, T handler)
        {
            if (weakEvent == null || handler == null)
            {
                return weakEvent;
            }

            lock (weakEvent.entries)
            {
                foreach (var single in handler.GetInvocationList())
                {
                    // The last added copy goes first, as with a multicast delegate.
                    var index = weakEvent.entries.FindLastIndex(e => e.Matches(single));
                    if (index >= 0)
                    {
                        weakEvent.entries.RemoveAt(index);
                    }
                }
            }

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
        /// The handlers whose owners are alive, in the order they were added; collected ones are
        /// dropped.
        /// </summary>
        public IReadOnlyList<Delegate> GetHandlers()
        {
            lock (entries)
            {
                entries.RemoveAll(e => !e.IsAlive);
                return entries.Select(e => e.CreateDelegate()).Where(d => d != null).ToList();
            }
        }

        private sealed class Entry
        {
            private readonly Delegate strong;
            private readonly WeakReference target;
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
                    target = new WeakReference(owner);
                    method = handler.Method;
                }
            }

            public bool IsAlive => strong != null || target.IsAlive;

            public bool Matches(Delegate handler) =>
                strong != null
                    ? strong.Equals(handler)
                    : ReferenceEquals(target.Target, handler.Target) && method.Equals(handler.Method);

            public Delegate CreateDelegate()
            {
                if (strong != null)
                {
                    return strong;
                }

                var owner = target.Target;
                return owner == null ? null : Delegate.CreateDelegate(typeof(T), owner, method);
            }
        }
    }
}
