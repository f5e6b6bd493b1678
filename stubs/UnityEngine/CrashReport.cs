// Stand-in for UnityEngine.CrashReport (the engine): reports of earlier native crashes of the
// player. This build keeps none, so there is no last report.
using System;

namespace UnityEngine
{
    public sealed class CrashReport
    {
        private CrashReport(DateTime time, string text)
        {
            this.time = time;
            this.text = text;
        }

        public readonly DateTime time;

        public readonly string text;

        public static CrashReport lastReport => null;

        public static void RemoveAll()
        {
        }
    }
}
