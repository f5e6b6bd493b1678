using System;
using System.Reflection;
using NLog;
using PeldaRia.Logging;

namespace PeldaRia.Utils
{
    /// <summary>
    /// Raises callbacks and weak events so that a failing handler cannot break the one raising
    /// them: a null delegate or event does nothing, every handler runs in turn, and an exception
    /// from one is logged and the next still runs.
    /// </summary>
    public static class DelegateExtension
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        public static void SafeInvoke(this Delegate callback, params object[] args)
        {
            if (callback == null) return;

            foreach (Delegate handler in callback.GetInvocationList())
            {
                InvokeHandler(handler, args);
            }
        }

        public static void SafeInvoke<T>(this WeakEvent<T> weakEvent, params object[] args) where T : Delegate
        {
            weakEvent?.SafeCall(handler => InvokeHandler(handler, args));
        }

        private static void InvokeHandler(Delegate handler, object[] args)
        {
            try
            {
                handler.DynamicInvoke(args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                Log.Error(e.InnerException, "Event handler {Handler} failed: {Message}", handler.Method.Name, e.InnerException.Message);
            }
        }
    }
}
