/*
 * Extension methods on NLog's ILogger that write a message only the first time a given combination
 * of objects is seen, either per user or per app. Util.CountHash reduces the objects to an int
 * hash, and the shared LogOnceManager records it and reports whether it was new. A new hash yields
 * the logger itself; a repeated or missing hash yields null, so callers write log.OncePerApp(a,
 * b)?.Warn(...). The Warn and Error OrDebug helpers write repeats at debug level instead when
 * debug is true.
 */
using Caliburn.Micro;
using NLog;
using PeldaRia.Logging;
using System;

// ReSharper disable PossibleNullReferenceException

namespace Sydenor.Backend.Logging
{
    public static class LogOnceExtension
    {
        /// <summary>
        /// Resolved from the Caliburn.Micro IoC container by the static initializer; the setter
        /// lets another manager be swapped in.
        /// </summary>
        public static LogOnceManager Manager { get; set; } = IoC.Get<LogOnceManager>();

        private static ILogger OncePerUser(this ILogger logger, int hash)
        {
            if (Manager.CheckAndAddLogPerUser(hash) == false)
                return null;
            return logger;
        }

        public static ILogger OncePerUser(this ILogger logger, params object[] objects)
        {
            if (logger == null)
                return null;
            // When CountHash yields no value, null is returned, so the message is suppressed
            // rather than written every time.
            var hash = Util.CountHash(objects);
            if (hash.HasValue)
                return OncePerUser(logger, hash.Value);
            return null;
        }

        public static void WarnOncePerUserOrDebug(this ILogger log, Exception e, bool debug,
            Func<string> messageCreator, params object[] hashObjects)
        {
            // messageCreator runs only when a line is actually written, so a skipped repeat builds
            // no string.
            var onceLog = log.OncePerUser(hashObjects);
            if (onceLog != null)
                onceLog.Warn(e, messageCreator());
            else if (debug)
                log.Debug(e, messageCreator());
        }

        public static void ClearUser()
        {
            Manager.ClearUserHashes();
        }
        
        private static ILogger OncePerApp(this ILogger logger, int hash)
        {
            if (Manager.CheckAndAddLogPerApp(hash) == false)
                return null;
            return logger;
        }

        public static ILogger OncePerApp(this ILogger logger, params object[] objects)
        {
            if (logger == null)
                return null;
            var hash = Util.CountHash(objects);
            if (hash.HasValue)
                return OncePerApp(logger, hash.Value);
            return null;
        }

        public static void WarnOncePerAppOrDebug(this ILogger log, Exception e, bool debug, Func<string> messageCreator,
            params object[] hashObjects)
        {
            var onceLog = log.OncePerApp(hashObjects);
            if (onceLog != null)
                onceLog.Warn(e, messageCreator());
            else if (debug)
                log.Debug(e, messageCreator());
        }

        public static void ErrorOncePerAppOrDebug(this ILogger log, Exception e, bool debug, Func<string> messageCreator, params object[] hashObjects)
        {
            var onceLog = log.OncePerApp(hashObjects);
            if (onceLog != null)
                onceLog.Error(e, messageCreator());
            else if (debug)
                log.Debug(e, messageCreator());
        }

        public static void ClearApp()
        {
            Manager.ClearAppHashes();
        }
    }
}
