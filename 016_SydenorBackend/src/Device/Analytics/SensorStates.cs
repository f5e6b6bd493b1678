/*
 * Fixed set of sensor scan and connection events, each instance holding the analytics event name
 * it is sent under. The private constructor limits the set to these five instances, and with no
 * equality override two of them are equal only when they are the same one.
 */
using Sydenor.Backend.AnalyticsNew;

namespace Sydenor.Backend.Device.Analytics
{
    /// <summary>
    /// The sensor events, each named by the key it is sent under.
    /// </summary>
    public sealed class SensorStates
    {
        public static readonly SensorStates SensorScan = new SensorStates(AnalyticConstants.SnowplowEvents.SensorScan);
        public static readonly SensorStates SensorConnection = new SensorStates(AnalyticConstants.SnowplowEvents.SensorConnection);
        public static readonly SensorStates SensorConnectionFailed = new SensorStates(AnalyticConstants.SnowplowEvents.SensorConnectionFailed);
        public static readonly SensorStates SensorAutoConnection = new SensorStates(AnalyticConstants.SnowplowEvents.SensorAutoConnection);
        public static readonly SensorStates SensorAutoConnectionFailed = new SensorStates(AnalyticConstants.SnowplowEvents.SensorAutoConnectionFailed);

        /// <summary>
        /// The event name, taken from the shared analytics constants.
        /// </summary>
        public string Value { get; }

        private SensorStates(string value)
        {
            Value = value;
        }
    }
}
