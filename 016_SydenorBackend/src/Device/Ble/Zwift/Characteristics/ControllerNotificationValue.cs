/*
 * Decodes a controller notification into one flag per digital button plus two analog values. The
 * type byte is checked first, and the rest is parsed as a protobuf ControllerNotification. Each
 * button flag is tested against the single ButtonEvent bitmask, and the left and right analog
 * values are looked up in the analog event list. Analog values default to 0 when the list lacks
 * them, and an empty list is reported through the debug-aware warning.
 */
using System;
using NLog;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Zwift.Zp;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Settings;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.Zwift.Characteristics
{
    public class ControllerNotificationValue : SuccessOnlyCharacteristicValue
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Debug output for this class needs both the NLog debug level and the DebugBleZwift
        /// setting; the property is re-evaluated on every access.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugBleZwift;

        public bool LeftButtonPressed { get; }
        public bool RightButtonPressed { get; }
        public bool UpButtonPressed { get; }
        public bool DownButtonPressed { get; }
        public bool AButtonPressed { get; }
        public bool BButtonPressed { get; }
        public bool ZButtonPressed { get; }
        public bool YButtonPressed { get; }
        public bool OnOffLeftButtonPressed { get; }
        public bool OnOffRightButtonPressed { get; }
        public bool ShiftUpLeftButtonPressed { get; }
        public bool ShiftDownLeftButtonPressed { get; }
        public bool ShiftUpRightButtonPressed { get; }
        public bool ShiftDownRightButtonPressed { get; }
        public bool PowerUpLeftButtonPressed { get; }
        public bool PowerUpRightButtonPressed { get; }
        public int LeftAnalogButtonValue { get; }
        public int RightAnalogButtonValue { get; }

        public ControllerNotificationValue(byte[] data)
            : base(BleApi.Characteristics.ZwiftTx, data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentException("Empty controller notification packet.", nameof(data));
            }

            if (data[0] != (byte)ZwiftMessageType.ControllerNotification)
            {
                throw new ArgumentException(
                    $"Unexpected data flag value. First data item should be {(byte)ZwiftMessageType.ControllerNotification}" +
                    $", {data[0]} found.");
            }

            // Parses the segment that starts at offset 1 and runs for Length - 1 bytes, so the
            // type byte is excluded.
            var notification = ControllerNotification.Parser.ParseFrom(data, 1, data.Length - 1);
            // When the message has no button event, -1 cast to uint gives 0xFFFFFFFF, so every
            // mask test below sees its bit set.
            var buttons = (uint)(notification.HasButtonEvent ? (int)notification.ButtonEvent : -1);

            // Every flag is read from the same bitmask, so a single notification can report
            // several buttons at once.
            LeftButtonPressed = ZwiftUtils.HasFlag(buttons, RideButtonMask.LeftBtn);
            RightButtonPressed = ZwiftUtils.HasFlag(buttons, RideButtonMask.RightBtn);
            UpButtonPressed = ZwiftUtils.HasFlag(buttons, RideButtonMask.UpBtn);
            DownButtonPressed = ZwiftUtils.HasFlag(buttons, RideButtonMask.DownBtn);
            AButtonPressed = ZwiftUtils.HasFlag(buttons, RideButtonMask.ABtn);
            BButtonPressed = ZwiftUtils.HasFlag(buttons, RideButtonMask.BBtn);
            ZButtonPressed = ZwiftUtils.HasFlag(buttons, RideButtonMask.ZBtn);
            YButtonPressed = ZwiftUtils.HasFlag(buttons, RideButtonMask.YBtn);
            OnOffLeftButtonPressed = ZwiftUtils.HasFlag(buttons, RideButtonMask.OnoffLBtn);
            OnOffRightButtonPressed = ZwiftUtils.HasFlag(buttons, RideButtonMask.OnoffRBtn);
            ShiftUpLeftButtonPressed = ZwiftUtils.HasFlag(buttons, RideButtonMask.ShftUpLBtn);
            ShiftDownLeftButtonPressed = ZwiftUtils.HasFlag(buttons, RideButtonMask.ShftDnLBtn);
            ShiftUpRightButtonPressed = ZwiftUtils.HasFlag(buttons, RideButtonMask.ShftUpRBtn);
            ShiftDownRightButtonPressed = ZwiftUtils.HasFlag(buttons, RideButtonMask.ShftDnRBtn);
            PowerUpLeftButtonPressed = ZwiftUtils.HasFlag(buttons, RideButtonMask.PowerupLBtn);
            PowerUpRightButtonPressed = ZwiftUtils.HasFlag(buttons, RideButtonMask.PowerupRBtn);
            // Both analog values start at 0 and keep that value when their side is missing from
            // the list.
            LeftAnalogButtonValue = 0;
            RightAnalogButtonValue = 0;
            if (notification.AnalogEventList.Count == 0)
            {
                // The message, including the hex dump, is passed as a delegate so the logger can
                // skip building it; the last argument is the key for this warning.
                Log.WarnOncePerUserOrDebug(null, Debug, () => "Analog buttons not found in RidePad state message. " +
                                                              $"Msg [{data.ToHexString()}]",
                    "MissingAnalogButtonMessagePart");
            }
            else
            {
                if (ZwiftUtils.TryGetAnalogControlValue(
                        notification.AnalogEventList, RideAnalogLocation.Left, out var analogControlValue))
                {
                    LeftAnalogButtonValue = analogControlValue;
                }

                // The out variable from the left lookup is reused; RightAnalogButtonValue is
                // overwritten only when the right lookup succeeds.
                if (ZwiftUtils.TryGetAnalogControlValue(
                        notification.AnalogEventList, RideAnalogLocation.Right, out analogControlValue))
                {
                    RightAnalogButtonValue = analogControlValue;
                }
            }
        }
    }
}
