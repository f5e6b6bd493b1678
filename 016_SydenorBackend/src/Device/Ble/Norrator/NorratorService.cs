/*
 * Connects a BLE device that reports power, speed, cadence, buttons, tilt, steering, brakes and
 * gear indices, and accepts target-power, simulation and system-weight commands. Discovery finds
 * three characteristics: Async and SyncTx are subscribed for notifications, and SyncRx takes every
 * write. A command needs control permission first: without it the command triggers a permission
 * request and fails, and a later SyncTx reply sets the flag. The power, sim and weight values last
 * written are cached so that an unchanged value skips the write, and a sim command first sends the
 * system weight if it has changed. Notifications from both channels go to HandleParsedMessage,
 * which records values, raises events and publishes gear changes through the event aggregator.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Shifting.Message;
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using PeldaRia.Logging;

namespace Sydenor.Backend.Device.Ble.Norrator
{
    public class NorratorService : BleService
    {
        /// <summary>
        /// Set by the subscription callbacks for the Async and SyncTx characteristics; CheckState
        /// needs both to be true before the service counts as ready.
        /// </summary>
        private bool asyncSubscribed;
        private bool syncTxSubscribed;
        /// <summary>
        /// Gates every power, sim and weight command in SendCommand. It is set only when a SyncTx
        /// notification carries a grant, and cleared on a denied or lost notice.
        /// </summary>
        private bool controlPermissionGranted;
        /// <summary>
        /// SyncRx is written to but never subscribed; all commands and the permission request go
        /// through it.
        /// </summary>
        private BleCharacteristicInfo syncRxCharacteristic;
        private BleCharacteristicInfo asyncCharacteristic;
        private BleCharacteristicInfo syncTxCharacteristic;

        /// <summary>
        /// Last values written to the device, compared with new requests so that an unchanged value
        /// skips the write. The power and sim entries exclude each other: the write callback of one
        /// clears the other.
        /// </summary>
        private PowerParams targetPowerOnDevice;
        private SimModeParams targetSimModeOnDevice;
        private SystemWeightParams systemWeightOnDevice;

        private readonly IEventAggregator messenger;

        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private static bool Debug => Log.IsDebugEnabled;

        public event Action<NorratorButtonsEventArgs> ButtonsChanged;
        public event Action<double> TiltChanged;
        public event Action<double> SteeringChanged;
        public event Action<NorratorBrakeEventArgs> BrakeChanged;
        public event Action<int, int> GearIndexChanged;
        public event Action<NorratorCalibrationStatus> CalibrationUpdated;

        public NorratorService(
            BleServiceInfo serviceInfo, IDeviceEnvironment settings,
            IBleHwInterface hwInterface, ServiceStateChanged serviceStateChanged,
            ServiceCapabilitiesUpdated serviceCapabilitiesUpdated,
            IEventAggregator messenger)
            : base(serviceInfo, settings, hwInterface, serviceStateChanged, serviceCapabilitiesUpdated, FixType.None)
        {
            // A null aggregator is rejected at construction.
            this.messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));

            // Power, cadence and speed are declared before any data arrives; HandleBikeData
            // repeats the same calls on each sample that carries the value.
            CheckAndAddCapabilities(SydenorAttribute.Power, DeviceSourceType.CyclingPower, false);
            CheckAndAddCapabilities(SydenorAttribute.Cadence, DeviceSourceType.CyclingCadence, false);
            CheckAndAddCapabilities(SydenorAttribute.Speed, DeviceSourceType.CyclingSpeedToPower, false);

            // The three command types are combined as flags; any other type reaching SendCommand
            // is passed to the base service.
            AddSupportedCommand(CommandType.SetTargetPower | CommandType.SetSimParameters | CommandType.SetSystemWeight);
            AddSupportedCapability(DeviceCapability.InternalShifting);
        }

        /// <summary>
        /// Last visual gear published; it stays null until the first gear that differs from the
        /// default used in UpdateGearIndicator.
        /// </summary>
        private VirtualGear CurrentGear { get; set; }

        public override bool SendCommand(Command command)
        {
            // A null characteristic ends the call with false before the permission check, so no
            // permission request is sent in that case.
            var characteristic = CheckServiceCanSendCommand(command);
            if (characteristic == null)
                return false;

            // Without control permission the command is neither queued nor retried. The request is
            // sent, the command is completed with OperationFailed and true is returned, so the
            // caller has to send the command again after the SyncTx grant has arrived.
            if (!controlPermissionGranted)
            {
                if (Debug)
                    Log.Debug("[NORRATOR] Control not granted yet, requesting permission before {CommandType}", command.Type);

                RequestControlPermission();
                command.InvokeAction(CommandResponseCode.OperationFailed);
                return true;
            }

            switch (command.Type)
            {
                case CommandType.SetTargetPower:
                    if (Debug)
                        Log.Debug("[NORRATOR] Processing SetTargetPower");

                    // The int payload is wrapped in PowerParams, which clamps it to 0–2500 W
                    // before SendPowerCommand compares it with the cached value.
                    return ProcessBasicCommand<int, PowerParams>(command,
                        characteristic,
                        power => new PowerParams(power),
                        SendPowerCommand);

                case CommandType.SetSimParameters:
                    if (Debug)
                        Log.Debug("[NORRATOR] Processing SetSimParameters");

                    // Sim parameters may first need a weight write, so they take their own path
                    // instead of going to ProcessBasicCommand directly.
                    return ProcessSimModeCommand(command, characteristic);

                case CommandType.SetSystemWeight:
                    if (Debug)
                        Log.Debug("[NORRATOR] Processing SetSystemWeight");

                    // The weight comes from the device settings, not from the command payload.
                    return ProcessBasicCommand<SystemWeightParams>(command,
                        characteristic,
                        () => new SystemWeightParams(settings),
                        SendWeightCommand);

                default:
                    if (Debug)
                        Log.Debug("[NORRATOR] Command type {Type} delegated to base service", command.Type);

                    return base.SendCommand(command);
            }
        }

        private bool SendPowerCommand(Command command, BleCharacteristicInfo characteristic, PowerParams powerParams)
        {
            if (Debug)
                Log.Debug("[NORRATOR] SendPowerCommand requested power={Power}, lastOnDevice={Last}", powerParams?.Power, targetPowerOnDevice?.Power);

            // Only a value that differs from the cached one is written; otherwise the command is
            // completed at once with the cached power.
            if (NeedsSendResistance(targetPowerOnDevice, powerParams))
            {
                if (Debug)
                    Log.Debug("[NORRATOR] Sending new TargetPower to device");

                return WriteControlResistance(characteristic,
                    NorratorPacketFactory.CreateSetRequest(NorratorOdinKey.TargetPowerWatts, BitConverter.GetBytes(powerParams.Power)),
                    (_, _, response) =>
                    {
                        if (Debug)
                            Log.Debug("[NORRATOR] TargetPower write response success={Success}", response.IsSuccess);

                        // The cache is updated in the write callback whatever response.IsSuccess
                        // says. The sim cache is cleared, so the next sim command is compared
                        // against null rather than the last sim values.
                        targetPowerOnDevice = powerParams;
                        targetSimModeOnDevice = null;
                        command.InvokeSuccessAction(targetPowerOnDevice.Power);
                    });
            }
            else
            {
                if (Debug)
                    Log.Debug("[NORRATOR] Skipping TargetPower write, value unchanged");

                // For an unchanged power, the pending command is completed with the cached power
                // and no write; true reports the command as handled.
                RemoveAndInvokeCommandSuccess(command, characteristic, targetPowerOnDevice?.Power);
                return true;
            }
        }

        private bool ProcessSimModeCommand(Command command, BleCharacteristicInfo characteristic)
        {
            if (Debug)
                Log.Debug("[NORRATOR] ProcessSimModeCommand invoked");

            // The weight is read fresh from settings on every sim command, so a changed weight is
            // pushed before the sim values.
            var currentWeight = new SystemWeightParams(settings);

            // Example: on the first sim command after connecting, systemWeightOnDevice is null, so
            // NeedsSendWeight is true and a SetSystemWeight command goes out first; only its
            // callback continues with the sim parameters.
            if (NeedsSendWeight(systemWeightOnDevice, currentWeight))
            {
                if (Debug)
                    Log.Debug("[NORRATOR] Weight change detected (old={Old}, new={New}), sending weight before Sim", systemWeightOnDevice?.TotalWeightKg, currentWeight.TotalWeightKg);

                // Re-enters SendCommand with a new weight command; the caller gets the result of
                // that call, not of the sim write.
                return SendCommand(
                    CommandFactory.SetSystemWeight(status =>
                    {
                        if (Debug)
                            Log.Debug("[NORRATOR] SetSystemWeight callback, success={Success}, code={Code}", status.IsSuccess, status.ResponseCode);

                        if (status.IsSuccess)
                        {
                            // The weight callback can arrive after the service state has changed,
                            // so the characteristic is checked again before the sim write goes
                            // out.
                            if (CheckServiceCanSendCommand(command) == null)
                            {
                                if (Debug)
                                    Log.Debug("[NORRATOR] SimMode continuation aborted, characteristic not available");

                                command.InvokeAction(CommandResponseCode.OperationFailed);
                                return;
                            }
                            
                            if (Debug)
                                Log.Debug("[NORRATOR] Continuing with SimMode after successful weight update");

                            ProcessBasicCommand(
                                command,
                                characteristic,
                                (SimModeParameters sim) => new SimModeParams(sim.WindResistanceCoefficient, sim.Slope),
                                SendSimModeCommand);
                        }
                        else
                        {
                            if (Debug)
                                Log.Debug("[NORRATOR] Weight update failed, not sending SimMode");
                            // The original sim command is completed with the weight command's
                            // response code.
                            command.InvokeAction(status.ResponseCode);
                        }
                    }));
            }
            if (Debug)
                Log.Debug("[NORRATOR] Weight unchanged, sending SimMode directly");

            // The payload is mapped to SimModeParams the same way as in the continuation above.
            return ProcessBasicCommand(
                command,
                characteristic,
                (SimModeParameters sim) => new SimModeParams(sim.WindResistanceCoefficient, sim.Slope),
                SendSimModeCommand);
        }

        private bool SendSimModeCommand(Command command, BleCharacteristicInfo characteristic, SimModeParams simParams)
        {
            if (Debug)
                Log.Debug("[NORRATOR] SendSimModeCommand requested slope={Slope}, crr={Crr}, lastSlope={LastSlope}, lastCrr={LastCrr}",
                    simParams?.GradePercent, simParams?.RollingResistance,
                    targetSimModeOnDevice?.GradePercent, targetSimModeOnDevice?.RollingResistance);

            // As for power, the write happens only when the requested sim values differ from the
            // cached ones.
            if (NeedsSendResistance(targetSimModeOnDevice, simParams))
            {
                // Four keys go out in a single request packet, each holding the raw BitConverter
                // bytes of its property.
                var parameters = new Dictionary<NorratorOdinKey, byte[]>
                {
                    [NorratorOdinKey.SimRollingResistance] = BitConverter.GetBytes(simParams.RollingResistance),
                    [NorratorOdinKey.SimAirResistance] = BitConverter.GetBytes(simParams.AirResistance),
                    [NorratorOdinKey.SimGradePercent] = BitConverter.GetBytes(simParams.GradePercent),
                    [NorratorOdinKey.SimWindSpeed] = BitConverter.GetBytes(simParams.WindSpeed)
                };

                if (Debug)
                    Log.Debug("[NORRATOR] Sending SimMode packet to device");

                return WriteControlResistance(
                    characteristic,
                    NorratorPacketFactory.CreateSetRequestCollection(parameters),
                    (_, _, response) =>
                    {
                        if (Debug)
                            Log.Debug("[NORRATOR] SimMode write response success={Success}", response.IsSuccess);

                        // This mirrors the power callback: the power cache is cleared, the sim
                        // values are stored, and the command receives the stored values back as
                        // SimModeParameters.
                        targetPowerOnDevice = null;
                        targetSimModeOnDevice = simParams;
                        command.InvokeSuccessAction(SimModeParamsOnDevice());
                    });
            }
            if (Debug)
                Log.Debug("[NORRATOR] Skipping SimMode write, values unchanged");

            // Unchanged sim values complete the command with no write; the result is null if no
            // sim values were ever stored.
            RemoveAndInvokeCommandSuccess(command, characteristic, SimModeParamsOnDevice());
            return true;
        }

        /// <summary>
        /// Converts the cached sim values into the payload type used for command results; returns
        /// null when nothing is cached.
        /// </summary>
        private SimModeParameters SimModeParamsOnDevice()
        {
            return targetSimModeOnDevice == null
                ? null
                : new SimModeParameters(targetSimModeOnDevice.GradePercent, targetSimModeOnDevice.RollingResistance);
        }

        /// <summary>
        /// Static object.Equals: null against a value gives true (send), two nulls give false, and
        /// otherwise the cached value's Equals decides.
        /// </summary>
        private static bool NeedsSendWeight(SystemWeightParams actual, SystemWeightParams newValue)
        {
            return !Equals(actual, newValue);
        }

        private bool SendWeightCommand(Command command, BleCharacteristicInfo characteristic, SystemWeightParams weightParams)
        {
            if (Debug)
                Log.Debug("[NORRATOR] SendWeightCommand requested={New}, lastOnDevice={Last}", weightParams?.TotalWeightKg, systemWeightOnDevice?.TotalWeightKg);

            if (NeedsSendWeight(systemWeightOnDevice, weightParams))
            {
                // The weight is cast to float before conversion, so the RiderWeightKg key gets the
                // four bytes of a single-precision value.
                var body = NorratorPacketFactory.CreateSetRequest(
                    NorratorOdinKey.RiderWeightKg,
                    BitConverter.GetBytes((float)weightParams.TotalWeightKg));

                if (Debug)
                    Log.Debug("[NORRATOR] Sending new weight to device");

                // Unlike power and sim, the weight goes through a plain WriteWithResponse write
                // rather than WriteControlResistance.
                return WriteCharacteristic(characteristic,
                    body,
                    BleCharacteristicWriteType.WriteWithResponse,
                    (_, _, response) =>
                    {
                        if (Debug)
                            Log.Debug("[NORRATOR] Weight write response success={Success}", response.IsSuccess);

                        // Cached in the callback regardless of response.IsSuccess, so the next
                        // identical weight is skipped.
                        systemWeightOnDevice = weightParams;
                        command.InvokeSuccessAction();
                    });
            }
            else
            {
                if (Debug)
                    Log.Debug("[NORRATOR] Skipping weight write, value unchanged");

                RemoveAndInvokeCommandSuccess(command, characteristic);
                return true;
            }
        }

        /// <summary>
        /// Sends the permission request on SyncRx. The grant or denial arrives later as a SyncTx
        /// notification and is handled in SyncTxCharacteristicChanged.
        /// </summary>
        private void RequestControlPermission()
        {
            // Nothing is sent when permission is already held or when discovery has not yet stored
            // SyncRx.
            if (controlPermissionGranted || syncRxCharacteristic == null)
            {
                if (Debug)
                    Log.Debug("[NORRATOR] Skipping RequestControlPermission, granted={Granted}, syncRxAvailable={HasRx}", controlPermissionGranted, syncRxCharacteristic != null);

                return;
            }

            var value = NorratorPacketFactory.CreateControlPermissionRequest();
            // No callback is passed, so the write result is not examined here.
            WriteCharacteristic(syncRxCharacteristic, value, BleCharacteristicWriteType.WriteWithResponse);
        }

        protected override BleCharacteristicInfo GetCharacteristicForCommandType(CommandType type)
        {
            if (Debug)
                Log.Debug("[NORRATOR] GetCharacteristicForCommandType type={Type} -> SYNC_RX={HasRx}", type, syncRxCharacteristic != null);

            // Every command type maps to SyncRx, which is null until discovery has found it.
            return syncRxCharacteristic;
        }

        protected override void CharacteristicsDiscovered(BleResponse<List<BleCharacteristicInfo>> response)
        {
            if (Debug)
                Log.Debug("[NORRATOR] CharacteristicsDiscovered count={Count}, success={Success}", response?.Data?.Count, response.IsSuccess);

            // A failed discovery marks the service failed without looking at the list.
            if (!response.IsSuccess)
            {
                State = ServiceState.Failed;
                return;
            }

            // Characteristics are matched by GUID; any that match none of the three are ignored.
            foreach (var characteristic in response.Data)
            {
                if (characteristic.MatchGuid(BleApi.Characteristics.NorratorAsync))
                {
                    asyncCharacteristic = characteristic;
                    // Subscriptions start while the loop is still running; their callbacks set the
                    // subscribed flags later.
                    SubscribeCharacteristic(characteristic, AsyncCharacteristicSubscribed, AsyncCharacteristicChanged);
                }
                else if (characteristic.MatchGuid(BleApi.Characteristics.NorratorSyncTx))
                {
                    syncTxCharacteristic = characteristic;
                    SubscribeCharacteristic(characteristic, SyncTxCharacteristicSubscribed, SyncTxCharacteristicChanged);
                }
                else if (characteristic.MatchGuid(BleApi.Characteristics.NorratorSyncRx))
                {
                    syncRxCharacteristic = characteristic;
                }
            }

            // All three are required. A missing one marks the service failed, even though
            // subscriptions for the others may already have started.
            if (asyncCharacteristic == null || syncTxCharacteristic == null || syncRxCharacteristic == null)
            {
                if (Debug)
                    Log.Debug("[NORRATOR] Characteristics discovery failed: async={HasAsync}, syncTx={HasTx}, syncRx={HasRx}",
                        asyncCharacteristic != null, syncTxCharacteristic != null, syncRxCharacteristic != null);

                State = ServiceState.Failed;
            }
        }

        private void AsyncCharacteristicSubscribed(IBleHwInterface hw, BleCharacteristicInfo characteristic, BleResponse response)
        {
            if (Debug)
                Log.Debug("[NORRATOR] AsyncCharacteristicSubscribed success={Success}", response.IsSuccess);

            // A failed Async subscription marks the whole service failed.
            if (!response.IsSuccess)
            {
                State = ServiceState.Failed;
                return;
            }

            asyncSubscribed = true;
            CheckAndSetState();
        }

        private void SyncTxCharacteristicSubscribed(IBleHwInterface hw, BleCharacteristicInfo characteristic, BleResponse response)
        {
            if (Debug)
                Log.Debug("[NORRATOR] SyncTxCharacteristicSubscribed success={Success}", response.IsSuccess);

            // Unlike the Async handler, a failed subscription does not mark the service failed;
            // syncTxSubscribed just stays false, so CheckState keeps returning false.
            if (response.IsSuccess)
            {
                syncTxSubscribed = true;
                CheckAndSetState();
            }
        }

        private void AsyncCharacteristicChanged(IBleHwInterface hw, BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            if (Debug)
                Log.Debug("[NORRATOR] AsyncCharacteristicChanged len={Len}, success={Success}", response.Data?.Length, response.IsSuccess);

            // Async notifications carry data only, so no pending command is completed here.
            if (CheckCharacteristicResponse(
                    characteristic,
                    response,
                    (_, bleResponse) => new NorratorCharacteristicValue(NorratorCharacteristicType.Async, bleResponse.Data),
                    out var value) == CommandResponseCode.Success)
            {
                HandleParsedMessage(value);
            }
        }

        private void SyncTxCharacteristicChanged(IBleHwInterface hw, BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            if (Debug)
                Log.Debug("[NORRATOR] SyncTxCharacteristicChanged len={Len}, success={Success}", response.Data?.Length, response.IsSuccess);

            // A failed response check or a null parsed value drops the notification.
            if (CheckCharacteristicResponse(
                    characteristic,
                    response,
                    (_, bleResponse) => new NorratorCharacteristicValue(NorratorCharacteristicType.SyncTx, bleResponse.Data),
                    out var value) != CommandResponseCode.Success || value == null)
            {
                return;
            }

            // A permission reply is handled on its own and returns early: it completes no pending
            // command, and its data is not passed to HandleParsedMessage.
            if (value.ControlPermission != null)
            {
                var permission = value.ControlPermission.Value;
                if (Debug)
                    Log.Debug("[NORRATOR] ControlPermission response received: {Permission}", permission);

                // Permission values not listed here leave the flag unchanged.
                switch (permission)
                {
                    case ControlPermissionEnum.ControlPermissionRequestGranted:
                        controlPermissionGranted = true;
                        if (Debug)
                            Log.Debug("[NORRATOR] Control permission GRANTED");

                        break;
                    case ControlPermissionEnum.ControlPermissionRequestDenied:
                        controlPermissionGranted = false;
                        Log.Warn("[NORRATOR] Control permission DENIED");

                        break;
                    case ControlPermissionEnum.ControlPermissionRequestLost:
                        controlPermissionGranted = false;
                        Log.Warn("[NORRATOR] Control permission LOST");

                        break;
                }

                return;
            }

            // Any other SyncTx message counts as the reply to the command pending on this
            // characteristic, which is removed whether or not a status comes with it.
            var wrapper = GetAndRemoveCommand(characteristic);
            if (Debug)
                Log.Debug("[NORRATOR] SyncTx mapped to command wrapper exists={Exists}", wrapper?.Command != null);

            if (wrapper?.Command != null)
            {
                if (value.StatusCode != null)
                {
                    var result = NorratorConstants.ToCommandResponseCode(value.StatusCode.Value);

                    if (Debug)
                        Log.Debug("[NORRATOR] StatusCode received from device={Status}, mappedCode={Code}", value.StatusCode.Value, result);

                    wrapper.Command.InvokeAction(result);
                }
                else
                {
                    if (Debug)
                        Log.Debug("[NORRATOR] Missing StatusCode in SyncTx response, returning UnexpectedResult");

                    // A reply without a status code still completes the command, with
                    // UnexpectedResult.
                    wrapper.Command.InvokeAction(CommandResponseCode.UnexpectedResult);
                }
            }

            // The same message is then also treated as data, so a command reply can carry bike
            // data or calibration status too.
            HandleParsedMessage(value);
        }

        private void HandleParsedMessage(NorratorCharacteristicValue value)
        {
            if (Debug)
                Log.Debug("[NORRATOR] HandleParsedMessage bikeData={HasBikeData}, calib={HasCalib}, statusCode={Status}",
                    value.BikeData != null, value.CalibrationStatus != null, value.StatusCode);

            // Bike data and calibration status are independent, so one message can trigger both.
            if (value.BikeData != null)
                HandleBikeData(value.BikeData);

            if (value.CalibrationStatus != null)
                CalibrationUpdated?.Invoke(value.CalibrationStatus);
        }

        private void HandleBikeData(NorratorBikeData bikeData)
        {
            if (Debug)
                Log.Debug("[NORRATOR] HandleBikeData power={Power}, speed={Speed}, cadence={Cadence}, tilt={Tilt}, steer={Steer}",
                    bikeData.Power, bikeData.SpeedMs, bikeData.CadenceRpm, bikeData.TiltAngleDegrees, bikeData.SteeringAngleDegrees);

            // Capabilities are added again on each sample that carries the value, before the value
            // is recorded.
            if (bikeData.Power != null)
            {
                CheckAndAddCapabilities(SydenorAttribute.Power, DeviceSourceType.CyclingPower, false);
                RecordValue(SydenorAttribute.Power, bikeData.Power.Value);
            }

            if (bikeData.SpeedMs != null)
            {
                CheckAndAddCapabilities(SydenorAttribute.Speed, DeviceSourceType.CyclingSpeedToPower, false);
                RecordValue(SydenorAttribute.Speed, bikeData.SpeedMs.Value);
            }

            if (bikeData.CadenceRpm != null)
            {
                CheckAndAddCapabilities(SydenorAttribute.Cadence, DeviceSourceType.CyclingCadence, false);
                RecordValue(SydenorAttribute.Cadence, bikeData.CadenceRpm.Value);
            }

            // The button event fires only while at least one side is non-zero, so a notification
            // with both sides at zero raises nothing.
            if (bikeData.LeftButtonStatus != 0 || bikeData.RightButtonStatus != 0)
            {
                var left = bikeData.LeftButtonStatus;
                var right = bikeData.RightButtonStatus;

                if (Debug)
                    Log.Debug("[NORRATOR] ButtonsChanged leftRaw={Left}, rightRaw={Right}", left, right);

                ButtonsChanged?.Invoke(new NorratorButtonsEventArgs(left, right));
            }

            if (bikeData.TiltAngleDegrees != null)
            {
                if (Debug)
                    Log.Debug("[NORRATOR] TiltChanged {Tilt}", bikeData.TiltAngleDegrees.Value);

                TiltChanged?.Invoke(bikeData.TiltAngleDegrees.Value);
            }

            if (bikeData.SteeringAngleDegrees != null)
            {
                if (Debug)
                    Log.Debug("[NORRATOR] SteeringChanged {Steer}", bikeData.SteeringAngleDegrees.Value);

                SteeringChanged?.Invoke(bikeData.SteeringAngleDegrees.Value);
            }

            if (bikeData.LeftBrakePercent != null || bikeData.RightBrakePercent != null)
            {
                // When only one brake value is present, the missing side is reported as 0.
                var left = (byte)(bikeData.LeftBrakePercent ?? 0);
                var right = (byte)(bikeData.RightBrakePercent ?? 0);

                if (Debug)
                    Log.Debug("[NORRATOR] BrakeChanged left={Left}, right={Right}", left, right);

                BrakeChanged?.Invoke(new NorratorBrakeEventArgs(left, right));
            }

            // Gear indices are used only when both are present. The raw event fires every time,
            // but the visual update publishes only on a change.
            if (bikeData.FrontCranksetGearIndex != null && bikeData.RearCranksetGearIndex != null)
            {
                var frontRaw = bikeData.FrontCranksetGearIndex.Value;
                var rearRaw = bikeData.RearCranksetGearIndex.Value;

                if (Debug)
                    Log.Debug("[NORRATOR] GearIndexChanged front={Front}, rear={Rear}", frontRaw, rearRaw);

                GearIndexChanged?.Invoke(frontRaw, rearRaw);
                UpdateGearIndicator(frontRaw, rearRaw);
            }
        }

        private void UpdateGearIndicator(int frontIndex, int rearIndex)
        {
            // Example: raw front 0 and rear 3 map to visual front 1 and rear 8 (1−0 and 11−3).
            var (front, rear) = NorratorUtils.MapRawIndicesToVisualGears(frontIndex, rearIndex);

            // Before any gear is stored, the new gear is compared with this default; if they are
            // equal, nothing is published and CurrentGear stays null.
            var oldGear = CurrentGear ?? VirtualGear.WithIndexes(1, 1, 0);
            // Note the argument order here: rear comes before front.
            var newGear = VirtualGear.WithIndexes(rear, front);

            if (!Equals(oldGear, newGear))
            {
                if (Debug)
                    Log.Debug("[NORRATOR] Gears updated: Raw={FrontIdx}/{RearIdx} -> Visual={F}/{R}", frontIndex, rearIndex, front, rear);

                CurrentGear = newGear;
                // The message is published on a background thread, so subscribers cannot assume
                // they run on the caller's thread.
                messenger?.PublishOnBackgroundThread(new NativeGearChangedMessage(newGear));
            }
        }

        protected override bool CheckState()
        {
            // The service is ready only when both subscriptions have succeeded and SyncRx was
            // found; control permission is not part of readiness.
            var result = asyncSubscribed && syncTxSubscribed && syncRxCharacteristic != null;

            if (Debug)
                Log.Debug("[NORRATOR] CheckState async={Async}, syncTx={SyncTx}, hasSyncRx={HasRx}, stateOk={Ok}",
                    asyncSubscribed, syncTxSubscribed, syncRxCharacteristic != null, result);

            return result;
        }
    }
}
