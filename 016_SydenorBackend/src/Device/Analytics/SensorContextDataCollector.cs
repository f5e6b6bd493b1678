/*
 * Collects per-sensor values for the sensor analytics context through chained With calls and
 * writes them as array parameters when Register runs. Names, types and device-info entries are
 * plain lists appended in call order, so callers keep them aligned by calling each method once per
 * device. Elapsed time is written at once, but every other parameter is written only in Register,
 * so all With calls must come before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Device.Extensions;
using PeldaRia.Analytics;
using PeldaRia.Analytics.Common;

namespace Sydenor.Backend.Device.Analytics
{
    public class SensorContextDataCollector : BaseGenericAnalyticsContextDataCollector
    {
        /// <summary>
        /// Upper bound in seconds for the elapsed-time parameter.
        /// </summary>
        private const double MaxElapsedTime = 600.0;
        private readonly List<DeviceSourceType> sensorTypes = new List<DeviceSourceType>();
        private readonly List<string> deviceNames = new List<string>();
        private readonly List<ConnectionInterface> connectionInterfaces = new List<ConnectionInterface>();
        private readonly List<string> manufacturers = new List<string>();
        private readonly List<string> models = new List<string>();
        private readonly List<string> fwRevisions = new List<string>();
        private readonly List<string> swRevisions = new List<string>();
        private readonly List<string> hwRevisions = new List<string>();

        /// <summary>
        /// Set by the first WithSensorDeviceInfo call. Until then, all five device-info parameters
        /// are registered as null rather than as empty arrays.
        /// </summary>
        private bool withDeviceInfo;

        public override string ContextName => SensorContexts.Sensor.Value;

        /// <summary>
        /// Lists the same five sensor event names SensorAnalyticsManager sends, so one context type
        /// serves all of them.
        /// </summary>
        public override void Init(IAnalyticContextDataCollector contextDataCollector)
        {
            base.Init(contextDataCollector);
            DataCollector
                .WithVersion("3-0-0");
            DataCollector
                .WithApplyFor(SensorStates.SensorConnection.Value)
                .WithApplyFor(SensorStates.SensorConnectionFailed.Value)
                .WithApplyFor(SensorStates.SensorAutoConnection.Value)
                .WithApplyFor(SensorStates.SensorAutoConnectionFailed.Value)
                .WithApplyFor(SensorStates.SensorScan.Value);
        }

        public SensorContextDataCollector WithSensorType(DeviceSourceType sensorType)
        {
            sensorTypes.Add(sensorType);
            return this;
        }
        public SensorContextDataCollector WithSensorName(string name)
        {
            deviceNames.Add(name);
            return this;
        }

        /// <summary>
        /// A null deviceInfo still counts: it sets withDeviceInfo and appends one entry, after
        /// NullIfBlank, to each of the five lists, keeping them aligned with the names.
        /// </summary>
        public SensorContextDataCollector WithSensorDeviceInfo(IDeviceInfo deviceInfo)
        {
            withDeviceInfo = true;
            manufacturers.Add((deviceInfo?.Manufacturer).NullIfBlank());
            models.Add((deviceInfo?.ModelNumber).NullIfBlank());
            fwRevisions.Add((deviceInfo?.FwRevision).NullIfBlank());
            swRevisions.Add((deviceInfo?.SwRevision).NullIfBlank());
            hwRevisions.Add((deviceInfo?.HwRevision).NullIfBlank());
            return this;
        }

        public SensorContextDataCollector WithSensorConnectionInterface(ConnectionInterface ci)
        {
            connectionInterfaces.Add(ci);
            return this;
        }

        /// <summary>
        /// A null sequence adds nothing.
        /// </summary>
        public SensorContextDataCollector WithSensorConnectionInterfaces(IEnumerable<ConnectionInterface> cis)
        {
            if (cis != null)
            {
                connectionInterfaces.AddRange(cis);
            }
            return this;
        }

        /// <summary>
        /// Clamps to MaxElapsedTime and rounds to four decimals: 742.5 becomes 600, and 12.345678
        /// becomes 12.3457.
        /// </summary>
        public SensorContextDataCollector WithElapsedTime(double seconds)
        {
            DataCollector.WithParameterValue(SensorsContextParameters.ElapsedTime.Name,
                Math.Round(seconds > MaxElapsedTime ? MaxElapsedTime : seconds, 4));
            return this;
        }

        /// <summary>
        /// Sensor types become a jagged array, one inner array per WithSensorType call. Connection
        /// interfaces are mapped to strings, with empty values dropped and duplicates removed, so
        /// two identical interfaces are sent once.
        /// </summary>
        public override void Register()
        {
            DataCollector
                .WithParameterValue(SensorsContextParameters.SensorType.Name,
                    sensorTypes.Select(t => t.ToAnalyticsValueList().ToArray()).ToArray())
                .WithParameterValue(SensorsContextParameters.SensorName.Name, deviceNames.ToArray())
                .WithParameterValue(SensorsContextParameters.SensorConnectionInterface.Name,
                    connectionInterfaces
                        .Select(c => c.ToContextAnalyticValue())
                        .Where(c => !string.IsNullOrEmpty(c))
                        .Distinct()
                        .ToArray()
                );

            DataCollector.WithParameterValue(SensorsContextParameters.SensorManufacturer.Name, DeviceInfoArray(manufacturers))
                .WithParameterValue(SensorsContextParameters.SensorModel.Name, DeviceInfoArray(models))
                .WithParameterValue(SensorsContextParameters.SensorFwRevision.Name, DeviceInfoArray(fwRevisions))
                .WithParameterValue(SensorsContextParameters.SensorSwRevision.Name, DeviceInfoArray(swRevisions))
                .WithParameterValue(SensorsContextParameters.SensorHwRevision.Name, DeviceInfoArray(hwRevisions));

            base.Register();
        }

        private string[] DeviceInfoArray(List<string> values)
        {
            return !withDeviceInfo ? null : values.ToArray();
        }
    }
}
