/*
 * Turns raw Android log priority integers into AndroidLogPriority values and maps those onto NLog
 * levels, folding six priorities into three.
 */
using System.Runtime.CompilerServices;

namespace PeldaRia.Logging {
    public static class AndroidLogPriorityExtension
    {
        public static NLog.LogLevel ToNLogLogLevel(this AndroidLogPriority thiz)
        {
            // Map the AndroidLogPriority values to NLog.LogLevel   
            switch (thiz)
            {
                // VERBOSE falls through to DEBUG, so both become NLog Debug and Trace is never
                // returned.
                case AndroidLogPriority.VERBOSE: 
                case AndroidLogPriority.DEBUG: return NLog.LogLevel.Debug;
                case AndroidLogPriority.INFO: return NLog.LogLevel.Info;
                case AndroidLogPriority.WARN: return NLog.LogLevel.Warn;
                // ASSERT shares ERROR's branch, so Fatal is never produced.
                case AndroidLogPriority.ERROR: 
                case AndroidLogPriority.ASSERT: return NLog.LogLevel.Error;
                // Reached only by enum values cast from integers outside 2–7, e.g.
                // (AndroidLogPriority)9 yields Info.
                default: return NLog.LogLevel.Info;
            }
        }

        public static AndroidLogPriority FromRawValue(int value)
        {
            switch (value) {
                case (int)AndroidLogPriority.VERBOSE: return AndroidLogPriority.VERBOSE;
                case (int)AndroidLogPriority.DEBUG: return AndroidLogPriority.DEBUG;
                case (int)AndroidLogPriority.INFO: return AndroidLogPriority.INFO;
                case (int)AndroidLogPriority.WARN: return AndroidLogPriority.WARN;
                case (int)AndroidLogPriority.ERROR: return AndroidLogPriority.ERROR;
                case (int)AndroidLogPriority.ASSERT: return AndroidLogPriority.ASSERT;
                // Any value outside 2–7, such as 0 or 8, becomes INFO instead of throwing.
                default: return AndroidLogPriority.INFO;
                };
        }
    }

} // namespace PeldaRia.Logging
