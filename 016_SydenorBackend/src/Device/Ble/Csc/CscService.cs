/*
 * Runs the Cycling Speed and Cadence service. On discovery it reads the feature and
 * sensor-location characteristics and subscribes to measurement notifications. The service counts
 * as ready only after both the feature read and the measurement subscription have completed, and a
 * failed feature read marks it Failed. For each notification it parses the measurement and derives
 * speed and cadence from the difference between this sample and the previous cumulative sample,
 * then records them. It offers no commands.
 */
using System;
using System.Collections.Generic;
using NLog;
using PeldaRia.Logging;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Logging;
using Sydenor.Backend.Settings;

namespace Sydenor.Backend.Device.Ble.Csc
{
    public class CscService: BleService
    {
        /// <summary>
        /// Wheel event time is counted in 1024 ticks per second.
        /// </summary>
        private const uint WheelRevolutionTimeResolution = 1024;

        public SensorLocation? SensorLocation;

        private bool cscFeatureCharacteristicRead;
        private bool cscMeasurementCharacteristicSubscribed;

        /// <summary>
        /// Previous cumulative samples, null until the first measurement. The first notification
        /// therefore yields NaN, records nothing and only seeds these fields.
        /// </summary>
        private WheelRevolution? lastWheelRevolution;
        private CrankRevolution? lastCrankRevolution;

        private static readonly ILogger Log = SydenorLogger.GetLogger();
        
        private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugBleCscService;

        internal CscService(
            BleServiceInfo service,
            IDeviceEnvironment settings,
            IBleHwInterface hwInterface,
            ServiceStateChanged serviceStateChanged,
            ServiceCapabilitiesUpdated serviceCapabilitiesUpdated):
            base(service, settings, hwInterface, serviceStateChanged, serviceCapabilitiesUpdated, FixType.None)
        {
        }
        
        /// <summary>
        /// Both flags start false and are set only by their callbacks, so the order of completion
        /// doesn't matter.
        /// </summary>
        protected override bool CheckState()
        {
            return cscFeatureCharacteristicRead && cscMeasurementCharacteristicSubscribed;
        }

        protected override void CharacteristicsDiscovered(BleResponse<List<BleCharacteristicInfo>> response)
        {
            // Characteristics other than these three are ignored.
            response.Data.ForEach(characteristic =>
            {
                if (characteristic.MatchGuid(BleApi.Characteristics.CscFeature))
                {
                    ReadCharacteristic(characteristic, CscFeatureCharacteristicRead);
                }
                else if (characteristic.MatchGuid(BleApi.Characteristics.CscMeasurement))
                {
                    SubscribeCharacteristic(characteristic, CscMeasurementCharacteristicSubscribed,
                        CscMeasurementCharacteristicRead, true);
                }
                else if (characteristic.MatchGuid(BleApi.Characteristics.SensorLocation))
                {
                    ReadCharacteristic(characteristic, SensorLocationCharacteristicRead);
                }
            });
        }

        /// <summary>
        /// This service supports no commands, so every command type maps to no characteristic.
        /// </summary>
        protected override BleCharacteristicInfo GetCharacteristicForCommandType(CommandType type)
        {
            return null;
        }

        private void CscMeasurementCharacteristicSubscribed(IBleHwInterface hwInterface,
            BleCharacteristicInfo characteristic, BleResponse response)
        {
            cscMeasurementCharacteristicSubscribed = true;
            CheckAndSetState();
        }

        private void CscFeatureCharacteristicRead(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic,
            BleResponse<byte[]> response)
        {
            var result =
                CheckCharacteristicResponse(characteristic, response,
                    (info, bleResponse) => new FeatureValue(response.Data), out var value);
            // On failure the read flag stays false, so CheckState can never report the service as
            // ready.
            if (result != CommandResponseCode.Success)
            {
                State = ServiceState.Failed;
                return;
            }

            if (value.SupportsSpeed)
            {
                CheckAndAddCapabilities(SydenorAttribute.Speed, DeviceSourceType.CyclingSpeedToPower, false);
            }

            if (value.SupportsCadence)
            {
                CheckAndAddCapabilities(SydenorAttribute.Cadence, DeviceSourceType.CyclingCadence, false);
            }
            
            InvokeCharacteristicChanged(value);
            cscFeatureCharacteristicRead = true;
            CheckAndSetState();
        }

        private void CscMeasurementCharacteristicRead(IBleHwInterface hwInterface,
            BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            var result = CheckCharacteristicResponse(characteristic, response,
                (info, bleResponse) => new MeasurementValue(response.Data),
                out var value);
            // A parse failure drops this notification and keeps the previous samples for the next
            // one.
            if (result != CommandResponseCode.Success || value == null)
            {
                return;
            }

            HandleSpeed(characteristic, value);
            HandleCadence(characteristic, value);
            
            InvokeCharacteristicChanged(value);
        }

        private void HandleSpeed(BleCharacteristicInfo characteristic, MeasurementValue value)
        {
            if (!value.Flags.HasFlag(MeasurementFlags.WheelRevolution))
            {
                return;
            }
            
            // Samples without the wheel flag leave lastWheelRevolution as it was, so a later wheel
            // sample is compared with the last one that had wheel data.
            CheckAndAddCapabilities(SydenorAttribute.Speed, DeviceSourceType.CyclingSpeedToPower, true);
            try
            {
                var wheelFrequency = BleMathHelper.WheelFrequency(lastWheelRevolution, value.WheelRevolution, WheelRevolutionTimeResolution);
                if (!double.IsNaN(wheelFrequency))
                {
                    // Revolutions per second times wheel circumference. For example, 1.5 rev/s
                    // with a circumference of 2.1 gives 3.15.
                    RecordValue(SydenorAttribute.Speed, wheelFrequency * settings.WheelCircumference);
                }

                // Skipped when ComputeValue throws, so the old sample stays the reference for the
                // next notification.
                lastWheelRevolution = value.WheelRevolution;
            }
            catch (ArgumentException e)
            {
                // The warning is keyed by name, so a device that repeats the bad pattern produces
                // one warning unless debug logging is on.
                Log.WarnOnceOrDebug(
                    e,
                    Debug,
                    () => $"[{characteristic.ToLogObject()}] Invalid values to count: {"Speed"}, " +
                          $"Last value: {lastWheelRevolution} " + $"New Value: {value.WheelRevolution}",
                    characteristic, "InvalidCscSpeedRevolution");
            }
        }

        private void HandleCadence(BleCharacteristicInfo characteristic, MeasurementValue value)
        {
            if (!value.Flags.HasFlag(MeasurementFlags.CrankRevolution))
            {
                return;
            }
            
            CheckAndAddCapabilities(SydenorAttribute.Cadence, DeviceSourceType.CyclingCadence, true);
            try
            {
                var crankFrequency = BleMathHelper.CrankFrequency(lastCrankRevolution, value.CrankRevolution);
                if (!double.IsNaN(crankFrequency))
                {
                    // Revolutions per second times 60 gives revolutions per minute. For example,
                    // 1.5 becomes 90.
                    RecordValue(SydenorAttribute.Cadence, crankFrequency * 60);
                }

                // Like the wheel sample, this stays unchanged when the count moved without the
                // time.
                lastCrankRevolution = value.CrankRevolution;
            }
            catch (ArgumentException e)
            {
                Log.WarnOnceOrDebug(
                    e,
                    Debug,
                    () => $"[{characteristic.ToLogObject()}] Invalid values to count: {"Cadence"}, " +
                          $"Last value: {lastCrankRevolution} " + $"New Value: {value.CrankRevolution}",
                    characteristic, "InvalidCscCadenceRevolution");
            }
        }

        private void SensorLocationCharacteristicRead(IBleHwInterface hwInterface,
            BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            var result = CheckCharacteristicResponse(characteristic, response,
                (info, bleResponse) => new SensorLocationValue(response.Data),
                out var value);
            if (result != CommandResponseCode.Success)
            {
                return;
            }

            // Stays null until a read succeeds.
            SensorLocation = value.SensorLocation;
            
            InvokeCharacteristicChanged(value);
        }
    }
}
