using System;
using LiteNetLib;
using MPCommon.Loggers;
using NLog;
using PeldaRia.Logging;
using Sydenor.Backend.Settings;

namespace Sydenor.Backend.Logging
{
    /// <summary>
    /// Sends the multiplayer library's logs, LiteNetLib's included, to NLog. Debug and trace output
    /// needs both the app's multiplayer debug switch and the NLog level.
    /// </summary>
    public class MpCommonLogger : IMpLogger
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        public bool DebugEnabled => AppConfig.Debug.DebugMpCommon && Log.IsDebugEnabled;

        public bool TraceEnabled => AppConfig.Debug.DebugMpCommon && Log.IsTraceEnabled;

        public void Info(string message) => Log.Info(message);

        public void Info(string message, params object[] args) => Log.Info(message, args);

        public void Debug(string message)
        {
            if (DebugEnabled)
                Log.Debug(message);
        }

        public void Debug(string message, params object[] args)
        {
            if (DebugEnabled)
                Log.Debug(message, args);
        }

        public void Error(string message) => Log.Error(message);

        public void Error(string message, params object[] args) => Log.Error(message, args);

        public void Error(Exception ex, string message) => Log.Error(ex, message);

        public void Error(Exception ex, string message, params object[] args) => Log.Error(ex, message, args);

        public void Trace(string message)
        {
            if (TraceEnabled)
                Log.Trace(message);
        }

        public void Trace(string message, params object[] args)
        {
            if (TraceEnabled)
                Log.Trace(message, args);
        }

        public void Warn(string message) => Log.Warn(message);

        public void Warn(string message, params object[] args) => Log.Warn(message, args);

        public void WriteNet(NetLogLevel level, string str, params object[] args)
        {
            switch (level)
            {
                case NetLogLevel.Error:
                    Error(str, args);
                    break;
                case NetLogLevel.Warning:
                    Warn(str, args);
                    break;
                case NetLogLevel.Info:
                    Info(str, args);
                    break;
                default:
                    Trace(str, args);
                    break;
            }
        }
    }
}
