using System;

namespace Sydenor.Backend.Logging
{
    /// <summary>
    /// An exception the engine reported through its log: the engine's message and stack trace,
    /// carried so the log event has an exception with the engine's stack trace.
    /// </summary>
    public class UnityUnhandledException : Exception
    {
        private readonly string unityStackTrace;

        public UnityUnhandledException(string message, string stackTrace) : base(message)
        {
            unityStackTrace = stackTrace;
        }

        public override string StackTrace => unityStackTrace;
    }
}
