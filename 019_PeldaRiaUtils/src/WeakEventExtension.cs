using System;
using NLog;
using PeldaRia.Logging;

namespace PeldaRia.Utils
{
    public static class WeakEventExtension
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Raises the event without letting a handler's exception reach the caller: every live
        /// handler runs, and a failure is logged. A null event (no handler ever added) does nothing.
        /// </summary>
        public static void SafeInvoke<T>(this WeakEvent<T> weakEvent, params object[] args) where T : Delegate
        {
            if (weakEvent == null)
            {
                return;
            }

            try
            {
                weakEvent.Invoke(args);
            }
            catch (Exception e)
            {
                Log.Error(e, "Event handler of {Event} failed: {Message}", typeof(T).Name, e.Message);
            }
        }
    }
}
