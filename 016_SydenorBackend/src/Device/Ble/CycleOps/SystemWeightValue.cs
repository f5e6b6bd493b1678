/*
 * Parses a response frame from the CycleOps system weight characteristic. Byte 0 must be 0x80,
 * byte 1 names the command answered and byte 2 its result, and a successful GetSystemWeight reply
 * carries the two weights in bytes 3 to 6. A frame that fails these checks throws an
 * ArgumentException holding the raw bytes in hex, and the result maps to the shared command
 * response code.
 */
using System;
using System.Linq;
using PeldaRia.Utils;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;
using Sydenor.Backend.Device.Ble.Ftms;
using Sydenor.Backend.Device.Commands;

namespace Sydenor.Backend.Device.Ble.CycleOps
{
    public class SystemWeightValue : BaseCharacteristicValue
    {
        /// <summary>
        /// Marker byte that every accepted frame must start with.
        /// </summary>
        public const int ResponseCode = 0x80;
        public SystemWeightParams WeightParams { get; }

        public SystemWeightCommands Command => command;
        public ControlPointResponseValue ResultCode => resultCode;
        /// <summary>
        /// These are fields rather than auto-properties because TryConvert fills them through ref,
        /// which a property cannot take.
        /// </summary>
        private readonly SystemWeightCommands command;
        private readonly ControlPointResponseValue resultCode;

        public SystemWeightValue(byte[] data)
            : base(BleApi.Characteristics.CycleOpsFtmsSystemWeight, data)
        {
            if (data == null || data.Length < 3)
            {
                throw CreateException("Invalid data length");
            }

            if (BitConvertHelper.ToUInt8(data, 0) != ResponseCode)
            {
                throw CreateException("Invalid first byte");
            }

            // Byte values with no matching enum member are rejected rather than cast.
            if (!EnumUtils<SystemWeightCommands>.TryConvert(BitConvertHelper.ToUInt8(data, 1), ref command))
            {
                throw CreateException("Unknown command response");
            }

            if (!EnumUtils<ControlPointResponseValue>.TryConvert(BitConvertHelper.ToUInt8(data, 2), ref resultCode))
            {
                throw CreateException("Unknown result code response");
            }

            // Only a successful GetSystemWeight reply carries weights. For other commands or
            // failed results, WeightParams stays null and any extra bytes are not checked.
            if (Command == SystemWeightCommands.GetSystemWeight
                && ResultCode == ControlPointResponseValue.Success)
            {
                // Three header bytes plus four weight bytes; any longer or shorter frame is
                // rejected.
                if (data.Length != 7)
                {
                    throw CreateException($"Data for command [{Command}] must contains 7 bytes");
                }

                WeightParams = new SystemWeightParams(data.Skip(3).ToArray());
            }
        }

        public override CommandResponseCode ToDeviceCommandResponseCode()
        {
            return ResultCode.ToDeviceCommandResponseCode();
        }

        private ArgumentException CreateException(string text)
        {
            // The null-conditional keeps the message buildable when no raw bytes are present.
            return new ArgumentException($"Invalid data for {Id.ToLogString()}. {text} {RawData?.ToHexString()}.");
        }
    }
}
