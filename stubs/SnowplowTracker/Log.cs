// Stand-in for SnowplowTracker.Log (the Snowplow tracker, not served on NuGet): the tracker's own
// log, written to the engine's log until it is turned off.
namespace SnowplowTracker
{
    public static class Log
    {
        private static volatile bool on = true;

        public static void Off() => on = false;

        internal static void Debug(string message)
        {
            if (on)
                UnityEngine.Debug.Log("Snowplow: " + message);
        }

        internal static void Warn(string message)
        {
            if (on)
                UnityEngine.Debug.LogWarning("Snowplow: " + message);
        }
    }
}
