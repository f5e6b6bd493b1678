/*
 * Adapts the shared NLog logger to the IBffClientLogger interface, so messages from the Bff client
 * go to the application log. Each level is passed through unchanged except debug, which has an
 * extra gate.
 */
using SoldeTia.Bff.Client;
using PeldaRia.Logging;
using Sydenor.Backend.Settings;
using NLog;
using System;

namespace Sydenor.Backend.Logging
{
    public class BffClientLogger : IBffClientLogger
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        public void LogDebug(string message, params object[] values)
        {
            // Debug output needs both the AppConfig.Debug.DebugBff switch and NLog's debug level
            // to be on; if either is off, the call is dropped before NLog formats anything.
            if (AppConfig.Debug.DebugBff && Log.IsDebugEnabled)
                Log.Debug(message, values);
        }

        public void LogInformation(string message, params object[] values)
        {
            Log.Info(message, values);
        }

        public void LogWarning(string message, params object[] values)
        {
            Log.Warn(message, values);
        }

        public void LogWarning(Exception ex, string message, params object[] values)
        {
            Log.Warn(ex, message, values);
        }

        public void LogError(string message, params object[] values)
        {
            Log.Error(message, values);
        }

        public void LogError(Exception ex, string message, params object[] values)
        {
            Log.Error(ex, message, values);
        }
    }
}
