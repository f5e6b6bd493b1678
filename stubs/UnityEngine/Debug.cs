// Stand-in for UnityEngine.Debug (the engine): writes each message to the console and hands it to
// Application.logMessageReceivedThreaded, as the player's log does.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Debug
    {
        // The player is a release build: DEVELOPMENT_BUILD is not defined.
        public static bool isDebugBuild => false;

        public static void Log(object message) => Write(LogType.Log, message, null);

        public static void LogWarning(object message) => Write(LogType.Warning, message, null);

        public static void LogError(object message) => Write(LogType.Error, message, new StackTrace(2, true).ToString());

        public static void LogException(Exception exception)
        {
            var text = exception == null ? "Null" : exception.GetType().Name + ": " + exception.Message;
            Write(LogType.Exception, text, exception?.ToString());
        }

        public static void LogException(Exception exception, Object context) => LogException(exception);

        private static void Write(LogType type, object message, string stackTrace)
        {
            var text = message?.ToString() ?? "Null";
            if (type == LogType.Log)
                Console.Out.WriteLine(text);
            else
                Console.Error.WriteLine((type == LogType.Warning ? "Warning: " : type + ": ") + (type == LogType.Exception ? stackTrace : text));
            Application.CallLogMessageReceived(text, stackTrace ?? string.Empty, type);
        }
    }
}
