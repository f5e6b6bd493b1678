using System;

namespace PeldaRia.Utils
{
    public static class WeakEventExtension
    {
        /// <summary>
        /// Calls every live handler with the arguments; a handler that throws is logged and the
        /// others still run. A null event (no handler ever added) does nothing.
        /// </summary>
        public static void SafeInvoke<T>(this WeakEvent<T> weakEvent, params object[] args) where T : Delegate
        {
            if (weakEvent == null)
            {
                return;
            }

            foreach (var handler in weakEvent.GetHandlers())
            {
                handler.SafeInvoke(args);
            }
        }
    }
}
