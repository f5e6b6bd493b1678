using System;
using NLog;
using PeldaRia.Logging;

namespace PeldaRia.Utils
{
    /// <summary>
    /// Raises an event through an invoker so that a failing handler cannot break the one raising
    /// it: a null event does nothing, every handler runs in turn, and an exception from one is
    /// logged and the next still runs.
    /// </summary>
    public static class ExceptionUtils
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Calls invoker once for each handler of the event; failures go to log (or this class's
        /// log when none is given).
        /// </summary>
        public static void SafeInvoke<T>(this T handlers, Action<T> invoker, ILogger log = null) where T : Delegate
        {
            if (handlers == null) return;

            foreach (Delegate handler in handlers.GetInvocationList())
            {
                try
                {
                    invoker((T)handler);
                }
                catch (Exception e)
                {
                    (log ?? Log).Error(e, "Event handler {Handler} failed: {Message}", handler.Method.Name, e.Message);
                }
            }
        }

        /// <summary>
        /// The exception's full text (type, message, inner exceptions, stack); if building it
        /// throws, the type and message alone.
        /// </summary>
        public static string StrictToString(Exception exception)
        {
            if (exception == null) return string.Empty;

            try
            {
                return exception.ToString();
            }
            catch (Exception)
            {
                return $"{exception.GetType().FullName}: {exception.Message}";
            }
        }
    }
}
