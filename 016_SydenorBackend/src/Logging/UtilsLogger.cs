/*
 * Implements IUtilsLogger by forwarding every call, with its template, arguments and exception
 * unchanged, to one NLog logger named "Utils" obtained from SydenorLogger.
 */
using JetBrains.Annotations;
using PeldaRia.Logging;
using NLog;
using System;
using PeldaRia.Utils;

namespace Sydenor.Backend.Logging
{
    [UsedImplicitly]
    public class UtilsLogger : IUtilsLogger
    {
        /// <summary>
        /// Static, so all instances share the same logger.
        /// </summary>
        private static readonly ILogger Log = SydenorLogger.GetLogger("Utils");

        /// <summary>
        /// Lets callers check whether Debug is enabled before building costly arguments.
        /// </summary>
        public bool IsDebugEnabled => Log.IsDebugEnabled;

        public void Debug(string messageTemplate, params object[] args)
        {
            // The params array fills the message template's placeholders by position.
            Log.Debug(messageTemplate, args);
        }

        public void Debug(Exception exception, string messageTemplate, params object[] args)
        {
            Log.Debug(exception, messageTemplate, args);
        }

        public void Info(string messageTemplate, params object[] args)
        {
            Log.Info(messageTemplate, args);
        }

        public void Info(Exception exception, string messageTemplate, params object[] args)
        {
            Log.Info(exception, messageTemplate, args);
        }

        public void Warn(string messageTemplate, params object[] args)
        {
            Log.Warn(messageTemplate, args);
        }

        public void Warn(Exception exception, string messageTemplate, params object[] args)
        {
            Log.Warn(exception, messageTemplate, args);
        }

        public void Error(string messageTemplate, params object[] args)
        {
            Log.Error(messageTemplate, args);
        }

        public void Error(Exception exception, string messageTemplate, params object[] args)
        {
            Log.Error(exception, messageTemplate, args);
        }
    }
}
