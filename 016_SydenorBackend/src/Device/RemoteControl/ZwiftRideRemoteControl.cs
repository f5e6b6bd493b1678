/*
 * Maps Zwift Ride controller notifications to shift, face and navigation commands, and chooses
 * which shift commands a device offers from its manufacturer data. ShiftersOf picks four shifter
 * commands for Elite Square devices that Zwift does not recognise and for the Ride pad remote
 * types. Other devices get only the two upper shifters. Each ControllerNotificationValue is read
 * as the full button state, with no state kept between notifications.
 */
using Sydenor.Backend.Device.Ble;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Ble.Zwift.Characteristics;
using Sydenor.Backend.Device.Ble.Zwift;

namespace Sydenor.Backend.Device.RemoteControl
{
    public class ZwiftRideRemoteControl : BaseBleRemoteControl
    {
        /// <summary>
        /// ShiftersOf runs before the base constructor, so it reads only DeviceInfo and does not
        /// depend on anything this class sets up.
        /// </summary>
        public ZwiftRideRemoteControl(BleDevice device) : base(device, RemoteControlType.ZwiftRide, ShiftersOf(device))
        {
        }

        internal static RemoteControlInputSet ShiftersOf(BleDevice device)
        {
            // The Elite Square check runs only when the manufacturer data gives
            // ZwiftDeviceType.Unknown; a device that Zwift recognises always takes the type-based
            // path below.
            if (ZwiftUtils.GetDeviceType(device.DeviceInfo.ManufacturerData) == ZwiftDeviceType.Unknown &&
                BleDeviceInfoHelper.IsEliteSquare(device.DeviceInfo))
            {
                return RemoteControlInputSet.Of(RemoteControlCommandType.ShiftLeftUpper, RemoteControlCommandType.ShiftLeftLower,
                                                RemoteControlCommandType.ShiftRightUpper, RemoteControlCommandType.ShiftRightLower);
            }

            // Parses the manufacturer data again; the result is the same value the check above
            // already tested.
            return ShiftersOf(ZwiftUtils.GetDeviceType(device.DeviceInfo.ManufacturerData));
        }

        public static RemoteControlInputSet ShiftersOf(ZwiftDeviceType deviceType)
        {
            // Example: RidePadRightRemoteControl gets ShiftLeftUpper, ShiftLeftLower,
            // ShiftRightUpper and ShiftRightLower, while every other type, including Unknown, gets
            // only ShiftLeftUpper and ShiftRightUpper.
            return deviceType == ZwiftDeviceType.RidePadRemoteControl
                || deviceType == ZwiftDeviceType.RidePadRightRemoteControl
                ? RemoteControlInputSet.Of(RemoteControlCommandType.ShiftLeftUpper, RemoteControlCommandType.ShiftLeftLower,
                                           RemoteControlCommandType.ShiftRightUpper, RemoteControlCommandType.ShiftRightLower)
                : RemoteControlInputSet.Of(RemoteControlCommandType.ShiftLeftUpper, RemoteControlCommandType.ShiftRightUpper);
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

            if (value is not ControllerNotificationValue state)
            {
                return;
            }

            // The set from PressedButtons replaces the previous state, so a button that is absent
            // from the notification counts as released.
            UpdateInputState(PressedButtons(state));
        }

        public static RemoteControlInputSet PressedButtons(ControllerNotificationValue state)
        {
            // All twelve buttons are read from every notification, including the lower shifters
            // that ShiftersOf leaves out for two-shifter devices.
            RemoteControlInputSet set = RemoteControlInputSet.Empty.With(RemoteControlCommandType.ShiftLeftUpper, state.ShiftUpLeftButtonPressed);
            set = set.With(RemoteControlCommandType.ShiftLeftLower, state.ShiftDownLeftButtonPressed);
            set = set.With(RemoteControlCommandType.ShiftRightUpper, state.ShiftUpRightButtonPressed);
            set = set.With(RemoteControlCommandType.ShiftRightLower, state.ShiftDownRightButtonPressed);
            set = set.With(RemoteControlCommandType.ButtonY, state.YButtonPressed);
            set = set.With(RemoteControlCommandType.ButtonZ, state.ZButtonPressed);
            set = set.With(RemoteControlCommandType.ButtonA, state.AButtonPressed);
            set = set.With(RemoteControlCommandType.ButtonB, state.BButtonPressed);
            set = set.With(RemoteControlCommandType.NavigateLeft, state.LeftButtonPressed);
            set = set.With(RemoteControlCommandType.NavigateRight, state.RightButtonPressed);
            set = set.With(RemoteControlCommandType.NavigateUp, state.UpButtonPressed);
            return set.With(RemoteControlCommandType.NavigateDown, state.DownButtonPressed);
        }
    }
}
