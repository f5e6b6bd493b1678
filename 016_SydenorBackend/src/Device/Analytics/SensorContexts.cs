using Sydenor.Backend.AnalyticsNew;

namespace Sydenor.Backend.Device.Analytics
{
    /// <summary>
    /// The sensor contexts, each named by the key it is sent under.
    /// </summary>
    public sealed class SensorContexts
    {
        public static readonly SensorContexts Sensor = new SensorContexts(AnalyticConstants.Contexts.SensorContextName);
        public static readonly SensorContexts ZwiftProtocol = new SensorContexts(AnalyticConstants.Contexts.ZwiftProtocolContextName);

        public string Value { get; }

        private SensorContexts(string value)
        {
            Value = value;
        }
    }
}
