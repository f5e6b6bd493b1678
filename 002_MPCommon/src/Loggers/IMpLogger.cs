/*
 * Extends LiteNetLib's INetLogger with leveled logging. Each level takes a plain message or a
 * template with named placeholders and arguments, and Error also accepts an exception.
 * DebugEnabled and TraceEnabled report whether those levels are active.
 */
using LiteNetLib;
using System;

namespace MPCommon.Loggers
{
    public interface IMpLogger : INetLogger
    {
        bool DebugEnabled { get; }

        bool TraceEnabled { get; }

        void Info(string message);
        void Info(string message, params object[] args);

        void Debug(string message);
        void Debug(string message, params object[] args);

        void Error(string message);
        void Error(string message, params object[] args);
        void Error(Exception ex, string message);
        void Error(Exception ex, string message, params object[] args);

        void Trace(string message);
        void Trace(string message, params object[] args);

        void Warn(string message);
        void Warn(string message, params object[] args);
    }
}
