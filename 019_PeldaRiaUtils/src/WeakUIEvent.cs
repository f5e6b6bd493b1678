using System;
using Caliburn.Micro;

namespace PeldaRia.Utils
{
    /// <summary>
    /// A weak event (see WeakEvent) whose handlers run on the UI thread.
    /// </summary>
    public class WeakUIEvent<T> where T : Delegate
    {
        private WeakEvent<T> handlers;

        public static WeakUIEvent<T> operator +(WeakUIEvent<T> weakEvent, T handler)
        {
            weakEvent ??= new WeakUIEvent<T>();
            weakEvent.handlers += handler;
            return weakEvent;
        }

        public static WeakUIEvent<T> operator -(WeakUIEvent<T> weakEvent, T handler)
        {
            if (weakEvent != null)
            {
                weakEvent.handlers -= handler;
            }
            return weakEvent;
        }

        /// <summary>
        /// Calls the handlers on the UI thread and returns when they have run.
        /// </summary>
        public void Call(params object[] args)
        {
            var current = handlers;
            if (current != null)
            {
                Execute.OnUIThread(() => current.Call(args));
            }
        }
    }
}
