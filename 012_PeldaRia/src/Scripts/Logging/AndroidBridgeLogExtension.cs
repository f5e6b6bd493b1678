/*
 * Forwards a message from a named source to NLog at the level matching an Android log priority,
 * formatted as "{Name} log: {Message}".
 */
using NLog;

namespace PeldaRia.Scripts.Logging
{
    [System.Obsolete("This extension id deprecated, use LogOnceExtension instead")]
    public static class AndroidBridgeLogExtension
    {
        internal static void Log(this ILogger logger, AndroidLogPriority priority, bool debugEnabled, string name, string message)
        {
            switch (priority)
            {
                case AndroidLogPriority.VERBOSE:
                case AndroidLogPriority.DEBUG:
                    // Verbose and Debug messages are written only when debugEnabled is true.
                    if (debugEnabled)
                        logger.Debug("{Name} log: {Message}", name, message);
                    break;
                case AndroidLogPriority.INFO:
                    logger.Info("{Name} log: {Message}", name, message);
                    break;
                case AndroidLogPriority.WARN:
                    logger.Warn("{Name} log: {Message}", name, message);
                    break;
                // Error, Assert and any unlisted value are logged as errors.
                default:
                    logger.Error("{Name} log: {Message}", name, message);
                    break;
            }
        }
    }
}
