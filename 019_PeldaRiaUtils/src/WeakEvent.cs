using System;
using System.Collections.Generic;
using System.Reflection;

namespace PeldaRia.Utils
{
    /// <summary>
    /// The handlers of an event, each held through a weak reference to its target, so a listener
    /// that never unsubscribes can still be collected; handlers of a collected target are dropped.
    /// Used as the backing field of an event: field += handler, field -= handler, and
    /// field.SafeInvoke(args) to raise it (a null field has no handlers).
    /// </summary>
    public sealed class WeakEvent<T> where T : Delegate
    {
        private readonly List<Entry> entries = new List<Entry>();

        public static WeakEvent<T> operator +(WeakEvent<T> weakEvent, T handler)
        {
            weakEvent ??= new WeakEvent<T>();
            if (handler == null) return weakEvent;

            lock (weakEvent.entries)
            {
                foreach (Delegate single in handler.GetInvocationList())
                {
                    weakEvent.entries.Add(new Entry(single));
                }
            }
            return weakEvent;
        }

        /// <summary>
        /// Removes the last subscription of each handler given, as a delegate's -= does.
        /// </summary>
        public static WeakEvent<T> operator -(WeakEvent<T> weakEvent, T handler)
        {
            if (weakEvent == null || handler == null) return weakEvent;

            lock (weakEvent.entries)
            {
                foreach (Delegate single in handler.GetInvocationList())
                {
                    int index = weakEvent.entries.FindLastIndex(entry => entry.Is(single));
                    if (index >= 0) weakEvent.entries.RemoveAt(index);
                }
                weakEvent.entries.RemoveAll(entry => !entry.IsAlive);
            }
            return weakEvent;
        }

        /// <summary>
        /// The handlers whose targets are still alive, in the order they subscribed.
        /// </summary>
        public IReadOnlyList<Delegate> GetHandlers()
        {
            var handlers = new List<Delegate>();
            lock (entries)
            {
                entries.RemoveAll(entry => !entry.IsAlive);
                foreach (Entry entry in entries)
                {
                    Delegate handler = entry.CreateDelegate();
                    if (handler != null) handlers.Add(handler);
                }
            }
            return handlers;
        }

        /// <summary>
        /// Calls every live handler in turn with the arguments; an exception from a handler is
        /// not caught (SafeInvoke catches and logs it).
        /// </summary>
        public void Call(params object[] args)
        {
            foreach (Delegate handler in GetHandlers())
            {
                try
                {
                    handler.DynamicInvoke(args);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        public void RemoveAllHandlers()
        {
            lock (entries)
            {
                entries.Clear();
            }
        }

        private sealed class Entry
        {
            private readonly WeakReference target;
            private readonly MethodInfo method;

            public Entry(Delegate handler)
            {
                method = handler.Method;
                // Static handlers have no target to lose.
                target = handler.Target == null ? null : new WeakReference(handler.Target);
            }

            public bool IsAlive => target == null || target.IsAlive;

            public bool Is(Delegate handler) =>
                handler.Method.Equals(method) &&
                (target == null ? handler.Target == null : ReferenceEquals(target.Target, handler.Target));

            public Delegate CreateDelegate()
            {
                if (target == null) return Delegate.CreateDelegate(typeof(T), method);
                object alive = target.Target;
                return alive == null ? null : Delegate.CreateDelegate(typeof(T), alive, method);
            }
        }
    }
}
