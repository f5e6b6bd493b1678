// Stand-in for UnityEngine.CrashReportHandler.CrashReportHandler (the engine's crash reporting):
// the key/value pairs sent along with a crash report. No report is sent; the pairs are kept.
using System.Collections.Generic;

namespace UnityEngine.CrashReportHandler
{
    public static class CrashReportHandler
    {
        private static readonly Dictionary<string, string> userMetadata = new Dictionary<string, string>();

        public static void SetUserMetadata(string key, string value)
        {
            lock (userMetadata)
                userMetadata[key] = value;
        }
    }
}
