using System;
using System.Reflection;
using PeldaRia.Logging;

namespace PeldaRia.Utils
{
    public static class DelegateExtension
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Calls each handler of the delegate with the arguments; a handler that throws is logged
        /// and the others still run. A null delegate does nothing.
        /// </summary>
        public static void SafeInvoke(this Delegate handler, params object[] args)
        {
            if (handler == null)
            {
                return;
            }

            foreach (var single in handler.GetInvocationList())
            {
                try
                {
                    single.DynamicInvoke(args);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    Log.Error(e.InnerException, "Event handler {Handler} failed: {Message}", single.Method.Name,
                        e.InnerException.Message);
                }
                catch (Exception e)
                {
                    Log.Error(e, "Event handler {Handler} failed: {Message}", single.Method.Name, e.Message);
                }
            }
        }
    }
}
