/*
 * Drives a Bluetooth fitness-machine (indoor bike) service. After discovery it requires the Indoor
 * Bike Data characteristic, reads the Feature characteristic to declare capabilities and supported
 * commands, and subscribes to bike data, status and control point; the service is ready once
 * CheckState passes. Power and slope commands go out on the control point as a chain of steps:
 * request control, then optionally start the session, then send the target. Each control-point
 * answer moves the chain on by calling SendCommand again. Status notifications and confirmed
 * answers keep the last target power or slope known to be active on the device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Logging;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Utils.IO;
using PeldaRia.Utils.Units;

namespace Sydenor.Backend.Device.Ble.Ftms
{
    /// <summary>
    /// Manages the device connection with Indoor Bike support.
    /// Includes netty power and cyclic power control (target power as well as sim mode).
    /// </summary>
    public class FtmsService : BleService
    {
        private static readonly ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();
        /// <summary>
        /// Debug output needs both the logger's debug level and the device-config flag.
        /// </summary>
        private static bool Debug
        {
            get { return Log.IsDebugEnabled && AppConfig.Devices.DebugBleFtms; }
        }

        /// <summary>
        /// Stays null when the device exposes no control point; CheckState then skips its
        /// subscription, and GetCharacteristicForCommandType returns null for every control
        /// command.
        /// </summary>
        private BleCharacteristicInfo controlPointCharacteristic;
        private BleCharacteristicInfo statusCharacteristic;
        private bool featureRead = false;
        private bool indoorBikeDataSubscribed = false;
        private bool controlPointSubscribed = false;
        private bool statusSubscribed = false;
        /// <summary>
        /// Set only when a RequestControl answer reports success, and cleared on
        /// ControlPermissionLost; while false, each power, sim or control command first sends
        /// RequestControl.
        /// </summary>
        private bool resistanceControlGranted = false;
        /// <summary>
        /// Only read when RequiresStartTrainingSession is true; cleared together with control on
        /// ControlPermissionLost.
        /// </summary>
        private bool trainingSessionStarted;
        /// <summary>
        /// Last target active on the device. Every path that stores one of these two values nulls
        /// the other, so at most one mode is recorded at a time.
        /// </summary>
        private PowerParams targetPowerOnDevice;
        private SlopeParams targetSlopeOnDevice;
        /// <summary>
        /// Starts as write-with-response and switches for good to write-without-response after the
        /// first failed RequestControl write.
        /// </summary>
        private BleCharacteristicWriteType controlPointWriteType = BleCharacteristicWriteType.WriteWithResponse;

        internal FtmsService(
            BleServiceInfo service,
            IDeviceEnvironment settings,
            IBleHwInterface hwInterface,
            ServiceStateChanged serviceStateChanged,
            ServiceCapabilitiesUpdated serviceCapabilitiesUpdated,
            FixType fixesToApply) : base(service, settings, hwInterface, serviceStateChanged, serviceCapabilitiesUpdated, fixesToApply) { }

        /// <summary>
        /// Optional characteristics only block readiness when they were discovered; the feature
        /// read and the bike-data subscription are always required.
        /// </summary>
        protected override bool CheckState()
        {
            return featureRead
                && indoorBikeDataSubscribed
                && (statusCharacteristic == null || statusSubscribed)
                && (controlPointCharacteristic == null || controlPointSubscribed);
        }

        /// <summary>
        /// When true, sim parameters are sent only after a StartOrResume opcode has been confirmed.
        /// </summary>
        internal bool RequiresStartTrainingSession { get; set; }

        /// <summary>
        /// Each call sends just one step, and the control-point handler calls back in with the same
        /// command. Example for SetSimParameters with a start needed: first call sends
        /// RequestControl; on grant, the second sends StartOrResume; its answer sets
        /// trainingSessionStarted, and the third call sends the slope.
        /// </summary>
        public override bool SendCommand(Command command)
        {
            var writeCharacteristic = CheckServiceCanSendCommand(command);
            // A null characteristic means the base check rejected the command, so nothing is
            // written.
            if (writeCharacteristic == null)
            {
                return false;
            }
            switch (command.Type)
            {
                case CommandType.SetTargetPower:
                    if (!resistanceControlGranted)
                    {
                        return ProcessBasicCommand(command, writeCharacteristic, SendRequestControl);
                    }
                    return ProcessBasicCommand(
                        command,
                        writeCharacteristic,
                        (int power) => new PowerParams(power),
                        SendTargetPower);
                case CommandType.SetSimParameters:
                    if (!resistanceControlGranted)
                    {
                        return ProcessBasicCommand(command, writeCharacteristic, SendRequestControl);
                    }
                    if (RequiresStartTrainingSession && !trainingSessionStarted)
                    {
                        return ProcessBasicCommand(command, writeCharacteristic, SendStartOrResume);
                    }
                    return ProcessBasicCommand(
                        command,
                        writeCharacteristic,
                        (SimModeParameters simParams) => new SlopeParams(simParams, settings),
                        SendTargetSlope);
                case CommandType.RequestFtmsControl:
                    if (!resistanceControlGranted)
                    {
                        return ProcessBasicCommand(command, writeCharacteristic, SendRequestControl);
                    }
                    // Control is already held, so nothing is written and the command gets no
                    // callback here.
                    return false;
            }
            // Other command types, including SetCircumference, are handled by the base class.
            return base.SendCommand(command);
        }

        protected override BleCharacteristicInfo GetCharacteristicForCommandType(CommandType type)
        {
            // SetTargetInclination is advertised from the feature bits but is not mapped here, so
            // it falls to the default and returns null.
            switch (type)
            {
                case CommandType.SetTargetPower:
                case CommandType.SetSimParameters:
                case CommandType.SetCircumference:
                case CommandType.RequestFtmsControl:
                    return controlPointCharacteristic;
                default:
                    return null;
            }
        }

        /// <summary>
        /// A missing Indoor Bike Data characteristic fails the whole service before anything else
        /// is read or subscribed.
        /// </summary>
        protected override void CharacteristicsDiscovered(BleResponse<List<BleCharacteristicInfo>> response)
        {
            // Check mandatory characteristic
            if (!response.Data.Any(ch => ch.MatchGuid(BleApi.Characteristics.IndoorBikeData)))
            {
                State = ServiceState.Failed;
                return;
            }

            response.Data.ForEach(characteristic =>
            {
                if (characteristic.MatchGuid(BleApi.Characteristics.FitnessMachineFeature))
                {
                    ReadCharacteristic(characteristic, FeatureCharacteristicRead);
                }
                else if (characteristic.MatchGuid(BleApi.Characteristics.FitnessMachineControlPoint))
                {
                    // The control point is only stored here; it is subscribed after the feature
                    // read so that the supported commands are known first.
                    controlPointCharacteristic = characteristic;
                }
                else if (characteristic.MatchGuid(BleApi.Characteristics.FitnessMachineStatus))
                {
                    statusCharacteristic = characteristic;
                    SubscribeCharacteristic(characteristic, StatusCharacteristicSubscribed, StatusCharacteristicRead, true);
                }
                else if (characteristic.MatchGuid(BleApi.Characteristics.IndoorBikeData))
                {
                    SubscribeCharacteristic(characteristic, IndoorBikeDataCharacteristicSubscribed, BikeDataCharacteristicRead, true);
                }
            });
        }

        /// <summary>
        /// The request is a single opcode byte, and the grant itself arrives later as a
        /// control-point indication.
        /// </summary>
        private bool SendRequestControl(BleCharacteristicInfo characteristic)
        {
            var writer = new MemoryStreamWriter();
            writer.Write((byte)ControlPointOpCode.RequestControl);
            return WriteCharacteristicRaw(
                characteristic,
                writer.GetBytes(),
                controlPointWriteType,
                (source, info, response) =>
                {
                    // A failed write switches later writes to write-without-response. Logging goes
                    // through OncePerApp, keyed by service, write type and error, and the
                    // null-conditional skips the log when no logger is returned.
                    if (!response.IsSuccess)
                    {
                        if (controlPointWriteType == BleCharacteristicWriteType.WriteWithResponse)
                        {
                            Log.Info("[{Device}] Try to switch to write without response", ServiceInfo.ToLogObject());
                            controlPointWriteType = BleCharacteristicWriteType.WriteWithoutResponse;
                        }
                        Log.OncePerApp(ServiceInfo, controlPointWriteType, response.Error)
                            ?.Error("[{Devie}] Error: {Error}", ServiceInfo.ToLogObject(), response.Error.ToString());
                    }
                });
        }

        /// <summary>
        /// Writes the single StartOrResume opcode with no callback; its result is handled in
        /// ControlPointCharacteristicRead.
        /// </summary>
        private bool SendStartOrResume(BleCharacteristicInfo characteristic)
        {
            var writer = new MemoryStreamWriter();
            writer.Write((byte)ControlPointOpCode.StartOrResume);
            return WriteCharacteristic(
                characteristic,
                writer.GetBytes(),
                controlPointWriteType,
                null);
        }

        private bool SendTargetPower(Command command, BleCharacteristicInfo characteristic, PowerParams powerParams)
        {
            // When NeedsSendResistance returns false, no packet is written: the pending command is
            // removed and succeeds at once with the power already on the device, which may be
            // null.
            if (NeedsSendResistance(targetPowerOnDevice, powerParams))
            {
                return WriteControlResistance(
                    characteristic,
                    FtmsFactory.SetPowerPacket(powerParams),
                    controlPointWriteType);
            }
            GetAndRemoveCommand(characteristic, command.Type);
            command.InvokeSuccessAction(targetPowerOnDevice?.Power);
            return true;
        }

        /// <summary>
        /// Same skip logic as SendTargetPower, but success reports the slope and wind coefficient
        /// stored for the device.
        /// </summary>
        protected virtual bool SendTargetSlope(Command command, BleCharacteristicInfo characteristic, SlopeParams slopeParams)
        {
            if (NeedsSendResistance(targetSlopeOnDevice, slopeParams))
            {
                return WriteControlResistance(
                    characteristic,
                    FtmsFactory.SetSlopePacket(slopeParams),
                    controlPointWriteType);
            }
            GetAndRemoveCommand(characteristic, command.Type);
            command.InvokeSuccessAction(SimModeParamsOnDevice());
            return true;
        }

        /// <summary>
        /// The three subscription callbacks each set their own flag and then re-check the state, so
        /// the order in which they arrive does not matter.
        /// </summary>
        private void ControlPointCharacteristicSubscribed(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse response)
        {
            controlPointSubscribed = true;
            CheckAndSetState();
        }

        private void StatusCharacteristicSubscribed(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse response)
        {
            statusSubscribed = true;
            CheckAndSetState();
        }

        private void IndoorBikeDataCharacteristicSubscribed(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse response)
        {
            indoorBikeDataSubscribed = true;
            CheckAndSetState();
        }

        private void FeatureCharacteristicRead(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            // A feature value that cannot be parsed or read fails the service, since capabilities
            // and commands cannot be known without it.
            if (CheckCharacteristicResponse(
                    characteristic,
                    response,
                    (info, bleResponse) => new FeatureValue(response.Data),
                    out var value) != CommandResponseCode.Success)
            {
                State = ServiceState.Failed;
                return;
            }

            // Speed is added whatever the feature bits say. This handler passes false as the last
            // argument, while the bike-data handler passes true once a value is actually seen.
            CheckAndAddCapabilities(SydenorAttribute.Speed, DeviceSourceType.CyclingSpeedToPower, false);

            if (value.SupportsPower)
            {
                CheckAndAddCapabilities(SydenorAttribute.Power, DeviceSourceType.CyclingPower, false);
            }

            if (value.SupportsCadence)
            {
                CheckAndAddCapabilities(SydenorAttribute.Cadence, DeviceSourceType.CyclingCadence, false);
            }

            if (value.SupportsHeartRate)
            {
                CheckAndAddCapabilities(SydenorAttribute.HeartRate, DeviceSourceType.HeartRate, false);
            }

            // Flags are combined, for example target power plus bike simulation gives
            // SetTargetPower | SetSimParameters.
            var supportedCommands = CommandType.None;
            if (value.SupportsSetWheelCircumference)
            {
                supportedCommands |= CommandType.SetCircumference;
            }
            if (value.SupportsTargetPower)
            {
                supportedCommands |= CommandType.SetTargetPower;
            }
            if (value.SupportsBikeSimulation)
            {
                supportedCommands |= CommandType.SetSimParameters;
            }
            if (value.SupportsInclination)
            {
                supportedCommands |= CommandType.SetTargetInclination;
            }
            // A device that supports only one of the power and slope modes is logged once, or on
            // every call when Debug is on.
            if (value.SupportsTargetPower != value.SupportsBikeSimulation)
            {
                Log.WarnOncePerAppOrDebug(null, Debug, () => $"[{characteristic.ToLogObject()}] Supports power: {value.SupportsTargetPower}, slope: {value.SupportsBikeSimulation}", characteristic, "SupportsOnlyPowerOrSlopeMode");
            }

            AddSupportedCommand(supportedCommands);

            InvokeCharacteristicChanged(value);

            // The flag is set before subscribing to the control point, so CheckState can pass as
            // soon as the last subscription callback arrives.
            featureRead = true;
            if (controlPointCharacteristic != null)
            {
                SubscribeCharacteristic(controlPointCharacteristic, ControlPointCharacteristicSubscribed, ControlPointCharacteristicRead, true);
            }
            CheckAndSetState();
        }

        private void BikeDataCharacteristicRead(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            // A failed read is dropped silently and the next notification is processed normally.
            if (CheckCharacteristicResponse(
                    characteristic,
                    response,
                    (info, bleResponse) => new IndoorBikeDataValue(bleResponse.Data, Unit.Meter),
                    out var value) != CommandResponseCode.Success)
            {
                // It's common that we cannot access the characteristic when two devices compete on the same service.
                return;
            }

            // Each field present in the packet both confirms the capability and records the value;
            // absent fields leave earlier readings untouched.
            if (value.InstantPower.HasValue)
            {
                CheckAndAddCapabilities(SydenorAttribute.Power, DeviceSourceType.CyclingPower, true);
                RecordValue(SydenorAttribute.Power, value.InstantPower.Value);
            }
            if (value.InstantSpeed.HasValue)
            {
                CheckAndAddCapabilities(SydenorAttribute.Speed, DeviceSourceType.CyclingSpeedToPower, true);
                RecordValue(SydenorAttribute.Speed, value.InstantSpeed.Value);
            }
            if (value.InstantCadence.HasValue)
            {
                CheckAndAddCapabilities(SydenorAttribute.Cadence, DeviceSourceType.CyclingCadence, true);
                RecordValue(SydenorAttribute.Cadence, value.InstantCadence.Value);
            }
            if (value.HeartRate.HasValue)
            {
                CheckAndAddCapabilities(SydenorAttribute.HeartRate, DeviceSourceType.HeartRate, true);
                RecordValue(SydenorAttribute.HeartRate, value.HeartRate.Value);
            }

            InvokeCharacteristicChanged(value);
        }

        private void ControlPointCharacteristicRead(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            // Every indication takes the pending command for this characteristic; with none
            // pending the indication is ignored.
            var commandWrapper = GetAndRemoveCommand(characteristic);
            var command = commandWrapper?.Command;
            if (command == null)
            {
                return;
            }

            var responseType = CheckCharacteristicResponse(
                    characteristic,
                    response,
                    (info, bleResponse) => new ControlPointValue(bleResponse.Data),
                    out var value);

            // Control grant answers are handled before the error check, and the caller stops
            // whenever CheckControlGrantedResponse returns true.
            if (CheckControlGrantedResponse(characteristic, command, responseType, value))
            {
                return;
            }
            if (responseType != CommandResponseCode.Success)
            {
                // A failed StartOrResume still marks the session started, so the next
                // SetSimParameters goes straight to the slope instead of looping on the start
                // step, while this command ends in an error.
                if (RequiresStartTrainingSession && value != null && value.RequestCode == ControlPointOpCode.StartOrResume)
                {
                    trainingSessionStarted = true;
                }
                InvokeError(commandWrapper, responseType);
                return;
            }

            // Each case reaches the success action only when a target value could be found.
            switch (command.Type)
            {
                case CommandType.SetTargetPower:
                {
                    // Control responses can or cannot contain parameters, depending on the device.
                    // If it doesn't contain, get the value from the command itself
                    if (value.PowerParams != null)
                    {
                        targetPowerOnDevice = value.PowerParams;
                    }
                    else if (commandWrapper.Params is PowerParams powerParams)
                    {
                        targetPowerOnDevice = powerParams;
                    }
                    else
                    {
                        Log.Warn("[{Device}] Command returned with no value: {CommandType}", characteristic.ToLogObject(), command.Type);
                    }
                    // Confirming a target power means the device left simulation mode, so the
                    // stored slope is cleared.
                    targetSlopeOnDevice = null;
                    if (targetPowerOnDevice == null)
                    {
                        Log.Warn("[{Device}] Null {Name}", characteristic.ToLogObject(), nameof(targetPowerOnDevice));
                        break;
                    }
                    command.InvokeSuccessAction(targetPowerOnDevice.Power);
                }
                    break;
                case CommandType.SetSimParameters:
                {
                    // A confirmed start is not reported to the caller; the same command, already
                    // removed from the pending list, is sent again so that the slope goes out.
                    if (value.RequestCode == ControlPointOpCode.StartOrResume)
                    {
                        // Do not invoke command
                        trainingSessionStarted = true;
                        SendCommand(command);
                        return;
                    }

                    // Answers with any other request code leave the stored targets unchanged and
                    // give the command no callback.
                    if (value.RequestCode == ControlPointOpCode.IndoorBikeSimulationParameter)
                    {
                        // Control responses can or cannot contain parameters, depending on the device.
                        // If it doesn't contain, get the value from the command itself
                        if (value.SlopeParams != null)
                        {
                            targetSlopeOnDevice = value.SlopeParams;
                        }
                        else if (commandWrapper.Params is SlopeParams slopeParams)
                        {
                            targetSlopeOnDevice = slopeParams;
                        }
                        else
                        {
                            Log.Warn("[{Device}] Command returned with no value: {CommandType}", characteristic.ToLogObject(), command.Type);
                        }

                        // Confirming a slope means the device left target-power mode, so the
                        // stored power is cleared.
                        targetPowerOnDevice = null;
                        if (targetSlopeOnDevice == null)
                        {
                            Log.Warn("[{Device}] Null {Name}", characteristic.ToLogObject(), nameof(targetSlopeOnDevice));
                            break;
                        }
                        command.InvokeSuccessAction(SimModeParamsOnDevice());
                    }
                }
                    break;
                case CommandType.SetCircumference:
                {
                    // Reports whatever circumference the parsed answer holds.
                    command.InvokeSuccessAction(value.Circumference);
                }
                    break;
            }
        }

        /// <summary>
        /// Returns true for every successful RequestControl answer, granted or refused, so the
        /// caller never treats it as an ordinary command answer. The value is dereferenced only
        /// after the success check, since a failed read may give no value.
        /// </summary>
        private bool CheckControlGrantedResponse(BleCharacteristicInfo characteristic, Command command, CommandResponseCode responseType, ControlPointValue value)
        {
            if (responseType == CommandResponseCode.Success && value.RequestCode == ControlPointOpCode.RequestControl)
            {
                if (value.Result == ControlPointResponseValue.Success)
                {
                    if (Debug)
                    {
                        Log.Debug("[{Device}] Control granted", characteristic.ToLogObject());
                    }

                    resistanceControlGranted = true;

                    if (command != null)
                    {
                        // A power or sim command that caused the control request is sent again to
                        // continue its chain; a plain control request is completed directly.
                        if (command.Type != CommandType.RequestFtmsControl)
                        {
                            SendCommand(command);
                        }
                        else
                        {
                            command.InvokeAction(CommandResponseCode.Success, null);
                        }
                    }
                }
                else
                {
                    // On refusal the command, already removed from the pending list, gets no
                    // callback and control stays not granted.
                    Log.Warn("[{Device}] Control NOT granted", characteristic.ToLogObject());
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Status notifications come in unasked and only update local state; they never complete a
        /// command.
        /// </summary>
        private void StatusCharacteristicRead(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            var responseType = CheckCharacteristicResponse(
                characteristic,
                response,
                (info, bleResponse) => new StatusValue(bleResponse.Data),
                out var value);

            if (responseType != CommandResponseCode.Success)
            {
                Log.Warn("[{Device}] Read failed, response type: {ResponseType}", characteristic.ToLogObject(), responseType);
                return;
            }

            if (Debug)
            {
                Log.Debug("[{Device}] Status changes: {StatusCode}", characteristic.ToLogObject(), value.StatusCode);
            }

            switch (value.StatusCode)
            {
                case StatusOpCode.TargetPowerChanged:
                    // Should not happen, but to be safe about the periph not implementing it correctly,
                    // we check here if it sends a simulated changed
                    if (value.PowerParams != null)
                    {
                        // Only a packet that carries power values replaces the stored targets, so
                        // a status without them leaves the state unchanged.
                        targetPowerOnDevice = value.PowerParams;
                        targetSlopeOnDevice = null;
                    }
                    break;
                case StatusOpCode.IndoorBikeSimulationParametersChanged:
                    // A communication error sometimes make the app to receive the TargetPowerChanged status,
                    // as shown in the version 1.0.102.65/713. This causes an error state as we expect SimParams here.
                    // To fix this we check for null params
                    if (value.SlopeParams != null)
                    {
                        targetPowerOnDevice = null;
                        targetSlopeOnDevice = value.SlopeParams;
                    }
                    break;
                // Losing control clears both flags, so the next power or sim command runs the
                // whole chain again from RequestControl.
                case StatusOpCode.ControlPermissionLost:
                    Log.Warn("[{Device}] Control lost!", characteristic.ToLogObject());
                    // If we are no more in control we need to re-request it when sending another command.
                    resistanceControlGranted = false;
                    trainingSessionStarted = false;
                    break;
            }
        }

        /// <summary>
        /// Reads targetSlopeOnDevice without a null check; the caller in
        /// ControlPointCharacteristicRead checks it for null first.
        /// </summary>
        private SimModeParameters SimModeParamsOnDevice()
        {
            return new SimModeParameters(
                targetSlopeOnDevice.Slope,
                targetSlopeOnDevice.WindResistanceCoefficient);
        }
    }
}
