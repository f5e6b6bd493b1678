using UnityEngine;
using PeldaRia.Logging;

namespace PeldaRia.Logging {
    /// <summary>
    /// Values match the Android native priority constants, so raw ints from the platform convert by
    /// value; do not renumber.
    /// </summary>
    public enum AndroidLogPriority
    {
        VERBOSE = 2, // ANDROID_LOG_VERBOSE
        DEBUG = 3,   // ANDROID_LOG_DEBUG
        INFO = 4,    // ANDROID_LOG_INFO
        WARN = 5,    // ANDROID_LOG_WARN
        ERROR = 6,   // ANDROID_LOG_ERROR
        ASSERT = 7   // ANDROID_LOG_ASSERT
    }
} // namespace PeldaRia.Logging
