/*
 * Extends the cycling power service with a control point characteristic. It uses that
 * characteristic to send target power or simulation parameters. It remembers the values it
 * believes the trainer holds and skips writes that match them. A simulation command can take
 * several round trips: simulation settings first when nothing is known, then slope. Each control
 * point response updates the remembered state and resends the same command until nothing differs,
 * and then the command succeeds. Results can come through write callbacks or through control point
 * notifications. Erg and simulation state mostly clear each other.
 */
using System;
using System.Collections.Generic;
using PeldaRia.Logging;
using Sydenor.Backend.Device.Ble.CyclingPower;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Logging;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Device.Ble.Wahoo;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.Wahoo
{
    public class WahooService : CyclingPowerService
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Wahoo debug logging needs both the logger's debug level and the configuration switch to
        /// be on.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugBleWahoo;

        /// <summary>
        /// Set when the control point is found during discovery. Until then, power and simulation
        /// commands get no characteristic.
        /// </summary>
        private BleCharacteristicInfo? kickrCharacteristic = null;

        /// <summary>
        /// Set only after the control point subscription succeeds. CheckState needs it before the
        /// service can report ready.
        /// </summary>
        private bool subscribed = false;

        /// <summary>
        /// Last power believed to be on the trainer. Confirmations of simulation mode or grade
        /// reset it to null.
        /// </summary>
        private PowerParams? targetPowerOnDevice = null;
        /// <summary>
        /// Param1 is the slope and Param2 is the simulation settings. Either can be null while only
        /// one of them has been confirmed, and the whole pair is null after erg mode.
        /// </summary>
        private ComposedParams<SlopeParams, SimSettingParams>? simParamsOnDevice = null;


        internal WahooService(
            BleServiceInfo service,
            IDeviceEnvironment settings,
            IBleHwInterface hwInterface,
            ServiceStateChanged serviceStateChanged,
            ServiceCapabilitiesUpdated serviceCapabilitiesUpdated,
            FixType fixesToApply
        )
            : base(service, settings, hwInterface, serviceStateChanged, serviceCapabilitiesUpdated, fixesToApply)
        {
        }


        public override bool SendCommand(Command command)
        {
            // A null here means the service cannot take this command, so it is refused without
            // sending anything.
            var characteristic = CheckServiceCanSendCommand(command);

            if (characteristic == null)
            {
                return false;
            }

            switch (command.Type)
            {
                case CommandType.SetTargetPower:
                    // The int power from the command becomes a clamped PowerParams, which
                    // SendTargetPower then handles.
                    return ProcessBasicCommand<int, PowerParams>(command, characteristic,
                        power => new PowerParams(power), SendTargetPower);
                case CommandType.SetSimParameters:
                    // One SimModeParameters value produces both the slope and the settings. The
                    // settings also draw weight and rolling resistance from the device
                    // environment.
                    return ProcessBasicCommand(command, characteristic,
                        (SimModeParameters simParams) =>
                            new ComposedParams<SlopeParams, SimSettingParams>(new SlopeParams(simParams),
                                new SimSettingParams(simParams, settings)),
                        SendSimParams);
                default:
                    // Any other command type is handled by the cycling power service.
                    return base.SendCommand(command);
            }
        }


        protected override BleCharacteristicInfo? GetCharacteristicForCommandType(CommandType type)
        {
            switch (type)
            {
                case CommandType.SetTargetPower:
                case CommandType.SetSimParameters:
                    // Both command types write to the same control point characteristic.
                    return kickrCharacteristic;
            }

            return base.GetCharacteristicForCommandType(type);
        }


        protected override void CharacteristicsDiscovered(
            BleResponse<List<BleCharacteristicInfo>> response
        )
        {
            // The base call runs first so that the standard cycling power characteristics are
            // still handled.
            base.CharacteristicsDiscovered(response);

            response.Data.ForEach(characteristic =>
            {
                // Control point notifications go to ControlPointCharacteristicRead. The
                // subscription callback advertises the commands and marks the service subscribed.
                if (characteristic.MatchGuid(BleApi.Characteristics.WahooControlPoint))
                {
                    kickrCharacteristic = characteristic;

                    SubscribeCharacteristic(kickrCharacteristic,
                        ControlPointCharacteristicSubscribed,
                        ControlPointCharacteristicRead, true);
                }
            });

            // Without a control point the service cannot control resistance, so it is marked
            // Failed.
            if (kickrCharacteristic == null)
            {
                State = ServiceState.Failed;
            }
        }


        protected override bool CheckState()
        {
            return subscribed && base.CheckState();
        }


        private void ControlPointCharacteristicSubscribed(
            IBleHwInterface hwInterface,
            BleCharacteristicInfo characteristic,
            BleResponse response
        )
        {
            // Both command types are added at once as combined flags.
            AddSupportedCommand(CommandType.SetSimParameters | CommandType.SetTargetPower);

            subscribed = true;
            CheckAndSetState();
        }


        private bool SendTargetPower(
            Command command,
            BleCharacteristicInfo characteristic,
            PowerParams powerParams
        )
        {
            // A write happens only when NeedsSendResistance returns true. Otherwise the command
            // succeeds at once with the power already tracked, which may be null.
            if (this.NeedsSendResistance(targetPowerOnDevice, powerParams))
            {
                return WriteControlResistance(characteristic, WahooFactory.SetPowerPacket(powerParams),
                    CreateWriteErgModeCallback(command, powerParams));
            }

            this.RemoveAndInvokeCommandSuccess(command, characteristic, targetPowerOnDevice?.Power);

            return true;
        }


        private bool SendSimParams(
            Command command,
            BleCharacteristicInfo characteristic,
            ComposedParams<SlopeParams, SimSettingParams> simParams
        )
        {
            // Settings, slope, then settings again is the order in which differences are resolved,
            // one write per pass.
            var (slopeParams, simSettingsParams) = simParams;

            // With no simulation state known, the settings packet goes first even if the slope
            // differs. The slope is sent on a later pass once the response resends the command.
            if (simParamsOnDevice == null)
            {
                return WriteControlResistance(characteristic, WahooFactory.SetSimPacket(simSettingsParams),
                    CreateWriteSimModeCallback(command, simParams, false));
            }

            if (this.NeedsSendResistance(simParamsOnDevice?.Param1, slopeParams))
            {
                return WriteControlResistance(characteristic, WahooFactory.SetSlopePacket(slopeParams),
                    CreateWriteSimModeCallback(command, simParams, true));
            }

            if (this.NeedsSendResistance(simParamsOnDevice?.Param2, simSettingsParams))
            {
                return WriteControlResistance(characteristic, WahooFactory.SetSimPacket(simSettingsParams),
                    CreateWriteSimModeCallback(command, simParams, false));
            }

            // Reached only when neither part needs writing, so the command completes with the
            // tracked slope and Cw instead of the requested ones.
            this.RemoveAndInvokeCommandSuccess(command, characteristic,
                new SimModeParameters(simParamsOnDevice.Param1.Slope,
                    simParamsOnDevice.Param2.Cw));

            return true;
        }


        private void ControlPointCharacteristicRead(
            IBleHwInterface hwInterface, BleCharacteristicInfo characteristic,
            BleResponse<byte[]> response
        )
        {
            // The pending command is taken off before the response is checked, so failures are
            // also reported against it.
            var receivedCommand = GetAndRemoveCommand(characteristic);

            var result = CheckCharacteristicResponse(characteristic, response,
                (info, bleResponse) => new ControlPointValue(bleResponse.Data), out var cpValue);

            // On a failed check the remembered device state is left as it was.
            if (result != CommandResponseCode.Success)
            {
                BleService.InvokeError(receivedCommand, result);

                return;
            }

            // Every valid control point value is published, even if no command was pending.
            InvokeCharacteristicChanged(cpValue);

            if (receivedCommand?.Command is { } command)
            {
                switch (command.Type)
                {
                    // The when guards pair each command with its expected response opcode. A
                    // mismatch falls to the default case and is reported as an error.
                    case CommandType.SetTargetPower when cpValue.RequestCode == ControlPointOpCode.SetErgMode:
                        // The power echoed by the device is preferred. The sent parameters are the
                        // fallback, and if both are missing, the old value is kept.
                        if (cpValue.PowerParams != null)
                        {
                            targetPowerOnDevice = cpValue.PowerParams;
                        }
                        else
                        {
                            if (receivedCommand.Params is PowerParams p)
                            {
                                targetPowerOnDevice = p;
                            }
                            else
                            {
                                Log.Warn("[{Device}] Command returned with no value: {CommandType}",
                                    DeviceLogFormatter.ToLogObject(characteristic), command.Type);
                            }
                        }

                        // Erg mode drops simulation state, so the next simulation command begins
                        // again with the settings packet.
                        simParamsOnDevice = null;
                        command.InvokeAction(CommandResponseCode.Success, targetPowerOnDevice?.Power);
                        break;
                    // Only the settings part is taken from the sent command. The known slope,
                    // possibly null, is kept.
                    case CommandType.SetSimParameters when cpValue.RequestCode == ControlPointOpCode.SetSimMode:
                        if (receivedCommand.Params is ComposedParams<SlopeParams, SimSettingParams> simParams)
                        {
                            simParamsOnDevice = new ComposedParams<SlopeParams, SimSettingParams>(
                                simParamsOnDevice?.Param1, simParams.Param2);
                        }
                        else
                        {
                            Log.Warn("[{Device}] Command returned with no value: {CommandType}",
                                DeviceLogFormatter.ToLogObject(characteristic), command.Type);
                        }

                        // Simulation mode replaces erg, so the power target no longer applies.
                        targetPowerOnDevice = null;

                        if (Debug)
                        {
                            Log.Debug("[{Device}] Simulation params response: {Data}",
                                DeviceLogFormatter.ToLogObject(characteristic), cpValue.RawData.ToHexString());
                        }

                        // Resending runs SendSimParams against the updated state. For example,
                        // after settings are confirmed, the slope still differs, so the slope
                        // packet is written next.
                        SendCommand(command);
                        break;
                    // A grade response records the slope, preferring the value parsed from the
                    // device. The resend then either writes settings or completes the command.
                    case CommandType.SetSimParameters when cpValue.RequestCode == ControlPointOpCode.SetGrade:
                        if (cpValue.SlopeParams != null)
                        {
                            simParamsOnDevice = new ComposedParams<SlopeParams, SimSettingParams>(cpValue.SlopeParams,
                                simParamsOnDevice?.Param2);
                        }
                        else
                        {
                            if (receivedCommand.Params is ComposedParams<SlopeParams, SimSettingParams> p)
                            {
                                simParamsOnDevice =
                                    new ComposedParams<SlopeParams, SimSettingParams>(p.Param1,
                                        simParamsOnDevice?.Param2);
                            }
                            else
                            {
                                Log.Warn("[{Device}] Command returned with no value: {CommandType}",
                                    DeviceLogFormatter.ToLogObject(characteristic), command.Type);
                            }
                        }

                        targetPowerOnDevice = null;

                        SendCommand(command);
                        break;
                    // A pending command whose response opcode does not match its type ends in an
                    // error rather than hanging.
                    default:
                        Log.Warn(
                            "[{Device}] Unexpected command type: {CommandType} and request code: {RequestCode} [0x{RequestCodeHex:X}]",
                            DeviceLogFormatter.ToLogObject(characteristic), command.Type,
                            cpValue.RequestCode, cpValue.RequestCode);
                        BleService.InvokeError(receivedCommand, CommandResponseCode.UnexpectedResult);
                        break;
                }
            }
        }


        /// <summary>
        /// Returns a callback that runs after the write and records the part just written, either
        /// slope or settings, into the remembered state. It then completes the command with the
        /// resulting slope and Cw.
        /// </summary>
        private CharacteristicWroteCallback CreateWriteSimModeCallback(
            Command command, ComposedParams<SlopeParams, SimSettingParams> simParams, bool writeSlope
        )
        {
            var (slopeParams, simSettingsParams) = simParams;
            return (_, characteristic, _) =>
            {
                SimModeParameters commandParameters;

                if (writeSlope)
                {
                    simParamsOnDevice = new ComposedParams<SlopeParams, SimSettingParams>(slopeParams,
                        // We need to use the simParamsOnDevice.Param2 instead of simSettingsParams,
                        // because simSettingsParams.Cw is detected from the command.Parameters,
                        // and we could only change the slope in here
                        simParamsOnDevice!.Param2);

                    commandParameters =
                        new SimModeParameters(slopeParams.Slope, simParamsOnDevice!.Param2.Cw);
                }
                else
                {
                    simParamsOnDevice = new ComposedParams<SlopeParams, SimSettingParams>(
                        simParamsOnDevice?.Param1,
                        simSettingsParams);

                    // With no slope known yet, the reported slope defaults to 0.
                    commandParameters =
                        new SimModeParameters(simParamsOnDevice?.Param1?.Slope ?? 0, simSettingsParams.Cw);
                }

                this.RemoveAndInvokeCommandSuccess(command, characteristic, commandParameters);
            };
        }


        private CharacteristicWroteCallback CreateWriteErgModeCallback(Command command, PowerParams powerParam)
        {
            // After a power write, the trainer is treated as being in erg mode with this power,
            // and simulation state is cleared.
            return (_, characteristic, _) =>
            {
                targetPowerOnDevice = powerParam;
                simParamsOnDevice = null;

                this.RemoveAndInvokeCommandSuccess(command, characteristic, powerParam.Power);
            };
        }
    }
}
