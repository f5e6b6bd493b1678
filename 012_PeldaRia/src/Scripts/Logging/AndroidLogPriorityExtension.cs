/*
 * Mirrors Android log priority codes as an enum and converts them to NLog levels and from raw
 * integers, falling back to Info for anything unrecognized.
 */
using NLog;

namespace PeldaRia.Scripts.Logging
{
    public enum AndroidLogPriority
    {
        /// <summary>
        /// Values match Android's numeric priorities, 2 for verbose through 7 for assert, so raw
        /// integers from Android map one to one.
        /// </summary>
        VERBOSE = 2,
        DEBUG = 3,
        INFO = 4,
        WARN = 5,
        ERROR = 6,
        ASSERT = 7
    }

    public static class AndroidLogPriorityExtension
    {
        public static LogLevel ToNLogLogLevel(this AndroidLogPriority thiz)
        {
            switch (thiz)
            {
                // Verbose and Debug both map to Debug, and Error and Assert both map to Error.
                case AndroidLogPriority.VERBOSE:
                case AndroidLogPriority.DEBUG:
                    return LogLevel.Debug;
                case AndroidLogPriority.INFO:
                    return LogLevel.Info;
                case AndroidLogPriority.WARN:
                    return LogLevel.Warn;
                case AndroidLogPriority.ERROR:
                case AndroidLogPriority.ASSERT:
                    return LogLevel.Error;
                // Reached only for values outside the enum, such as an arbitrary integer cast to
                // it.
                default:
                    return LogLevel.Info;
            }
        }

        public static AndroidLogPriority FromRawValue(int value)
        {
            switch (value)
            {
                case (int)AndroidLogPriority.VERBOSE:
                    return AndroidLogPriority.VERBOSE;
                case (int)AndroidLogPriority.DEBUG:
                    return AndroidLogPriority.DEBUG;
                case (int)AndroidLogPriority.INFO:
                    return AndroidLogPriority.INFO;
                case (int)AndroidLogPriority.WARN:
                    return AndroidLogPriority.WARN;
                case (int)AndroidLogPriority.ERROR:
                    return AndroidLogPriority.ERROR;
                case (int)AndroidLogPriority.ASSERT:
                    return AndroidLogPriority.ASSERT;
                // Example: a raw 1 or 8 becomes INFO, which ToNLogLogLevel maps to LogLevel.Info.
                default:
                    return AndroidLogPriority.INFO;
            }
        }
    }
}
