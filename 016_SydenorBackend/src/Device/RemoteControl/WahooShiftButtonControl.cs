/*
 * Turns button notifications from a Wahoo handlebar's shifting service into a set of held
 * remote-control commands. The hardware revision string picks one of three contact tables, and
 * each table row links a notification flag bit, a button bit and the command it produces. Each
 * notification only updates the buttons whose flags it includes, so the held set is carried over
 * between notifications in the held field. Apply works this out from IncludedButtons and
 * PressedButtons and then passes the result to UpdateInputState. Unsubscribing clears the held
 * set.
 */
using System;
using System.Linq;
using Sydenor.Backend.Device.Ble;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Ble.Wahoo;
using Sydenor.Backend.Settings;

namespace Sydenor.Backend.Device.RemoteControl
{
    public class WahooShiftButtonControl : BaseBleRemoteControl
    {
        /// <summary>
        /// Matched by exact string equality, so "22" is V2 while "022" or " 22" is not.
        /// </summary>
        private static readonly string[] V2HwRevisions = { "22" };
        private static readonly string[] V3HwRevisions = { "30", "31" };

        /// <summary>
        /// Fixed at construction from the same revision lists that pick the RemoteControlType, so
        /// both always agree.
        /// </summary>
        private readonly HandlebarVersion handlebarVersion;

        /// <summary>
        /// Verbose notification logging needs both the logger's debug level and the Wahoo BLE debug
        /// setting.
        /// </summary>
        private static bool Debug => RemoteControlController.Log.IsDebugEnabled
                                     && AppConfig.Devices.DebugBleWahoo;

        public enum HandlebarVersion
        {
            V1,
            V2,
            V3
        }

        /// <summary>
        /// One table row: Flag says whether a notification reports this button, Pressed reads its
        /// bit from ButtonsInfo, and Command is what the held set contains while it is down.
        /// </summary>
        private readonly struct Contact
        {
            public Contact(WahooBikeShifterButtonFlags flag, Func<ButtonsInfo, bool> pressed, RemoteControlCommandType command)
            {
                Flag = flag;
                Pressed = pressed;
                Command = command;
            }

            public WahooBikeShifterButtonFlags Flag { get; }
            public Func<ButtonsInfo, bool> Pressed { get; }
            public RemoteControlCommandType Command { get; }
        }

        /// <summary>
        /// V1 reports only the two right-hand contacts, C7 and C8.
        /// </summary>
        private static readonly Contact[] V1Contacts =
        {
            new Contact(WahooBikeShifterButtonFlags.RightMinusIncluded, static b => b.C7, RemoteControlCommandType.RightMinus),
            new Contact(WahooBikeShifterButtonFlags.RightPlusIncluded, static b => b.C8, RemoteControlCommandType.RightPlus)
        };

        // V2 (HW rev 22): per-bit, consistent between flags and state
        private static readonly Contact[] V2Contacts =
        {
            new Contact(WahooBikeShifterButtonFlags.RightMinusIncluded, static b => b.C7, RemoteControlCommandType.RightMinus),
            new Contact(WahooBikeShifterButtonFlags.RightPlusIncluded, static b => b.C8, RemoteControlCommandType.RightPlus),
            new Contact(WahooBikeShifterButtonFlags.LeftTiltForwardIncluded, static b => b.C1, RemoteControlCommandType.LeftTiltForward),
            new Contact(WahooBikeShifterButtonFlags.LeftTiltBackIncluded, static b => b.C2, RemoteControlCommandType.LeftTiltBackward)
        };

        // V3 (HW rev 30/31): C5 left function, C11 right function
        private static readonly Contact[] V3Contacts =
        {
            new Contact(WahooBikeShifterButtonFlags.LeftFunctionIncluded, static b => b.C5, RemoteControlCommandType.LeftFunction),
            new Contact(WahooBikeShifterButtonFlags.RightFunctionIncluded, static b => b.C11, RemoteControlCommandType.RightFunction),
            new Contact(WahooBikeShifterButtonFlags.RightMinusIncluded, static b => b.C7, RemoteControlCommandType.ButtonY),
            new Contact(WahooBikeShifterButtonFlags.RightPlusIncluded, static b => b.C8, RemoteControlCommandType.ButtonB),
            new Contact(WahooBikeShifterButtonFlags.LeftTiltForwardIncluded, static b => b.C1, RemoteControlCommandType.NavigateUp),
            new Contact(WahooBikeShifterButtonFlags.LeftTiltBackIncluded, static b => b.C2, RemoteControlCommandType.NavigateDown),
            new Contact(WahooBikeShifterButtonFlags.TT1Included, static b => b.C12, RemoteControlCommandType.NavigateLeft),
            new Contact(WahooBikeShifterButtonFlags.TT2Included, static b => b.C13, RemoteControlCommandType.NavigateRight),
            new Contact(WahooBikeShifterButtonFlags.TT3Included, static b => b.C14, RemoteControlCommandType.ButtonZ),
            new Contact(WahooBikeShifterButtonFlags.TT4Included, static b => b.C15, RemoteControlCommandType.ButtonA)
        };

        /// <summary>
        /// Carries held buttons across notifications, because a notification may leave some buttons
        /// out; it starts empty and is reset on unsubscribe.
        /// </summary>
        private RemoteControlInputSet held = RemoteControlInputSet.Empty;

        public WahooShiftButtonControl(BleDevice device)
            : base(device, GetHandlebarRemoteControlType(device.DeviceInfo.HwRevision), RemoteControlInputSet.Empty)
        {
            // Uses the same lookup order as GetHandlebarRemoteControlType, but without its
            // warning.
            handlebarVersion = GetHandlebarVersion(device.DeviceInfo.HwRevision);
        }

        /// <summary>
        /// Resolves the correct <see cref="RemoteControlType"/> for a Wahoo handlebar based on its hardware revision.
        /// </summary>
        public static RemoteControlType GetHandlebarRemoteControlType(string hwRevision)
        {
            // The lists are checked in a fixed order: "30" or "31" gives V3, "22" gives V2, and a
            // number below 10 such as "5" gives V1 quietly. Anything else, such as "12", null or
            // non-numeric text, also gives V1 but logs a warning.
            if (V3HwRevisions.Any(v => v.Equals(hwRevision)))
            {
                return RemoteControlType.WahooShiftButtonsV3;
            }

            if (V2HwRevisions.Any(v => v.Equals(hwRevision)))
            {
                return RemoteControlType.WahooShiftButtonsV2;
            }

            if (int.TryParse(hwRevision, out var revision) && revision < 10)
            {
                return RemoteControlType.WahooShiftButtonsV1;
            }

            RemoteControlController.Log.Warn("Unknown or missing Wahoo handlebar HW revision '{HwRevision}' — falling back to V1", hwRevision);
            return RemoteControlType.WahooShiftButtonsV1;
        }

        /// <summary>
        /// Every revision that is not listed as V3 or V2 maps to V1, matching the fallback above.
        /// </summary>
        private static HandlebarVersion GetHandlebarVersion(string hwRevision)
        {
            if (V3HwRevisions.Any(v => v.Equals(hwRevision))) return HandlebarVersion.V3;
            if (V2HwRevisions.Any(v => v.Equals(hwRevision))) return HandlebarVersion.V2;
            return HandlebarVersion.V1;
        }

        protected override void OnCharacteristicChanged(BleService bleService, BaseCharacteristicValue value)
        {
            // Notifications can still arrive after disposal or from other services and
            // characteristics; these are ignored so held is not changed.
            if (Disposed)
            {
                return;
            }

            if (bleService != ShiftingService)
            {
                return;
            }

            if (value is not WahooBikeShifterButton buttonState)
            {
                return;
            }

            if (Debug)
            {
                RemoteControlController.Log.Debug("Wahoo shift button state: {Flags} {State} (version: {Version})",
                    buttonState.Flags, buttonState.Buttons, handlebarVersion);
            }

            // held is replaced rather than changed in place, and the full set is always passed to
            // UpdateInputState.
            held = Apply(held, buttonState, handlebarVersion);
            UpdateInputState(held);
        }

        /// <summary>
        /// Computes the next held-button set from the previous set and a shift button notification.
        /// Notifications without button info forward the previous set unchanged rather than
        /// treating it as "all buttons released".
        /// </summary>
        public static RemoteControlInputSet Apply(RemoteControlInputSet previous,
                                                  WahooBikeShifterButton state,
                                                  HandlebarVersion version)
        {
            // HasButtonsInfo false means the notification says nothing about buttons, so held
            // buttons stay held.
            if (!state.HasButtonsInfo())
            {
                return previous;
            }

            // Commands whose flags appear in this notification are first dropped, and then those
            // whose bits are pressed are added back. Example for V2: previous {RightPlus}, flags
            // only LeftTiltForwardIncluded, C1 set and C8 clear. Except removes LeftTiltForward,
            // which was absent, so {RightPlus} remains; Union adds LeftTiltForward, giving
            // {RightPlus, LeftTiltForward}. RightPlus stays because its flag was not included.
            return previous.Except(IncludedButtons(state.Flags, version))
                           .Union(PressedButtons(state.Buttons, version));
        }

        /// <summary>
        /// Reads every contact of the version's table whatever the flags say, so a set bit counts
        /// even when its flag is not included.
        /// </summary>
        public static RemoteControlInputSet PressedButtons(ButtonsInfo buttons, HandlebarVersion version)
        {
            var set = RemoteControlInputSet.Empty;
            foreach (var contact in Contacts(version))
            {
                // The set is immutable-style: With returns the updated set, which is reassigned on
                // each pass.
                set = set.With(contact.Command, contact.Pressed(buttons));
            }
            return set;
        }

        /// <summary>
        /// Commands whose flag is set in the notification's flags.
        /// </summary>
        public static RemoteControlInputSet IncludedButtons(WahooBikeShifterButtonFlags flags, HandlebarVersion version)
        {
            // Same loop as PressedButtons, but it tests the flag bits instead of the button bits.
            var set = RemoteControlInputSet.Empty;
            foreach (var contact in Contacts(version))
            {
                set = set.With(contact.Command, flags.HasFlag(contact.Flag));
            }
            return set;
        }

        /// <summary>
        /// Any version other than V3 or V2 falls to the V1 table.
        /// </summary>
        private static Contact[] Contacts(HandlebarVersion version)
        {
            switch (version)
            {
                case HandlebarVersion.V3:
                    return V3Contacts;
                case HandlebarVersion.V2:
                    return V2Contacts;
                default:
                    return V1Contacts;
            }
        }

        protected override void UnSubscribeRemoteControlEvents()
        {
            // Cleared before the base unsubscribes, so a later subscription does not start with
            // buttons left held from earlier notifications.
            held = RemoteControlInputSet.Empty;
            base.UnSubscribeRemoteControlEvents();

            if (Debug)
            {
                RemoteControlController.Log.Debug("Wahoo shift button control unsubscribed");
            }
        }
    }
}
