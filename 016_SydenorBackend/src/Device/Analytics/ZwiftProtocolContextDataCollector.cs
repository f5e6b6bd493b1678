/*
 * Gathers protocol details for the devices in a connection event and writes them as parallel
 * arrays when Register runs. WithDevice appends to both lists on every call, whether or not the
 * device has a value, so index i in each array refers to the same device.
 */
using System.Collections.Generic;
using PeldaRia.Analytics;
using PeldaRia.Analytics.Common;

namespace Sydenor.Backend.Device.Analytics
{
    public class ZwiftProtocolContextDataCollector : BaseGenericAnalyticsContextDataCollector
    {
        /// <summary>
        /// Written when a device has no server version, or when no client version was set before
        /// Register.
        /// </summary>
        private const string UnknownVersion = "unknown";
        private readonly List<string> serverProtocolVersions = new List<string>();
        private readonly List<bool?> implicitHandshakes = new List<bool?>();

        private string clientProtocolVersion;

        public override string ContextName => SensorContexts.ZwiftProtocol.Value;

        public override void Init(IAnalyticContextDataCollector contextDataCollector)
        {
            base.Init(contextDataCollector);
            DataCollector.WithVersion("2-0-0");
            // Applies only to the two successful connection events, the only ones
            // SensorAnalyticsManager attaches protocol details to.
            DataCollector
                .WithApplyFor(SensorStates.SensorConnection.Value)
                .WithApplyFor(SensorStates.SensorAutoConnection.Value);
        }

        public ZwiftProtocolContextDataCollector WithClientProtocolVersion(string version)
        {
            clientProtocolVersion = version;
            return this;
        }

        public ZwiftProtocolContextDataCollector WithDevice(ZwiftProtocolInfo? device)
        {
            // A null device puts null in both lists. A device whose ServerProtocolVersion is null
            // records "unknown" while its handshake flag is still kept.
            serverProtocolVersions.Add(device.HasValue
                ? device.Value.ServerProtocolVersion?.ToString() ?? UnknownVersion
                : null);
            implicitHandshakes.Add(device?.ImplicitHandshake);
            return this;
        }

        public override void Register()
        {
            DataCollector.
                WithParameterValue(SensorsContextParameters.ZpClientVersion.Name, clientProtocolVersion ?? UnknownVersion)
                .WithParameterValue(SensorsContextParameters.ZpServerVersion.Name, serverProtocolVersions.ToArray())
                .WithParameterValue(SensorsContextParameters.ZpImplicitHandshake.Name, implicitHandshakes.ToArray());
            base.Register();
        }
    }
}
