/*
 * Maps each Zwift Click shifting notification to the Decrease and Increase commands. Unlike the
 * Wahoo control it keeps no state between notifications: every ClickStateCharacteristicValue
 * replaces the whole input set.
 */
using Sydenor.Backend.Device.Ble;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Ble.Zwift.Characteristics;

namespace Sydenor.Backend.Device.RemoteControl
{
    public class ZwiftClickRemoteControl : BaseBleRemoteControl
    {
        /// <summary>
        /// Passes the two commands this device can produce to the base class, so they match the two
        /// that PressedButtons reports.
        /// </summary>
        public ZwiftClickRemoteControl(BleDevice device) : base(device, RemoteControlType.ZwiftClick, RemoteControlInputSet.Of(RemoteControlCommandType.Decrease, RemoteControlCommandType.Increase))
        {
        }
        
        protected override void OnCharacteristicChanged(BleService bleService, BaseCharacteristicValue value)
        {
            if (Disposed)
            {
                return;
            }

            if (bleService != ShiftingService)
            {
                return;
            }

            if (value is not ClickStateCharacteristicValue state)
            {
                return;
            }

            // Each notification is treated as the complete button state, so a released button
            // simply drops out of the set.
            UpdateInputState(PressedButtons(state));
        }

        public static RemoteControlInputSet PressedButtons(ClickStateCharacteristicValue state)
        {
            // Minus maps to Decrease and plus to Increase; with both held the set contains both
            // commands.
            return RemoteControlInputSet.Empty.With(RemoteControlCommandType.Decrease, state.MinusButtonPressed)
                                              .With(RemoteControlCommandType.Increase, state.PlusButtonPressed);
        }
    }
}
