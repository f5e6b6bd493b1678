/*
 * Builds and sends sensor analytics events for manual connections, failed connections, automatic
 * connections and scans. Each sender first registers one or more context collectors with the
 * shared analyticEventManager, then creates the event collector for the matching state name and
 * sends it. The contexts are never handed to the event collector directly, so they reach it only
 * through that manager. Elapsed times come from two start stamps that ConnectionStarted and
 * ScanStarted reset; sending does not reset them. Failures while sending connection events are
 * logged and swallowed, while scan failures go back to the caller.
 */
using PeldaRia.Analytics;
using PeldaRia.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sydenor.Backend.DeviceSet;
using PeldaRia.Utils.Clocks;
using JetBrains.Annotations;
using NLog;

namespace Sydenor.Backend.Device.Analytics
{
    [UsedImplicitly]
    public class SensorAnalyticsManager : ISensorAnalyticsManager
    {
        /// <summary>
        /// Failure reason sent when the user cancelled; otherwise the reason is an empty string.
        /// </summary>
        private const string UserCanceledReason = "Canceled by user";
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        private readonly IAnalyticEventManager analyticEventManager;

        private readonly IClock clock;
        private TimeSpan connectionStartedTime;
        private TimeSpan scanStartedTime;

        public SensorAnalyticsManager(IAnalyticEventManager analyticEventManager, IClock clock)
        {
            this.analyticEventManager = analyticEventManager;
            this.clock = clock;

            // Both stamps start at construction, so an event sent with no prior ConnectionStarted
            // or ScanStarted measures from when this object was created.
            connectionStartedTime = scanStartedTime = this.clock.Now;
        }

        /// <summary>
        /// Registers a sensor context with device info attached even when deviceInfo is null. It
        /// then registers a protocol context only if zwiftProtocol has a value, and finally sends
        /// the connection event.
        /// </summary>
        public async Task CreateAndSendSensorConnectionAsync(DeviceSourceType sensorType,
            ConnectionInterface connInterface, string sensorName, ZwiftProtocolInfo? zwiftProtocol = null,
            IDeviceInfo deviceInfo = null
        )
        {
            try
            {
                CreateContext(
                        sensorType, connInterface, GetConnectionTime(), sensorName)
                    .WithSensorDeviceInfo(deviceInfo)
                    .Register();

                // Wrapping the single value in an array reuses the list helper, which registers
                // nothing when no entry has a value.
                RegisterZwiftProtocolContext(new[] { zwiftProtocol });

                await analyticEventManager.CreateEventDataCollector(
                    SensorStates.SensorConnection.Value).SendAsync();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Sending analytic event: {EventName} was failed",
                    SensorStates.SensorConnection.Value);
            }
        }

        /// <summary>
        /// Failed connections carry no device info, so the sensor context sends the manufacturer,
        /// model and revision parameters as null. The failure reason is registered before the event
        /// is sent.
        /// </summary>
        public async Task CreateAndSendSensorConnectionFailedAsync(DeviceSourceType sensorType,
            ConnectionInterface connInterface, string sensorName,
            bool cancelledByUser
        )
        {
            try
            {
                CreateContext
                    (sensorType, connInterface, GetConnectionTime(), sensorName)
                    .Register();

                analyticEventManager.RegisterEventFailedContext(
                    SensorStates.SensorConnectionFailed.Value,
                    cancelledByUser ? UserCanceledReason : string.Empty);

                await analyticEventManager.CreateEventDataCollector(
                    SensorStates.SensorConnectionFailed.Value).SendAsync();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Sending analytic event: {EventName} was failed", SensorStates.SensorConnectionFailed.Value);
            }
        }

        // ReSharper disable once CognitiveComplexity
        public async Task CreateAndSendAutoConnectionAsync(BaseDeviceSet deviceSet,
            IEnumerable<ConnectionInterface> cis,
            bool cancelledByUser, IEnumerable<ZwiftProtocolInfo?> zwiftProtocols = null
        )
        {
            try
            {
                // A null device set counts as a failure, as does one that is not ReadyForTraining.
                var success = deviceSet?.ReadyForTraining ?? false;
                // The success flag doubles as withDeviceInfo, so per-device info is attached only
                // to successful auto connections.
                RegisterContext(deviceSet, GetConnectionTime(), cis, success);
                if (success)
                {
                    // Protocol details go only with a successful auto connection, matching the two
                    // events ZwiftProtocolContextDataCollector applies to.
                    RegisterZwiftProtocolContext(zwiftProtocols);
                    await analyticEventManager.CreateEventDataCollector(
                        SensorStates.SensorAutoConnection.Value).SendAsync();
                }
                else
                {
                    analyticEventManager.RegisterEventFailedContext(
                        SensorStates.SensorAutoConnectionFailed.Value,
                        cancelledByUser ? UserCanceledReason : string.Empty);
                    await analyticEventManager.CreateEventDataCollector(
                        SensorStates.SensorAutoConnectionFailed.Value).SendAsync();
                }
            }
            catch (Exception e)
            {
                Log.Warn(e, $"Sending analytic event: {SensorStates.SensorConnection.Value} was failed");
            }
        }

        public async Task CreateAndSendSensorScanAsync(IEnumerable<DeviceInfo> devices,
            IEnumerable<ConnectionInterface> cis
        )
        {
            try
            {
                RegisterContext(devices, GetScanTime(), cis);
                await analyticEventManager.CreateEventDataCollector(SensorStates.SensorScan.Value).SendAsync();
            }
            catch (Exception e)
            {
                // Unlike the connection senders, a scan failure is written to the console and
                // rethrown to the caller.
                Console.WriteLine(e);
                throw;
            }
        }

        public void ConnectionStarted()
        {
            connectionStartedTime = clock.Now;
        }

        public void ScanStarted()
        {
            scanStartedTime = clock.Now;
        }

        /// <summary>
        /// Adds one name and one supported-source-type entry per device, in enumeration order. With
        /// null devices, a context is still registered holding only the elapsed time and
        /// interfaces.
        /// </summary>
        private void RegisterContext(IEnumerable<DeviceInfo> devices, TimeSpan elapsedTime,
            IEnumerable<ConnectionInterface> cis
        )
        {
            var sensorContextDataCollector = analyticEventManager.CreateContextDataCollector<SensorContextDataCollector>()
                .WithElapsedTime(elapsedTime.TotalSeconds)
                .WithSensorConnectionInterfaces(cis);

            if (devices != null)
            {
                foreach (var info in devices)
                {
                    sensorContextDataCollector
                        .WithSensorName(info.Name)
                        .WithSensorType(info.SupportedSourceTypes);
                }
            }

            sensorContextDataCollector.Register();
        }

        private SensorContextDataCollector CreateContext(DeviceSourceType sensorType,
            ConnectionInterface connInterface,
            TimeSpan elapsedTime,
            string sensorName
        )
        {
            return analyticEventManager
                .CreateContextDataCollector<SensorContextDataCollector>()
                .WithElapsedTime(elapsedTime.TotalSeconds)
                .WithSensorName(sensorName)
                .WithSensorType(sensorType)
                .WithSensorConnectionInterface(connInterface);
        }

        /// <summary>
        /// Works like the device-list overload but walks deviceSet.SourceDevices. With
        /// withDeviceInfo set, each device also adds one device-info entry, keeping those arrays
        /// index-aligned with the names.
        /// </summary>
        private void RegisterContext(BaseDeviceSet deviceSet,
            TimeSpan elapsedTime,
            IEnumerable<ConnectionInterface> cis,
            bool withDeviceInfo
        )
        {
            var sensorContextDataCollector = analyticEventManager.CreateContextDataCollector<SensorContextDataCollector>()
                .WithElapsedTime(elapsedTime.TotalSeconds)
                .WithSensorConnectionInterfaces(cis);
            if (deviceSet != null)
            {
                foreach (var baseDevice in deviceSet.SourceDevices)
                {
                    sensorContextDataCollector
                        .WithSensorName(baseDevice.Name)
                        .WithSensorType(baseDevice.SupportedSourceTypes);
                    if (withDeviceInfo)
                    {
                        sensorContextDataCollector
                            .WithSensorDeviceInfo(baseDevice.DeviceInfo);
                    }
                }
            }

            sensorContextDataCollector.Register();
        }

        /// <summary>
        /// Skips registration when the list is null or holds no value at all. Otherwise every
        /// entry, null ones included, goes to WithDevice so positions line up with the devices. For
        /// example, [null, info with no server version] yields server versions [null, "unknown"].
        /// </summary>
        private void RegisterZwiftProtocolContext(IEnumerable<ZwiftProtocolInfo?> zwiftProtocols)
        {
            if (zwiftProtocols == null)
            {
                return;
            }

            // Materializes the sequence once, since Any and the loop below both enumerate it.
            var protocols = zwiftProtocols as IReadOnlyList<ZwiftProtocolInfo?> ?? zwiftProtocols.ToList();
            if (!protocols.Any(zp => zp.HasValue))
            {
                return;
            }

            var zpContextDataCollector = analyticEventManager
                .CreateContextDataCollector<ZwiftProtocolContextDataCollector>()
                .WithClientProtocolVersion("2.1");

            foreach (var protocol in protocols)
            {
                zpContextDataCollector.WithDevice(protocol);
            }

            zpContextDataCollector.Register();
        }

        /// <summary>
        /// Example: ConnectionStarted at clock 10 s and a send at 15.5 s give 5.5 s.
        /// SensorContextDataCollector caps the value at 600 s.
        /// </summary>
        private TimeSpan GetConnectionTime()
        {
            return clock.Now - connectionStartedTime;
        }

        private TimeSpan GetScanTime()
        {
            return clock.Now - scanStartedTime;
        }
    }
}
