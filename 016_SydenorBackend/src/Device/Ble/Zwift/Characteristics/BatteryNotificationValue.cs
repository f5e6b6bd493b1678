/*
 * Decodes a battery notification. The first byte must be the battery message type, and the
 * remaining bytes are parsed as a protobuf BatteryNotification. Each of the four values is copied
 * only when its field is present in the message, so an absent field leaves the property null
 * rather than zero.
 */
using System;
using System.Linq;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Zwift.Zp;

namespace Sydenor.Backend.Device.Ble.Zwift.Characteristics
{
    public class BatteryNotificationValue : SuccessOnlyCharacteristicValue, IBatteryLevelValue
    {
        public int? BatteryLevel { get; }
        public ChargingState? ChargingState { get; }
        public int? TimeToEmpty { get; }
        public int? TimeToFull { get; }

        public BatteryNotificationValue(byte[] data)
            : base(BleApi.Characteristics.ZwiftTx, data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentException("Empty battery notification packet.", nameof(data));
            }

            if (data[0] != (byte)ZwiftMessageType.BatteryLevel)
            {
                throw new ArgumentException(
                    $"Unexpected data flag value. First data item should be {(byte)ZwiftMessageType.BatteryLevel}" +
                    $", {data[0]} found.");
            }

            // Skip(1).ToArray copies the bytes after the type byte; a one-byte packet parses an
            // empty message and leaves every property null.
            var notification = BatteryNotification.Parser.ParseFrom(data.Skip(1).ToArray());

            if (notification.HasNewChgState)
            {
                ChargingState = notification.NewChgState;
            }

            if (notification.HasNewPercLevel)
            {
                // A percentage above 100 is rejected rather than clamped, so a reading of 101
                // fails the whole packet.
                if (notification.NewPercLevel > 100)
                {
                    throw new ArgumentException(
                        $"Invalid battery percentage: {notification.NewPercLevel}, should be <0;100>.", nameof(data));
                }

                BatteryLevel = (int)notification.NewPercLevel;
            }

            if (notification.HasNewTimeToEmpty)
            {
                TimeToEmpty = (int)notification.NewTimeToEmpty;
            }

            if (notification.HasNewTimeToFull)
            {
                TimeToFull = (int)notification.NewTimeToFull;
            }
        }
    }
}
