using System;
using System.Collections.Generic;

using Sydenor.Backend.Device.Ble;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Elite;
using Sydenor.Backend.Device.Ble.Service;

using NLog;

using PeldaRia.Logging;

namespace Sydenor.Backend.Device.RemoteControl
{
    /// <summary>
    /// Elite Square remote control - mapped to shifting (decrease/increase).
    /// </summary>
    public class EliteSquareRemoteControl : BaseBleRemoteControl
    {
        public EliteSquareRemoteControl(BleDevice device) : base(
            device,
            RemoteControlType.EliteSquareButtons,
            RemoteControlInputSet.Empty
        )
        {
        }

        protected override void OnCharacteristicChanged(BleService bleService, BaseCharacteristicValue value)
        {
            //Ensure shifting event
            if (this.Disposed || bleService != this.ShiftingService || !(value is EliteSquareButtonEventsValue state))
            {
                return;
            }

            // An exception thrown while parsing the buttons is logged, so it does not escape the
            // characteristic event.
            try
            {
                this.UpdateInputState(PressedButtons(state.ButtonEvents));
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[EliteSquare] Error processing button events");
            }
        }

        /// <summary>
        /// Every button currently held, so a full frame reconciles the whole set in one step.
        /// </summary>
        public static RemoteControlInputSet PressedButtons(IReadOnlyList<EliteSquareButtonEvent> events)
        {
            RemoteControlInputSet pressed = RemoteControlInputSet.Empty;
            foreach (EliteSquareButtonEvent buttonEvent in events)
            {
                // Only held buttons are collected; a released button is simply missing from the
                // set, which the tracker reads as its release.
                if (!buttonEvent.IsPressed)
                {
                    continue;
                }

                RemoteControlCommandType? command = MapButtonToCommand(buttonEvent.ButtonNumber);
                if (command.HasValue)
                {
                    // Two buttons that map to the same command, such as 10 and 20, produce a
                    // single entry.
                    pressed = pressed.With(command.GetValueOrDefault());
                }
            }

            return pressed;
        }

        /// <summary>
        /// Maps button numbers to remote control commands.
        /// Based on old Unity V1.x behavior:
        /// - 10/20: Left side buttons (decrease)
        /// - 9/19: Right side buttons (increase)
        /// - 1/2/3/4: Navigation buttons
        /// - 11/12/13/14: Output buttons (A/Y/Z/B)
        /// - Other buttons (15/16/17/18): NOT mapped (long press, debug, big, bike mode)
        /// </summary>
        private static RemoteControlCommandType? MapButtonToCommand(int buttonNumber)
        {
            switch (buttonNumber)
            {
                case 10:
                    return RemoteControlCommandType.Decrease;  // Left side - Decrease
                case 20:
                    return RemoteControlCommandType.Decrease;  // Secondary left button
                case 9:
                    return RemoteControlCommandType.Increase;  // Right side - Increase
                case 19:
                    return RemoteControlCommandType.Increase;  // Secondary right button
                case 1:
                    return RemoteControlCommandType.NavigateLeft; // Navigation left (toggle_shifting)
                case 2:
                    return RemoteControlCommandType.NavigateUp;   // Navigation up
                case 3:
                    return RemoteControlCommandType.NavigateRight; // Navigation right
                case 4:
                    return RemoteControlCommandType.NavigateDown;   // Navigation down
                case 11:
                    return RemoteControlCommandType.ButtonA;   // Output A
                case 12:
                    return RemoteControlCommandType.ButtonY;   // Output Y
                case 13:
                    return RemoteControlCommandType.ButtonZ;   // Output Z
                case 14:
                    return RemoteControlCommandType.ButtonB;   // Output B
                default:
                    return null; // Not actively mapped
            }
        }
    }
}
