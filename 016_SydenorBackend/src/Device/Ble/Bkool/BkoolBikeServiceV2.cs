/*
 * Adds internal shifting to the Bkool trainer service. It advertises the InternalShifting
 * capability and puts its own handlers for the target-power and user-configuration command pages
 * into the inherited commandPageHandlers table. The target-power handler records the power now set
 * on the device and completes the pending SetTargetPower command. The user-configuration handler
 * maps the reported gear ratio to an index in a fixed, ascending ratio table. It publishes a
 * NativeGearChangedMessage through the event aggregator only when that index differs from the last
 * gear it stored.
 */
using System;
using Caliburn.Micro;
using Sydenor.Backend.Device.Ant.FitnessEquipment;
using Sydenor.Backend.Device.Ble.Csc;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Shifting.Message;
using Sydenor.Backend.Device.Shifting.VirtualGearing;

namespace Sydenor.Backend.Device.Ble.Bkool
{
    public class BkoolBikeServiceV2: BkoolTrainerService
    {
        private readonly IEventAggregator messenger;

        private VirtualGear CurrentGear { get; set; }

        /// <summary>
        /// Ascending ratio table whose positions, 0 to 14, become virtual gear indexes.
        /// </summary>
        private readonly double[] gearRatios = { 1.0, 1.2, 1.4, 1.5, 1.7, 1.9, 2.2, 2.4, 2.7, 3.0, 3.3, 3.7, 4.0, 4.4, 4.8 };

        public BkoolBikeServiceV2(BleServiceInfo serviceInfo, IDeviceEnvironment settings,
            IBleHwInterface hwInterface, ServiceStateChanged serviceStateChanged,
            ServiceCapabilitiesUpdated serviceCapabilitiesUpdated, IEventAggregator messenger)
            : base(serviceInfo, settings, hwInterface, serviceStateChanged, serviceCapabilitiesUpdated)
        {
            this.messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));

            AddSupportedCapability(DeviceCapability.InternalShifting);

            // These assignments replace any handler the base constructor registered for the same
            // pages, so these two pages are handled only here.
            commandPageHandlers[FePage.TargetPower] = HandleTargetPowerPage;
            commandPageHandlers[FePage.UserConfiguration] = HandleUserConfigurationPage;
        }

        private void HandleTargetPowerPage(BkoolCommandValue value, BleCharacteristicInfo characteristic)
        {
            if (value.TargetPower != null)
            {
                targetPowerOnDevice = new PowerParams(value.TargetPower.Value);
                GetAndRemoveCommand(characteristic, CommandType.SetTargetPower)?.Command?.InvokeSuccessAction(targetPowerOnDevice.Power);
                // Clearing the stored simulation parameters leaves the target power as the only
                // target recorded as applied on the device.
                targetSimParamsOnDevice = null;
            }
            else
            {
                Log.Warn("[BkoolBikeServiceV2] Target Power value is not present in command page.");
            }
        }

        private void HandleUserConfigurationPage(BkoolCommandValue value, BleCharacteristicInfo characteristic)
        {
            if (value.GearRatio != null)
            {
                var gearRatio = value.GearRatio.Value;
                var index = 0;
                // Picks the first ratio not below the reported value, capped at the last index.
                // For example, 1.45 stops at index 3 (1.5), 0.9 gives index 0 and 5.0 gives index
                // 14.
                while (index < gearRatios.Length - 1 && gearRatio > gearRatios[index])
                {
                    index++;
                }
                // Before any gear is stored, the comparison is against index 0, so a first page
                // that maps to index 0 publishes nothing.
                var previousGear = CurrentGear ?? VirtualGear.WithIndexes(0, -1, 0d);
                var newGear = VirtualGear.WithIndexes(index, -1, 0d);
                if (!Equals(previousGear, newGear))
                {
                    CurrentGear = newGear;
                    messenger?.PublishOnBackgroundThread(new NativeGearChangedMessage(newGear, null));
                }
            }
            else
            {
                Log.Warn("[BkoolBikeServiceV2] Gear Ratio value is not present in command page.");
            }
        }
    }
}
