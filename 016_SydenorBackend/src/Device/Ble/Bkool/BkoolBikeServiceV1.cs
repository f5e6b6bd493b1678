/*
 * Adds virtual gear support to a Bkool trainer service by writing, on the command characteristic,
 * a user-configuration page whose gear ratio carries the requested gear. Configuration pages
 * reported by the device update gearRatioOnDevice, and the time of the last started write is kept,
 * so an unchanged ratio is not rewritten until the refresh interval passes. After a successful
 * gear command a NativeGearChangedMessage is published. Target power pages complete pending
 * SetTargetPower commands.
 */
using System;
using Caliburn.Micro;
using Sydenor.Backend.Device.Ant.FitnessEquipment;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Shifting;
using Sydenor.Backend.Device.Shifting.Message;
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using PeldaRia.Logging;
using PeldaRia.Utils.Clocks;

namespace Sydenor.Backend.Device.Ble.Bkool
{
    public class BkoolBikeServiceV1: BkoolTrainerService
    {
        private double gearRatioOnDevice;
        private readonly IEventAggregator messenger;

        private TimeSpan GearRefreshInterval => userConfigGap;

        private GearIndicator currentGearIndicator = new GearIndicator(0);
        /// <summary>
        /// Zero means no gear write has started yet, which IsGearRefreshDue treats as a refresh
        /// being due.
        /// </summary>
        private TimeSpan lastGearSentTime = TimeSpan.Zero;

        /// <summary>
        /// Deferred means the write was held back by throttling and is still reported as success.
        /// </summary>
        private enum GearSendOutcome
        {
            Sent,
            Deferred,
            Failed,
        }

        public BkoolBikeServiceV1(
            BleServiceInfo serviceInfo,
            IDeviceEnvironment settings,
            IBleHwInterface hwInterface,
            ServiceStateChanged serviceStateChanged,
            ServiceCapabilitiesUpdated serviceCapabilitiesUpdated,
            IEventAggregator messenger
        ) : base(serviceInfo, settings, hwInterface, serviceStateChanged, serviceCapabilitiesUpdated)
        {
            this.messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
            AddSupportedCommand(CommandType.SetTargetGear);

            commandPageHandlers[FePage.TargetPower] = HandleTargetPowerPage;            // Page 49 (0x31)
            commandPageHandlers[FePage.UserConfiguration] = HandleUserConfigurationPage; // Page 55 (0x37)
        }

        protected override BleCharacteristicInfo GetCharacteristicForCommandType(CommandType type)
        {
            if (type == CommandType.SetTargetGear)
            {
                return commandChar;
            }

            return base.GetCharacteristicForCommandType(type);
        }

        public override bool SendCommand(Command command)
        {
            if (command.Type == CommandType.SetTargetGear)
            {
                var characteristic = CheckServiceCanSendCommand(command);
                if (characteristic == null)
                    return false;

                bool success = this.ProcessBasicCommand<TargetGearParameter, UserConfigurationParams>(command, characteristic,
                    parameter => BuildUserConfigurationWithGearRatio(parameter.GearRatio),
                    (cmd, ch, ucParams) => SendTargetGearRatio(cmd, ch, ucParams));

                if (success && command.GetTypedParam<TargetGearParameter>(out var gearParam))
                {
                    // The gear is taken from the command rather than read back from the device, so
                    // a deferred or skipped write still advances the indicator.
                    messenger?.PublishOnBackgroundThread(new NativeGearChangedMessage(VirtualGear.WithRatio(gearParam.GearRatio)));
                }

                return success;
            }

            return base.SendCommand(command);
        }

        private void HandleTargetPowerPage(BkoolCommandValue value, BleCharacteristicInfo characteristic)
        {
            if (value.TargetPower.HasValue)
            {
                targetPowerOnDevice = new PowerParams(value.TargetPower.Value);
                // Completes a pending SetTargetPower command with the power the device confirmed,
                // and drops cached simulation parameters so only the power target is held as
                // device state.
                GetAndRemoveCommand(characteristic, CommandType.SetTargetPower)?.Command?.InvokeSuccessAction(targetPowerOnDevice.Power);
                targetSimParamsOnDevice = null;
            }
            else
            {
                // Without a value any pending power command stays queued.
                Log.Warn("[BkoolBikeServiceV1] Target Power value is not present in command page.");
            }
        }

        private void HandleUserConfigurationPage(BkoolCommandValue value, BleCharacteristicInfo characteristic)
        {
            if (value.GearRatio.HasValue)
            {
                // Without a reported ratio the last value is kept; it stays 0 until a page reports
                // one, which forces the next gear write.
                gearRatioOnDevice = value.GearRatio.Value;
            }
        }

        private UserConfigurationParams BuildUserConfigurationWithGearRatio(double newGearRatio)
        {
            // Keeps the weights and wheel diameter last read from the device, or defaults if none
            // were read, replacing only the gear ratio; missing weights are sent as 0.
            var currentConfig = userConfigurationOnDevice ?? CreateUserConfigurationParams();

            return new UserConfigurationParams(
                currentConfig.UserWeight ?? 0,
                currentConfig.BikeWeight ?? 0,
                currentConfig.WheelDiameter,
                newGearRatio
            );
        }

        private bool SendTargetGearRatio(Command command, BleCharacteristicInfo characteristic,
            UserConfigurationParams userConfig)
        {
            // Example: device at 2.50, request 2.505, difference 0.005 below 0.01; if the last
            // write started less than GearRefreshInterval ago, the command succeeds at once with
            // no write.
            var skipWrite = gearRatioOnDevice > 0
                && Math.Abs(gearRatioOnDevice - userConfig.GearRatio) < 0.01
                && !IsGearRefreshDue();

            if (skipWrite)
            {
                RemoveAndInvokeCommandSuccess(command, characteristic);
                return true;
            }

            // Read before the attempt so the outcome reflects the throttling the attempt met.
            var wasThrottled = IsUserConfigSendThrottled();

            // When the write starts, this callback completes the command later; the code below
            // does not.
            var writeStarted = TrySendUserConfigWithCallback(userConfig, characteristic, success =>
            {
                if (success)
                {
                    RemoveAndInvokeCommandSuccess(command, characteristic);
                }
                else
                {
                    RemoveAndInvokeCommandFailure(command, characteristic, CommandResponseCode.OperationFailed);
                }
            });

            if (writeStarted)
            {
                // Only started writes reset the refresh timer.
                lastGearSentTime = Clock.Now;
            }

            var outcome = ResolveGearSendOutcome(writeStarted, wasThrottled);

            if (outcome == GearSendOutcome.Failed)
            {
                RemoveAndInvokeCommandFailure(command, characteristic, CommandResponseCode.OperationFailed);
                return false;
            }

            // A throttled write is reported as success straight away, and SendTargetGearRatio
            // returns true.
            if (outcome == GearSendOutcome.Deferred)
            {
                RemoveAndInvokeCommandSuccess(command, characteristic);
            }

            return true;
        }

        private bool IsGearRefreshDue()
        {
            return lastGearSentTime == TimeSpan.Zero || (
                Clock.Now - lastGearSentTime >= GearRefreshInterval
            );
        }

        /// <summary>
        /// Started means sent; not started is deferred when throttled and a failure otherwise.
        /// </summary>
        private static GearSendOutcome ResolveGearSendOutcome(bool writeStarted, bool wasThrottled)
        {
            if (!writeStarted)
            {
                return wasThrottled ? GearSendOutcome.Deferred : GearSendOutcome.Failed;
            }

            return GearSendOutcome.Sent;
        }
    }
}
