/*
 * Drives a CycleOps trainer over one vendor control point characteristic. Two calibration queries
 * are answered locally, while power, slope, gear and roll-down calibration commands become writes
 * on that characteristic, and each reply is matched to the pending command in
 * CycleOpsControlPointCharacteristicRead. The characteristic is found in CharacteristicsDiscovered
 * and subscribed, and only when the subscription callback runs are power and sim commands added
 * and the service reported ready through CheckState. The last power or slope target the device
 * confirmed is cached so a repeated identical target can complete without a write. Write callbacks
 * keep a cached calibration status that status queries return.
 */
using System;
using System.Collections.Generic;
using NLog;
using Sydenor.Backend.Device.Ble.Ftms;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Calibration;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using Sydenor.Backend.Utils.IO;
using PeldaRia.Utils.Units;

namespace Sydenor.Backend.Device.Ble.CycleOps
{
    public class CycleOpsService : BleService
    {
        /// <summary>
        /// Kilograms subtracted from the total weight before it is sent as user weight in sim mode;
        /// also the size of the buffers the packet builders below write into.
        /// </summary>
        private const int DefaultDeviceBikeWeight = 10;

        // ReSharper disable once InconsistentNaming
        private BleCharacteristicInfo cycleOpsControlPointCharacteristic;
        private bool cycleOpsControlPointCharacteristicSubscribed;
        /// <summary>
        /// Last power target the device confirmed. After a control-and-target reply at most one of
        /// this and targetSlopeOnDevice is set, and both are cleared when the reply matches neither
        /// command.
        /// </summary>
        private PowerParams targetPowerOnDevice;
        private SlopeParams targetSlopeOnDevice;
        public ProductType ProductType { get; }

        /// <summary>
        /// Starts NotCalibrated, is changed only by the write callbacks of the calibration
        /// commands, and is returned as-is for GetRollDownCalibrationStatus.
        /// </summary>
        private KeepSpeedCalibrationStatus calibrationStatus = new(RollDownCalibrationStatus.NotCalibrated);

        public CycleOpsService(BleServiceInfo serviceInfo, IDeviceEnvironment settings, IBleHwInterface hwInterface, ServiceStateChanged serviceStateChanged,
            ServiceCapabilitiesUpdated serviceCapabilitiesUpdated, ProductType productType = ProductType.Unknown) :
            base(serviceInfo, settings, hwInterface, serviceStateChanged, serviceCapabilitiesUpdated)
        {
            ProductType = productType;
            // Gear commands are added only for Phantom, and calibration commands only for
            // DirectDriveTrainer and PowerBeam; Unknown gets neither. Power and sim commands are
            // added later, on subscription.
            switch (productType)
            {
                case ProductType.Phantom:
                    AddSupportedCommand(CommandType.SetTargetGear | CommandType.GetCurrentGear);
                    break;
                case ProductType.DirectDriveTrainer:
                case ProductType.PowerBeam:
                    AddSupportedCommand(CommandType.WarmupRollDownCalibration | CommandType.StartRollDownCalibration
                                                                              | CommandType.StopRollDownCalibration | CommandType.GetRollDownCalibrationStatus
                                                                              | CommandType.GetRollDownCalibrationParameters | CommandType.GetRollDownCalibrationType);
                    break;
            }
        }

        protected override TimeSpan PreventIdleTimeSpan => TimeSpan.FromSeconds(30);
        public bool SupportsGearing => SupportsCommands(CommandType.SetTargetGear);

        public double? CurrentGear { get; private set; }

        public override bool SendCommand(Command command)
        {
            // These two are answered from constants before the characteristic is checked, so they
            // succeed even before discovery.
            switch (command.Type)
            {
                case CommandType.GetRollDownCalibrationParameters:
                    // Keep-speed window of 18 to 21 km/h (about 5.0 to 5.83 m/s), held for 120 s.
                    command.InvokeAction(CommandResponseCode.Success,
                                         new KeepSpeedCalibrationParameters(UnitConverter.ConvertSpeed(18, Unit.KilometersPerHour, Unit.MetersPerSecond),
                                                                            UnitConverter.ConvertSpeed(21, Unit.KilometersPerHour, Unit.MetersPerSecond),
                                                                            TimeSpan.FromSeconds(120)));
                    return true;
                case CommandType.GetRollDownCalibrationType:
                    command.InvokeAction(CommandResponseCode.Success, RollDownCalibrationType.KeepSpeed);
                    return true;
            }

            // From here on every command needs the control point characteristic; a null result
            // means it cannot be sent, and false is returned.
            var characteristic = CheckServiceCanSendCommand(command);
            if (characteristic is null)
            {
                return false;
            }

            switch (command.Type)
            {
                case CommandType.SetTargetPower:
                    return ProcessBasicCommand<int, PowerParams>(command, characteristic, power => new PowerParams(power), SendTargetPower);
                case CommandType.SetSimParameters:
                {
                    // PowerBeam gets negative slopes as 0. The weight field carries the total
                    // weight minus 10 kg, so a total of 85 kg is sent as 75.
                    return ProcessBasicCommand<SimModeParameters, SlopeParams>(command, characteristic, param =>
                    {
                        var slope = param.Slope;
                        if (param.Slope < 0 && ProductType == ProductType.PowerBeam)
                        {
                            slope = 0;
                        }

                        return new SlopeParams(slope, settings.TotalWeight - DefaultDeviceBikeWeight);
                    }, SendTargetSlope);
                }
                case CommandType.WarmupRollDownCalibration:
                    return ProcessBasicCommand(command, characteristic, CalibrationWarmup);
                case CommandType.StartRollDownCalibration:
                    return ProcessBasicCommand(command, characteristic, StartCalibration);
                case CommandType.StopRollDownCalibration:
                    return ProcessBasicCommand(command, characteristic, StopCalibration);
                case CommandType.GetRollDownCalibrationStatus:
                    // The caller gets the cached status at once. The GetCalibrationValue write
                    // queued after it has its reply handled only as a characteristic change.
                    command.Action?.Invoke(new CommandResponseStatus(CommandType.GetRollDownCalibrationStatus, CommandResponseCode.Success), calibrationStatus);
                    return ProcessBasicCommand(command, characteristic, GetCalibrationValue);
                case CommandType.SetTargetGear:
                    // A ratio outside what SetTargetGear can send is refused before the command is
                    // queued, so it does not hold the shared control point.
                    return command.GetTypedParam(out TargetGearParameter gear) && gear.GearRatio is >= 0.01 and <= 4.83
                           && ProcessBasicCommand(command, characteristic, c => SetTargetGear(c, VirtualGear.WithRatio(gear.GearRatio)));
                case CommandType.GetCurrentGear:
                    return ProcessBasicCommand(command, characteristic, GetCurrentGear);
                default:
                    return base.SendCommand(command);
            }
        }

        /// <summary>
        /// Every command this service sends shares the one control point characteristic, which
        /// stays null until discovery finds it.
        /// </summary>
        protected override BleCharacteristicInfo GetCharacteristicForCommandType(CommandType type)
        {
            switch (type)
            {
                case CommandType.SetTargetPower:
                case CommandType.SetSimParameters:
                case CommandType.WarmupRollDownCalibration:
                case CommandType.StartRollDownCalibration:
                case CommandType.StopRollDownCalibration:
                case CommandType.GetRollDownCalibrationStatus:
                case CommandType.SetTargetGear:
                case CommandType.GetCurrentGear:
                    return cycleOpsControlPointCharacteristic;
            }

            return null;
        }

        protected override void CharacteristicsDiscovered(BleResponse<List<BleCharacteristicInfo>> response)
        {
            // Only the CycleOps control point is kept and subscribed; other characteristics of the
            // service are ignored.
            response.Data.ForEach(characteristic =>
            {
                if (characteristic.MatchGuid(BleApi.Characteristics.CycleOpsControlPoint))
                {
                    cycleOpsControlPointCharacteristic = characteristic;
                    SubscribeCharacteristic(cycleOpsControlPointCharacteristic,
                                            CycleOpsControlPointCharacteristicSubscribed, CycleOpsControlPointCharacteristicRead);
                }
            });
        }

        /// <summary>
        /// The service counts as ready only after the control point subscription callback has run.
        /// </summary>
        protected override bool CheckState()
        {
            return cycleOpsControlPointCharacteristicSubscribed;
        }

        private bool SendTargetPower(Command command, BleCharacteristicInfo characteristic, PowerParams powerParams)
        {
            // If the cached device target already matches, nothing is written and the command
            // completes at once with the stored power. Otherwise the device reply completes it
            // later in CycleOpsControlPointCharacteristicRead.
            if (NeedsSendResistance(targetPowerOnDevice, powerParams))
            {
                return WriteControlResistance(characteristic, CycleOpsFactory.SetPowerPacket(powerParams));
            }

            RemoveAndInvokeCommandSuccess(command, characteristic, targetPowerOnDevice?.Power);
            return true;
        }

        private bool SendTargetSlope(Command command, BleCharacteristicInfo characteristic, SlopeParams slopeParams)
        {
            // Same pattern as SendTargetPower, applied to slope. The immediate answer rebuilds
            // SimModeParameters from the cached slope and the command's wind coefficient.
            if (NeedsSendResistance(targetSlopeOnDevice, slopeParams))
            {
                return WriteControlResistance(characteristic, CycleOpsFactory.SetSlopePacket(slopeParams));
            }

            RemoveAndInvokeCommandSuccess(command, characteristic, SimModeParamsOnDevice(command));
            return true;
        }

        private bool SetTargetGear(BleCharacteristicInfo characteristic, VirtualGear gear)
        {
            var gearRatio = gear.GearRatio;
            // Repeats the range check made in SendCommand, so a direct caller cannot encode a
            // ratio outside 0.01 to 4.83.
            if (gearRatio < 0.01 || gearRatio > 4.83)
            {
                throw new ArgumentOutOfRangeException($"Unable to send such a gear: {gear}, gear ratio limits are <0.01;4.83>");
            }

            // The ratio is sent in hundredths and truncated, so 2.5 becomes 250; the largest
            // allowed ratio gives 483, well within a ushort.
            var gearValue = (ushort)(gearRatio * 100);

            var stream = new MemoryStreamWriter(new byte[DefaultDeviceBikeWeight]);
            // Packet layout: a two-byte command code followed by the two-byte gear value.
            stream.Write((short)CycleOpsParameters.CommunicationControlPointCommands.SetTargetGear);
            stream.Write(gearValue);
            return WriteCharacteristic(characteristic, stream.GetBytes(), BleCharacteristicWriteType.WriteWithResponse);
        }

        private bool GetCurrentGear(BleCharacteristicInfo characteristic)
        {
            var stream = new MemoryStreamWriter(new byte[DefaultDeviceBikeWeight]);
            stream.Write((short)CycleOpsParameters.CommunicationControlPointCommands.GetCurrentGear);
            return WriteCharacteristic(characteristic, stream.GetBytes(), BleCharacteristicWriteType.WriteWithResponse);
        }

        private bool CalibrationWarmup(BleCharacteristicInfo characteristic)
        {
            var stream = new MemoryStreamWriter(new byte[DefaultDeviceBikeWeight]);
            // All three calibration commands share one command code, and the trailing byte picks
            // warm-up, start or abort. calibrationStatus changes only when the write's response
            // callback runs.
            stream.Write((short)CycleOpsParameters.CommunicationControlPointCommands.SetRollDownManualCalibration);
            stream.Write((byte)CycleOpsParameters.ManualRollDownCalibration.WarmUp);
            return WriteCharacteristic(characteristic, stream.GetBytes(), BleCharacteristicWriteType.WriteWithResponse,
                                       (hw, charInfo, response) =>
                                           calibrationStatus = new KeepSpeedCalibrationStatus(RollDownCalibrationStatus.WarmUp));
        }

        private bool StartCalibration(BleCharacteristicInfo characteristic)
        {
            var stream = new MemoryStreamWriter(new byte[DefaultDeviceBikeWeight]);
            stream.Write((short)CycleOpsParameters.CommunicationControlPointCommands.SetRollDownManualCalibration);
            stream.Write((byte)CycleOpsParameters.ManualRollDownCalibration.Start);
            return WriteCharacteristic(characteristic, stream.GetBytes(), BleCharacteristicWriteType.WriteWithResponse,
                                                                   (hw, charInfo, response) => calibrationStatus = new KeepSpeedCalibrationStatus(RollDownCalibrationStatus.Initializing));
        }

        private bool StopCalibration(BleCharacteristicInfo characteristic)
        {
            var stream = new MemoryStreamWriter(new byte[DefaultDeviceBikeWeight]);
            stream.Write((short)CycleOpsParameters.CommunicationControlPointCommands.SetRollDownManualCalibration);
            stream.Write((byte)CycleOpsParameters.ManualRollDownCalibration.Abort);
            return WriteCharacteristic(characteristic, stream.GetBytes(), BleCharacteristicWriteType.WriteWithResponse,
                                       (hw, charInfo, response) =>
                                       {
                                           // An abort after a finished calibration keeps the
                                           // Success or Failed result; any state still in progress
                                           // goes back to NotCalibrated.
                                           if (calibrationStatus.Status != RollDownCalibrationStatus.Success
                                               && calibrationStatus.Status != RollDownCalibrationStatus.Failed)
                                           {
                                               calibrationStatus = new KeepSpeedCalibrationStatus(RollDownCalibrationStatus.NotCalibrated);
                                           }
                                       });
        }

        private bool GetCalibrationValue(BleCharacteristicInfo characteristic)
        {
            var stream = new MemoryStreamWriter(new byte[DefaultDeviceBikeWeight]);
            stream.Write((short)CycleOpsParameters.CommunicationControlPointCommands.GetCalibrationValue);
            return WriteCharacteristic(characteristic, stream.GetBytes(), BleCharacteristicWriteType.WriteWithResponse);
        }

        private void CycleOpsControlPointCharacteristicSubscribed(IBleHwInterface hwInterface,
                                                                  BleCharacteristicInfo characteristic, BleResponse response)
        {
            // The commands are added before the flag is set and before CheckAndSetState runs.
            SetSupportedCommandsByProductType();

            cycleOpsControlPointCharacteristicSubscribed = true;

            CheckAndSetState();
        }

        private void SetSupportedCommandsByProductType()
        {
            if (ProductType == ProductType.DirectDriveTrainer
                || ProductType == ProductType.PowerBeam
                || ProductType == ProductType.Phantom)
            {
                AddSupportedCommand(CommandType.SetTargetPower | CommandType.SetSimParameters);
            }
        }

        private void CycleOpsControlPointCharacteristicRead(IBleHwInterface hwInterface,
                                                            BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            // The reply is parsed first, and then the pending command for this characteristic is
            // taken off whatever the outcome. A reply with no pending command is dropped.
            CommandResponseCode responseCode = CheckCharacteristicResponse(characteristic, response,
                                                                           (info, bleResponse) => new ControlPointValue(bleResponse.Data),
                                                                           out var controlPointValue);

            var commandWrapper = GetAndRemoveCommand(characteristic);
            var command = commandWrapper?.Command;
            if (command is null)
            {
                return;
            }

            switch (responseCode)
            {
                // An UnexpectedResult removes the command without invoking its action.
                case CommandResponseCode.UnexpectedResult:
                    break;
                case CommandResponseCode.Success:
                    InvokeCharacteristicChanged(controlPointValue);

                    // Gear replies complete only gear commands; the ratio the device reports
                    // becomes CurrentGear and is returned to the caller.
                    if (controlPointValue.RequestCommand is ControlPointOpCode.SetGearRatio or ControlPointOpCode.GetGearRatio
                        && command.Type is CommandType.SetTargetGear or CommandType.GetCurrentGear)
                    {
                        CurrentGear = controlPointValue.GearRatio;
                        command.InvokeSuccessAction(CurrentGear);
                        return;
                    }

                    if (controlPointValue.RequestCommand is ControlPointOpCode.SetControlAndTarget or ControlPointOpCode.GetControlAndTarget)
                    {
                        // The control type the device confirms must match the command that was
                        // sent. A power reply caches the power and clears the slope, and a slope
                        // reply does the reverse. Any mismatch clears both caches and leaves the
                        // command without a success call.
                        switch (controlPointValue.RequestControlType)
                        {
                            case ControlType.ManualPower
                                when command.Type == CommandType.SetTargetPower:
                                targetPowerOnDevice = controlPointValue.PowerParams;
                                targetSlopeOnDevice = null;
                                command.InvokeSuccessAction(controlPointValue.TargetPower);
                                return;
                            case ControlType.ManualSlope
                                when command.Type == CommandType.SetSimParameters:
                                targetPowerOnDevice = null;
                                targetSlopeOnDevice = controlPointValue.SlopeParams;
                                command.InvokeSuccessAction(SimModeParamsOnDevice(command));
                                return;
                            default:
                                targetSlopeOnDevice = null;
                                targetPowerOnDevice = null;
                                break;
                        }
                    }

                    break;
                default:
                {
                    // handle change control in SetSimParameters or SetTargetPower only for controlPoint
                    if (controlPointValue.RequestCommand == ControlPointOpCode.SetControlAndTarget
                        && command.Type == CommandType.SetTargetPower
                        || command.Type == CommandType.SetSimParameters)
                    {
                        InvokeError(commandWrapper, responseCode);
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// The wind coefficient comes from the command and the slope from the cache, so
        /// targetSlopeOnDevice must be set whenever this is called.
        /// </summary>
        private SimModeParameters SimModeParamsOnDevice(Command command)
        {
            command.GetTypedParam<SimModeParameters>(out var param);
            return new SimModeParameters(targetSlopeOnDevice.Slope, param.WindResistanceCoefficient);
        }
    }
}
