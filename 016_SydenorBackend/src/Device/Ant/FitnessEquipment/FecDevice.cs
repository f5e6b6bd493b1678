/*
 * Drives an ANT fitness-equipment trainer: incoming pages become speed, cadence, heart-rate and
 * power readings, and target-power and simulation commands become control packets. Speed and power
 * from the wheel-torque computation take precedence over the same values from the general,
 * legacy-bike and trainer pages. The device counts as connected only after a capabilities page
 * arrives, or after the capabilities request gives up and assumes a fallback. Simulation commands
 * go out in steps: user configuration first when it differs from what the trainer last accepted,
 * then slope, then wind. Each write's callback continues the chain, and the last confirmed values
 * are kept so that unchanged settings are skipped.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using NLog;
using PeldaRia.Logging;
using PeldaRia.Utils.Clocks;
using Sydenor.Backend.Device.Ant.Common;
using Sydenor.Backend.Device.Ant.HwInterface;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Messages;
using PeldaRia.Utils;
using Caliburn.Micro;
using Sydenor.Backend.Settings;
using ILogger = NLog.ILogger;

namespace Sydenor.Backend.Device.Ant.FitnessEquipment
{
    public class FecDevice : AntDevice
    {
        /// <summary>
        /// True only when NLog debug logging is on and either the device-adapter or the ANT-adapter
        /// debug switch is set in the app config; it guards every debug log and hex dump below.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && (AppConfig.Devices.DebugDeviceAdapter || AppConfig.Devices.DebugAntAdapter);

        /// <summary>
        /// Minimum time between user configuration writes. Within it
        /// NeedSendUserConfigurationParams reports false, so resubmitting the same command does not
        /// immediately write the configuration again.
        /// </summary>
        private readonly TimeSpan commandResendMinGap = TimeSpan.FromSeconds(2);

        /// <summary>
        /// Fed the accumulated power of every trainer page, whether or not its result ends up
        /// recorded.
        /// </summary>
        private readonly AccumulatedPowerComputation accPower = new AccumulatedPowerComputation();

        /// <summary>
        /// Built from the device settings; once it yields speed or power, those values replace the
        /// ones taken from the other pages.
        /// </summary>
        private readonly WheelTorqueComputation wheelTorque;

        /// <summary>
        /// Set by a capabilities page or by the page request's failure fallback;
        /// CheckConnectedState stays false until then.
        /// </summary>
        private bool capabilitiesRead;

        /// <summary>
        /// Last user configuration the trainer accepted; it is updated only on a successful write
        /// and compared against a configuration freshly built from settings.
        /// </summary>
        private UserConfigurationParams userConfigurationOnDevice;

        /// <summary>
        /// Last power target the trainer accepted; it is cleared whenever a slope or wind write
        /// succeeds, since the trainer then holds a simulation target instead.
        /// </summary>
        private PowerParams targetPowerOnDevice;

        /// <summary>
        /// Last slope (Param1) and wind (Param2) the trainer accepted; each half is updated
        /// separately as its write succeeds, and the whole is cleared when a power target succeeds.
        /// </summary>
        private ComposedParams<TrackParams, WindParams> targetSimParamsOnDevice;

        /// <summary>
        /// Clock time of the last user configuration write attempt, set before the write so that a
        /// failed attempt also starts the resend gap; null until the first attempt.
        /// </summary>
        private TimeSpan ? lastUserConfigurationParamsSend;
        
        /// <summary>
        /// Registers one page request for the capabilities page, which counts as done once
        /// capabilitiesRead is true; if the request gives up, the fallback callback supplies
        /// capabilities so the device can still connect.
        /// </summary>
        public FecDevice(DeviceInfo info, IDeviceEnvironment settings, IAntHwInterface hwInterface, ICommandTransformer commandTransformer, IEventAggregator messenger = null)
            : base(info, settings, hwInterface, commandTransformer, messenger)
        {
            wheelTorque = new WheelTorqueComputation(settings);

            AddPageRequestCommand(
                new RequestPageCommandWrapper(
                    this,
                    CommandFactory.RequestAntPage(RequestPageDataFactory.RequestPage(FePage.CapabilitiesData0X36), null),
                    () => capabilitiesRead,
                    () =>
                    {
                        Log.Warn("Unable to request page {Page} on {ChannelId},", FePage.CapabilitiesData0X36, ChannelId);

                        Publish(new DeviceInWrongStateMessage(DeviceInfo, WrongStateType.UnableToGetCapabilitiesCorrect));

                        // The fallback assumes both target power and simulation are available, on
                        // top of whatever commands the device info already lists.
                        var supportedCommands = DeviceInfo.SupportedCommands | CommandType.SetTargetPower | CommandType.SetSimParameters;

                        // when the device doesn't send capabilities, we have to explicitly define it's capabilities to let the app know what it offers
                        DeviceInfo = DeviceInfoBuilder.WithSupportedCommand(supportedCommands).Build();

                        // Without this the device would never pass CheckConnectedState.
                        capabilitiesRead = true;
                    }, 6, false));
        }

        /// <summary>
        /// Routes the two trainer control commands through ProcessBasicCommand, with a factory for
        /// their parameters and the send method to use; every other type goes to the base class.
        /// Returns false without sending when CheckDeviceCanSendCommand rejects the command.
        /// </summary>
        [SuppressMessage("ReSharper", "AssignNullToNotNullAttribute")]
        protected override bool SendCommandCore(Command command)
        {
            if (!CheckDeviceCanSendCommand(command))
            {
                return false;
            }

            switch (command.Type)
            {
                case CommandType.SetTargetPower:
                    // PowerParams clamps the requested watts to 0..4000 before SendTargetPower
                    // compares them with the trainer's current target.
                    return ProcessBasicCommand(command,
                        (int power) => new PowerParams(power),
                        SendTargetPower);

                case CommandType.SetSimParameters:
                    // User configuration goes first. SendUserConfigurationParams resubmits this
                    // same command after its write. On that pass this check is false if fewer than
                    // 2 s have passed since the attempt or the settings now match, so the command
                    // falls through to the slope and wind writes.
                    if (NeedSendUserConfigurationParams())
                    {
                        return ProcessBasicCommand(command, CreateUserConfigurationParams, SendUserConfigurationParams);
                    }

                    return ProcessBasicCommand(command,
                        (SimModeParameters simParams) => new ComposedParams<TrackParams, WindParams>(new TrackParams(simParams, Settings), new WindParams(simParams, Settings)),
                        SendSimParams);
            }

            return base.SendCommandCore(command);
        }

        /// <summary>
        /// Dispatches each decoded page to its handler by runtime type; general settings and
        /// command status pages are dropped here, and unknown pages go to the base class.
        /// </summary>
        protected override void ProcessPageValue(BasePageValue pageValue)
        {
            switch (pageValue)
            {
                case GeneralFeDataPageValue genFe:
                    ProcessGeneralFeDataPage(genFe);
                    break;

                case GeneralSettingsFePageValue _:
                case CommandStatusFePageValue _:
                    return;

                case LegacyStationaryBikeFePageValue legacyBike:
                    ProcessLegacyStationaryBikeDataPage(legacyBike);
                    break;

                case BikeTrainerFePageValue trainer:
                    ProcessBikeTrainerDataPage(trainer);
                    break;

                case TrainerTorqueFePageValue torque:
                    ProcessTrainerTorquePage(torque);
                    break;

                case FeCapabilitiesPageValue capabilities:
                    ProcessFeCapabilitiesDataPage(capabilities);
                    break;

                default:
                    base.ProcessPageValue(pageValue);
                    break;
            }
        }

        /// <summary>
        /// Speed from this page is used only until the wheel-torque computation has a speed of its
        /// own; heart rate is recorded whenever present.
        /// </summary>
        private void ProcessGeneralFeDataPage(GeneralFeDataPageValue generalFePageValue)
        {
            if (!wheelTorque.Speed.HasValue)
            {
                if (generalFePageValue.Speed.HasValue)
                {
                    RecordValue(SydenorAttribute.Speed, generalFePageValue.Speed.Value);
                }
            }

            if (generalFePageValue.HeartRate.HasValue)
            {
                RecordValue(SydenorAttribute.HeartRate, generalFePageValue.HeartRate.Value);
            }
        }

        /// <summary>
        /// Cadence is recorded whenever valid; instant power only while wheel-torque power is
        /// unavailable.
        /// </summary>
        private void ProcessLegacyStationaryBikeDataPage(
            LegacyStationaryBikeFePageValue legacyStationaryBikeFePageValue)
        {
            if (legacyStationaryBikeFePageValue.Cadence.HasValue)
            {
                RecordValue(SydenorAttribute.Cadence, legacyStationaryBikeFePageValue.Cadence.Value);
            }

            if (!wheelTorque.Power.HasValue)
            {
                if (legacyStationaryBikeFePageValue.InstantPower.HasValue)
                {
                    RecordValue(SydenorAttribute.Power, legacyStationaryBikeFePageValue.InstantPower.Value);
                }
            }
        }

        private void ProcessBikeTrainerDataPage(BikeTrainerFePageValue bikeTrainerFePageValue)
        {
            if (bikeTrainerFePageValue.Cadence.HasValue)
            {
                RecordValue(SydenorAttribute.Cadence, bikeTrainerFePageValue.Cadence.Value);
            }

            // Process runs for every page, ahead of the wheel-torque check, so the accumulator
            // keeps up with each update even while its power is not recorded. Power is recorded
            // only when Process returned true, wheel-torque power is absent and the accumulator
            // holds a value.
            var accumulatedPowerProcessed = accPower.Process(bikeTrainerFePageValue.AccumulatedPower);
            if (!wheelTorque.Power.HasValue && accumulatedPowerProcessed)
            {
                if (accPower.Power.HasValue)
                {
                    RecordValue(SydenorAttribute.Power, accPower.Power.Value);
                }
            }
        }

        /// <summary>
        /// Speed and power are recorded only when the wheel-torque computation accepts the page;
        /// once they have values, the HasValue checks in the other handlers stop those pages from
        /// recording speed and power.
        /// </summary>
        private void ProcessTrainerTorquePage(TrainerTorqueFePageValue trainerTorqueFePageValue)
        {
            var torqueProcessed = wheelTorque.Process(trainerTorqueFePageValue.WheelTorque);
            if (!torqueProcessed)
            {
                return;
            }

            if (wheelTorque.Speed.HasValue)
            {
                RecordValue(SydenorAttribute.Speed, wheelTorque.Speed.Value);
            }

            if (wheelTorque.Power.HasValue)
            {
                RecordValue(SydenorAttribute.Power, wheelTorque.Power.Value);
            }
        }

        /// <summary>
        /// Sets capabilitiesRead, then mirrors the page's flags onto the supported commands: target
        /// power and simulation are each added when their flag is set and removed otherwise, so a
        /// real page overrides the fallback assumptions. The CyclingControllable source type
        /// follows simulation support, and DeviceInfo is rebuilt once with both.
        /// </summary>
        private void ProcessFeCapabilitiesDataPage(FeCapabilitiesPageValue feCapabilitiesPageValue)
        {
            capabilitiesRead = true;

            var supportedCommands = DeviceInfo.SupportedCommands;

            if (feCapabilitiesPageValue.Capabilities.HasFlag(FeCapabilitiesFlags.TargetPowerSupport))
            {
                supportedCommands |= CommandType.SetTargetPower;
            }
            else
            {
                supportedCommands &= ~CommandType.SetTargetPower;
            }

            if (feCapabilitiesPageValue.Capabilities.HasFlag(FeCapabilitiesFlags.SimulationModeSupport))
            {
                supportedCommands |= CommandType.SetSimParameters;
            }
            else
            {
                supportedCommands &= ~CommandType.SetSimParameters;
            }

            if (Debug)
            {
                Log.Debug("Capabilities: {Capabilities}, 0x{RawData}, supported commands: {SupportedCommands}", feCapabilitiesPageValue.Capabilities, feCapabilitiesPageValue.RawData.ToHexString(), supportedCommands);
            }

            var supportedSourceTypes = DeviceInfo.SupportedSourceTypes;

            if (supportedCommands.HasFlag(CommandType.SetSimParameters))
            {
                supportedSourceTypes |= DeviceSourceType.CyclingControllable;
            }
            else
            {
                supportedSourceTypes &= ~DeviceSourceType.CyclingControllable;
            }

            DeviceInfo = DeviceInfoBuilder.WithSupportedCommand(supportedCommands).WithSourceTypes(supportedSourceTypes)
                                          .Build();
        }

        /// <summary>
        /// Adds the capabilities requirement on top of the base connection check.
        /// </summary>
        protected override bool CheckConnectedState()
        {
            return base.CheckConnectedState() && capabilitiesRead;
        }

        /// <summary>
        /// Returns false for 2 s after the last attempt, whatever its outcome. After that it
        /// returns true only when a configuration built from current settings differs from the last
        /// one the trainer accepted. For example, with an attempt at 10.0 s, a check at 11.5 s
        /// returns false and a check at 12.5 s compares.
        /// </summary>
        private bool NeedSendUserConfigurationParams()
        {
            if (lastUserConfigurationParamsSend.HasValue)
            {
                var now = Clock.Now;

                if (now - lastUserConfigurationParamsSend.Value < commandResendMinGap)
                {
                    return false;
                }
            }

            return !CreateUserConfigurationParams().Equals(userConfigurationOnDevice);
        }

        private UserConfigurationParams CreateUserConfigurationParams()
        {
            return new UserConfigurationParams(Settings);
        }

        /// <summary>
        /// In the write callback the configuration is recorded as on-device only on success. The
        /// original command is then resubmitted whatever the outcome, so it moves on to the
        /// simulation parameters.
        /// </summary>
        private bool SendUserConfigurationParams(Command command, UserConfigurationParams userConfigurationParams)
        {
            var data = FeFactory.SetUserConfigurationPacket(userConfigurationParams);

            if (Debug)
            {
                Log.Debug("Sending user configuration: {UserConfiguration} [{Packet}]", userConfigurationParams.ToLogString(), data.ToHexString());
            }

            lastUserConfigurationParamsSend = Clock.Now;

            return WriteData(data, (source, config, success) =>
            {
                if (success)
                {
                    userConfigurationOnDevice = userConfigurationParams;
                }

                SendCommand(command);
            });
        }

        /// <summary>
        /// Writes a power packet only when NeedsSendResistance says the new target differs from the
        /// one on the trainer. A failed write completes the command with OperationFailed; a
        /// successful one records the target and reports its watts. When nothing needs sending, the
        /// command completes at once with the power already on the trainer.
        /// </summary>
        private bool SendTargetPower(Command command, PowerParams powerParams)
        {
            if (NeedsSendResistance(targetPowerOnDevice, powerParams))
            {
                if (Debug)
                {
                    Log.Debug("Power write: {Power}, 0x{PowerData}", powerParams.Power, powerParams.ByteData.ToHexString());
                }

                return WriteControlResistance(FeFactory.SetPowerPacket(powerParams), (source, config, success) =>
                {
                    if (!success)
                    {
                        command.InvokeAction(CommandResponseCode.OperationFailed);
                        return;
                    }

                    // The trainer now holds a power target, so the recorded slope and wind no
                    // longer describe it.
                    targetPowerOnDevice = powerParams;
                    targetSimParamsOnDevice = null;

                    command.InvokeSuccessAction(targetPowerOnDevice?.Power);
                });
            }

            RemoveAndInvokeCommandSuccess(command, targetPowerOnDevice?.Power);
            return true;
        }

        /// <summary>
        /// Sends at most one packet per call: the slope if it differs from the recorded slope,
        /// otherwise the wind if it differs. Each write callback calls this method again with the
        /// same parameters. The pass on which neither differs completes the command with the
        /// recorded slope and Cw. A failed write ends the chain with OperationFailed and leaves the
        /// record unchanged, so the next command retries from that step.
        /// </summary>
        private bool SendSimParams(Command command, ComposedParams<TrackParams, WindParams> simModeParams)
        {
            var slopeParams = simModeParams.Param1;
            var windParams = simModeParams.Param2;

            if (NeedsSendResistance(targetSimParamsOnDevice?.Param1, slopeParams))
            {
                var data = FeFactory.SetSlopePacket(slopeParams);

                if (Debug)
                {
                    Log.Debug("Sending slope params: {PacketData}", data.ToHexString());
                }

                return WriteControlResistance(data, (hw, info, success) =>
                {
                    if (!success)
                    {
                        command.InvokeAction(CommandResponseCode.OperationFailed);
                        return;
                    }

                    targetPowerOnDevice = null;
                    // Keeps any recorded wind half so the following pass can still skip an
                    // unchanged wind write.
                    targetSimParamsOnDevice = new ComposedParams<TrackParams, WindParams>(slopeParams, targetSimParamsOnDevice?.Param2);

                    SendSimParams(command, simModeParams);
                });
            }

            // Wind is checked only once the slope needs no write.
            if (NeedsSendResistance(targetSimParamsOnDevice.Param2, windParams))
            {
                var data = FeFactory.SetWindPacket(windParams);

                if (Debug)
                {
                    Log.Debug("Sending simulation params: {PacketData}", data.ToHexString());
                }

                return WriteControlResistance(data, (hw, info, success) =>
                {
                    if (!success)
                    {
                        command.InvokeAction(CommandResponseCode.OperationFailed);
                        return;
                    }

                    targetPowerOnDevice = null;
                    targetSimParamsOnDevice = new ComposedParams<TrackParams, WindParams>(targetSimParamsOnDevice?.Param1, windParams);

                    SendSimParams(command, simModeParams);
                });
            }

            RemoveAndInvokeCommandSuccess(command, new SimModeParameters(targetSimParamsOnDevice.Param1.Slope, targetSimParamsOnDevice.Param2.Cw));

            return true;
        }

        private static readonly ILogger Log = SydenorLogger.GetLogger();
    }
}
