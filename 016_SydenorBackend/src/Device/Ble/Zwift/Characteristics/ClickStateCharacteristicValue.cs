/*
 * Decodes a click-button event by walking the protobuf fields after the type byte by hand. Field 1
 * is read as the plus button and field 2 as the minus button; any other field is skipped.
 */
using System;
using Google.Protobuf;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Zwift.Zp;

namespace Sydenor.Backend.Device.Ble.Zwift.Characteristics
{
    public class ClickStateCharacteristicValue : SuccessOnlyCharacteristicValue
    {
        private const int PlusButtonField = 1;
        private const int MinusButtonField = 2;

        private const int ButtonPressed = 0;
        public bool PlusButtonPressed { get; }
        public bool MinusButtonPressed { get; }

        public ClickStateCharacteristicValue(byte[] data)
            : base(BleApi.Characteristics.ZwiftTx, data)
        {
            if (data == null || data.Length < 2)
            {
                throw new ArgumentException("Data is null or too short", nameof(data));
            }

            if (data[0] != (byte)ZwiftMessageType.BikeClickButtonEvent)
            {
                throw new ArgumentException(
                    $"Unexpected data flag value. First data item should be {(byte)ZwiftMessageType.BikeClickButtonEvent}" +
                    $", {data[0]} found.");
            }

            var plus = 0;
            var minus = 0;
            var stream = new CodedInputStream(data, 1, data.Length - 1);
            // ReadTag returns 0 at the end of input. Shifting the tag right by 3 drops the wire
            // type and leaves the field number, e.g. tag 0x08 is field 1 and 0x10 is field 2.
            for (uint tag; (tag = stream.ReadTag()) != 0;)
            {
                switch (tag >> 3)
                {
                    case PlusButtonField:
                        plus = stream.ReadInt32();
                        break;
                    case MinusButtonField:
                        minus = stream.ReadInt32();
                        break;
                    default:
                        stream.SkipLastField();
                        break;
                }
            }
            // A value of 0 means pressed. A field missing from the message keeps its initial 0 and
            // so also reads as pressed.
            PlusButtonPressed = plus == ButtonPressed;
            MinusButtonPressed = minus == ButtonPressed;
        }
    }
}
