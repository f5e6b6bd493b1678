/*
 * Drives a connected Bluetooth LE cycling power service. When characteristics are discovered it
 * reads the feature and sensor location values and subscribes to measurement notifications and to
 * the control point. From then on it turns each measurement into recorded power, speed, cadence
 * and pedal balance values. The service reports ready only after both the feature read and the
 * measurement subscription have completed. Crank length commands are written to the control point,
 * and the reply that arrives on that characteristic's notification is matched to the pending
 * command. The last wheel and crank revolution samples are kept between notifications so each new
 * one can be turned into a rate.
 */
using System;
using System.Collections.Generic;
using NLog;
using Sydenor.Backend.Settings;
using PeldaRia.Logging;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Ble.Extension;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.CyclingPower {

    public class CyclingPowerService : BleService {
        private static ILogger Log { get; } = SydenorLogger.GetLogger();

        /// <summary>
        /// Switch for the per-sample warnings in the speed and cadence handlers; it needs both the
        /// NLog debug level and the device setting enabled.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugBleCpService;

        /// <summary>
        /// Stays null until the sensor location characteristic has been read successfully.
        /// </summary>
        public SensorLocation? SensorLocation;
        /// <summary>
        /// Copied from the feature value on a successful feature read and left at its default until
        /// then.
        /// </summary>
        public DistributeSystemSupport DistributeSystemSupport;

        /// <summary>
        /// Passed to the wheel frequency helper as the time resolution of wheel revolution events;
        /// the crank frequency call passes no such value.
        /// </summary>
        private const uint WheelRevolutionTimeResolution = 2048;
    
        private bool featureRead;
        private bool subscribed;
        private BleCharacteristicInfo controlPointCharacteristic;
        /// <summary>
        /// Previous accepted samples that the next notification's rate is computed against. They
        /// are replaced only when that computation does not throw.
        /// </summary>
        private WheelRevolution? lastWheelRevolution;
        private CrankRevolution? lastCrankRevolution;

        internal CyclingPowerService(BleServiceInfo service, IDeviceEnvironment settings, IBleHwInterface hwInterface, ServiceStateChanged serviceStateChanged, ServiceCapabilitiesUpdated serviceCapabilitiesUpdated, FixType fixesToApply) : base(service, settings, hwInterface, serviceStateChanged, serviceCapabilitiesUpdated, fixesToApply) { }

        #region private
        /// <summary>
        /// Readiness ignores the control point and sensor location, so a sensor without them still
        /// becomes ready. A feature read that fails never sets featureRead, so that service never
        /// becomes ready.
        /// </summary>
        protected override bool CheckState() {
            return featureRead && subscribed;
        }

        /// <summary>
        /// Crank length commands are handled here. CheckServiceCanSendCommand yields the target
        /// characteristic, or null, in which case the command is refused with false. Any other
        /// command type falls through to the base implementation.
        /// </summary>
        public override bool SendCommand(Command command) {
            var characteristic = CheckServiceCanSendCommand(command);
            if (characteristic == null) return false;

            switch (command.Type) {
                case CommandType.RequestCrankLength:
                    return ProcessBasicCommand(command, characteristic, SendGetCrankLength);
                case CommandType.SetCrankLength:
                    // The double argument is wrapped into CrankLengthParams before the packet is
                    // built.
                    return ProcessBasicCommand<double, CrankLengthParams>(command, characteristic, d => new CrankLengthParams(d), SendSetCrankLength);
            }

            return base.SendCommand(command);
        }

        /// <summary>
        /// Both crank length commands go to the control point, which is null until discovery has
        /// seen it, so neither can be routed before then.
        /// </summary>
        protected override BleCharacteristicInfo GetCharacteristicForCommandType(CommandType type) {
            switch (type) {
                case CommandType.RequestCrankLength:
                case CommandType.SetCrankLength:
                    return controlPointCharacteristic;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Each discovered characteristic is matched by GUID and started on its own, and unmatched
        /// ones are ignored. Only the measurement subscription passes a subscribed callback, so it
        /// is the only one here that can complete readiness.
        /// </summary>
        protected override void CharacteristicsDiscovered(BleResponse<List<BleCharacteristicInfo>> response) {
            response.Data.ForEach(characteristic => {
                if (characteristic.MatchGuid(BleApi.Characteristics.CyclingPowerFeature))
                {
                    ReadCharacteristic(characteristic, CyclingPowerFeatureCharacteristicRead);
                }
                else if (characteristic.MatchGuid(BleApi.Characteristics.CyclingPowerMeasurement))
                {
                    SubscribeCharacteristic(characteristic, CyclingPowerMeasurementCharacteristicSubscribed, CyclingPowerMeasurementCharacteristicRead, true);
                }
                else if (characteristic.MatchGuid(BleApi.Characteristics.CyclingPowerControlPoint))
                {
                    // Stored before the subscription is requested, so command routing does not
                    // wait for the subscription to finish.
                    controlPointCharacteristic = characteristic;
                    
                    //need to enable notification on Control Point, some devices do not send response for set and request crank length command otherwise
                    SubscribeCharacteristic(characteristic, null, CyclingPowerControlPointCharacteristicRead, false);
                }
                else if (characteristic.MatchGuid(BleApi.Characteristics.SensorLocation))
                {
                    ReadCharacteristic(characteristic, SensorLocationCharacteristicRead);
                }
            });
        }

        private bool SendGetCrankLength(BleCharacteristicInfo characteristic) {
            return WriteCharacteristic(characteristic, CyclingPowerFactory.RequestCrankLengthPacket(), BleCharacteristicWriteType.WriteWithResponse);
        }
    
        private bool SendSetCrankLength(Command command, BleCharacteristicInfo characteristic, CrankLengthParams crankLength) {
            return WriteCharacteristic(characteristic, CyclingPowerFactory.SetCrankLengthPacket(crankLength), BleCharacteristicWriteType.WriteWithResponse);
        }

        private void CyclingPowerFeatureCharacteristicRead(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse<byte[]> response) {
            // A feature read whose check does not return Success marks the whole service as
            // failed, since readiness depends on it.
            if (CheckCharacteristicResponse(characteristic, response, (info, bleResponse) => new FeatureValue(response.Data), out var value) != CommandResponseCode.Success) {
                State = ServiceState.Failed;
                return;
            }
        
            // These capabilities come from the announced feature bits before any measurement
            // arrives. The measurement handlers add the same attributes again, passing true, once
            // data actually shows up.
            if (value.SupportsPedalBalance) CheckAndAddCapabilities(SydenorAttribute.PowerBalance, DeviceSourceType.None, false);
            if (value.SupportsSpeed) CheckAndAddCapabilities(SydenorAttribute.Speed, DeviceSourceType.CyclingSpeedToPower, false);
            if (value.SupportsCadence) CheckAndAddCapabilities(SydenorAttribute.Cadence, DeviceSourceType.CyclingCadence, false);
            // Both crank length command types are registered in one flag combination, so a sensor
            // gets both or neither.
            if (value.SupportsCrankLength) AddSupportedCommand(CommandType.RequestCrankLength | CommandType.SetCrankLength);
            DistributeSystemSupport = value.DistributeSystemSupport;

            InvokeCharacteristicChanged(value);
            // Set only after capabilities and distribution support are in place, so the state
            // check that follows runs with them filled in.
            featureRead = true;
            CheckAndSetState();
        }

        private void CyclingPowerMeasurementCharacteristicSubscribed(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse response) {
            // Power capability is added as soon as notifications are enabled, whatever the feature
            // bits say.
            CheckAndAddCapabilities(SydenorAttribute.Power, DeviceSourceType.CyclingPower, false);
            subscribed = true;
            CheckAndSetState();
        }

        private void CyclingPowerControlPointCharacteristicRead(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse<byte[]> response) {
            // The pending command is removed before the response is checked, so an error reply
            // still consumes it and is reported against it.
            var commandWrapper = GetAndRemoveCommand(characteristic);
            var result = CheckCharacteristicResponse(characteristic, response, (info, bleResponse) => new ControlPointValue(bleResponse.Data), out var controlPointValue);
            if (result != CommandResponseCode.Success) {
                InvokeError(commandWrapper, result);
                return;
            }
        
            // A notification with no pending command is still published, then dropped.
            InvokeCharacteristicChanged(controlPointValue);
            var command = commandWrapper?.Command;
            if (command == null) return;

            switch (command.Type) {
                // A reply is accepted only when its request op code matches the waiting command. A
                // reply for the other crank length operation falls to default and fails the
                // command with UnexpectedResult. Both accepted cases report the crank length
                // carried in the reply.
                case CommandType.RequestCrankLength when controlPointValue.RequestOpCode  == ControlPointOpCodes.RequestCrankLength:
                case CommandType.SetCrankLength when controlPointValue.RequestOpCode  == ControlPointOpCodes.SetCrankLength:
                    command.InvokeAction(CommandResponseCode.Success, controlPointValue.CrankLength.CrankLength);
                    break;
                default:
                    Log.Warn("[{Device}] Unexpected command type: {CommandType} and request op code: {RequestOpCode}",
                        DeviceLogFormatter.ToLogObject(characteristic), command.Type, controlPointValue.RequestOpCode);
                    InvokeError(commandWrapper, CommandResponseCode.UnexpectedResult);
                    break;
            }
        }

        private void CyclingPowerMeasurementCharacteristicRead(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse<byte[]> response) {
            // A measurement that fails the check is dropped without touching the stored revolution
            // samples or the state.
            if (CheckCharacteristicResponse(characteristic, response, (info, bleResponse) => new MeasurementValue(bleResponse.Data), out var value) != CommandResponseCode.Success) return;

            // Power is recorded on every valid notification; each of the other handlers returns
            // early when its flag is absent.
            RecordValue(SydenorAttribute.Power, value.Power);
            HandleSpeed(characteristic, value);
            HandleCadence(characteristic, value);
            HandlePowerBalance(value);
            InvokeCharacteristicChanged(value);
        }

        private void HandleSpeed(BleCharacteristicInfo characteristic, MeasurementValue value) {
            if (!value.Flags.HasFlag(MeasurementFlags.WheelRevolutionDataPresent)) return;

            // Adds the speed capability the first time wheel data is present, even if the feature
            // bits did not announce it.
            CheckAndAddCapabilities(SydenorAttribute.Speed, DeviceSourceType.CyclingSpeedToPower, true);
        
            try
            {
                // Speed is the frequency times the configured wheel circumference. For example, 3
                // revolutions per second with a circumference of 2.1 gives 6.3 per second in the
                // circumference's unit. A NaN frequency is not recorded.
                var frequency = BleMathHelper.WheelFrequency(lastWheelRevolution, value.WheelRevolution, WheelRevolutionTimeResolution);
                if (!double.IsNaN(frequency))
                {
                    var speed = frequency * settings.WheelCircumference;
                    RecordValue(SydenorAttribute.Speed, speed);
                }

                // Reached even when the frequency was NaN. When the helper throws
                // ArgumentException this is skipped, the old reference stays, and the next
                // notification is compared with it.
                lastWheelRevolution = value.WheelRevolution;
            }
            catch (ArgumentException ex)
            {
                // hide exception on high verbosity
                Log.WarnOnceOrDebug(ex, Debug,
                    () => $"[{DeviceLogFormatter.ToLogObject(characteristic)}] Invalid values to count: {nameof(SydenorAttribute.Speed)}, " +
                          $"Last value: {lastWheelRevolution} " +
                          $"New Value: {value.WheelRevolution}",
                    characteristic, nameof(BleServiceType.InvalidCyclingPowerServiceSpeedRevolution));
            }
        }
    
        private void HandleCadence(BleCharacteristicInfo characteristic, MeasurementValue value) {
            if (!value.Flags.HasFlag(MeasurementFlags.CrankRevolutionDataPresent)) return;

            CheckAndAddCapabilities(SydenorAttribute.Cadence, DeviceSourceType.CyclingCadence, true);

            try
            {
                // Cadence is the crank frequency times 60, so 1.5 becomes 90. A NaN frequency is
                // skipped but still advances the reference below.
                var frequency = BleMathHelper.CrankFrequency(lastCrankRevolution, value.CrankRevolution);
                if (!double.IsNaN(frequency))
                {
                    var cadence = frequency * 60; //NOTE in 1/min => RPM
                    RecordValue(SydenorAttribute.Cadence, cadence);
                }

                // Skipped when the helper throws, so a rejected sample never becomes the
                // reference.
                lastCrankRevolution = value.CrankRevolution;
            }
            catch (ArgumentException ex)
            {
                // hide exception on high verbosity
                Log.WarnOnceOrDebug(ex, Debug,
                    () => $"[{DeviceLogFormatter.ToLogObject(characteristic)}] Invalid values to count: {nameof(SydenorAttribute.Cadence)}, " +
                          $"Last value: {lastCrankRevolution} " +
                          $"New Value: {value.CrankRevolution}",
                    characteristic, nameof(BleServiceType.InvalidCyclingPowerServiceCadenceRevolution));
            }
        }

        private void HandlePowerBalance(MeasurementValue value) {
            if (!value.Flags.HasFlag(MeasurementFlags.PedalPowerBalancePresent)) return;

            CheckAndAddCapabilities(SydenorAttribute.PowerBalance, DeviceSourceType.None, true);

            // When the flag is set but no value is present, NaN is recorded, so the sample shows
            // as a gap rather than being omitted.
            if (!value.PedalBalance.HasValue) {
                RecordValue(SydenorAttribute.PowerBalance, double.NaN);
                return;
            }
        
            // A left-referenced percentage is mirrored so every recorded balance uses the same
            // side: 48 with the Left reference is recorded as 52. Any other reference is stored
            // unchanged.
            if (value.PedalPowerBalanceReference == PedalPowerBalanceReference.Left) {
                RecordValue(SydenorAttribute.PowerBalance, 100 - value.PedalBalance.Value);
                return;
            }
        
            RecordValue(SydenorAttribute.PowerBalance, value.PedalBalance.Value);
        }

        private void SensorLocationCharacteristicRead(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse<byte[]> response) {
            // A failed read is ignored; SensorLocation then stays null and readiness is not
            // affected.
            if (CheckCharacteristicResponse(characteristic, response, (info, bleResponse) => new SensorLocationValue(bleResponse.Data), out var value) != CommandResponseCode.Success) return;
        
            InvokeCharacteristicChanged(value);
            SensorLocation = value.SensorLocation;
        }
        #endregion
    }
}
