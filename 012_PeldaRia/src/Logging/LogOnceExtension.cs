/*
 * Deduplicates log output by remembering hashes of caller-supplied objects in one shared set
 * guarded by a lock. Once returns the logger the first time a hash is seen and null afterwards;
 * the helpers use that null to fall back to Debug output or to stay silent. Clear and Remove
 * forget hashes so a message can appear again.
 */
using System;
using System.Collections.Generic;
using NLog;

namespace PeldaRia.Logging
{
    public static class LogOnceExtension
    {
        private static readonly HashSet<int> logged = new HashSet<int>();

        public static ILogger Once(this ILogger logger, int hash)
        {
            lock (logged)
            {
                // Add returns false for a hash already present, so every later call with it gets
                // null.
                if (!logged.Add(hash))
                    return null;
            }
            return logger;
        }
        
        public static ILogger Once(this ILogger logger, params object[] objects)
        {
            if (logger == null)
                return null;

            var hash = Util.CountHash(objects);
            // When no hash can be formed, for example when all objects are null, the result is
            // null and nothing is logged through it.
            return hash.HasValue ? logger.Once(hash.Value) : null;
        }
        
        public static void WarnOnceOrDebug(this ILogger log, Exception e, bool debug, Func<string> messageCreator, params object[] hashObjects)
        {
            var onceLogger = log.Once(hashObjects);
            if (onceLogger != null)
                onceLogger.Warn(e, messageCreator());
            else if (debug)
                log.Debug(e, messageCreator());
        }
        
        public static void OnceOrDebug(this ILogger log, LogLevel level, bool debug, string message, params object[] hashObjects)
        {
            var onceLogger = log.Once(hashObjects);
            // A first occurrence at Debug or Trace level still uses up the hash but is written, at
            // Debug, only when debug is true.
            if (onceLogger != null && level > LogLevel.Debug)
                onceLogger.Log(level, message);
            else if (debug)
                log.Debug(message);
        }

        
        public static void Clear()
        {
            lock (logged)
                logged.Clear();
        }

        public static void Remove(int hash)
        {
            lock (logged)
                logged.Remove(hash);
        }
        
        public static void Remove(params object[] objects)
        {
            var hash = Util.CountHash(objects);
            if (hash != null)
                lock (logged)
                    logged.Remove(hash.Value);
        }
    }
}
