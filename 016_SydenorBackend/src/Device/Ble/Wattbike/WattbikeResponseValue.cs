/*
 * Parses a reply read from one of the three Wattbike read characteristics into a packet number, a
 * command and a payload. Byte 0 is the packet number, byte 2 the command and bytes 3 onward the
 * payload; byte 1 is not read. An unlisted characteristic id or a frame under 3 bytes is rejected
 * with ArgumentException.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.Wattbike
{
    public class WattbikeResponseValue : SuccessOnlyCharacteristicValue
    {
        private static readonly IList<Guid> SupportedCharacteristicsGuid = new List<Guid>
        {
            BleApi.Characteristics.WattbikeAtomXRead,
            BleApi.Characteristics.WattbikeAtomRead,
            BleApi.Characteristics.WattbikeProtonRead
        };

        /// <summary>
        /// Replies to these commands must carry at least two payload bytes, so their frame must be
        /// at least 5 bytes long.
        /// </summary>
        private static readonly HashSet<WattbikeCommand> CommandsResponseWithMinLength5 = new HashSet<WattbikeCommand>
        {
            WattbikeCommand.GetCurrentGear,
            WattbikeCommand.SetGlobalMessage,
            WattbikeCommand.BikeConfiguration,
            WattbikeCommand.AtomStatusMessage
        };
        
        public int PacketNumber { get; }
        public WattbikeCommand CommandType { get; }
        public byte[] DataPayload { get; }
        
        public WattbikeResponseValue(Guid id, byte[] data)
            : base(id, data)
        {
            if (!SupportedCharacteristicsGuid.Contains(id))
            {
                throw new ArgumentException($"Invalid characteristic id {id.ToLogString()} for {nameof(WattbikeResponseValue)}.");
            }

            if (data == null || data.Length < 3)
            {
                throw new ArgumentException($"Invalid data for {Id.ToLogString()} {data?.ToHexString()}.", nameof(data));
            }

            PacketNumber = data[0];
            // Any byte casts to the enum, including values that have no named member.
            CommandType = (WattbikeCommand)data[2];
            
            if (CommandsResponseWithMinLength5.Contains(CommandType) && data.Length < 5)
            {
                throw new ArgumentException($"Invalid data for {Id.ToLogString()} {data.ToHexString()}. " +
                                            $"For Command Type {CommandType} data payload must have at least 5 bytes.", nameof(data));
            }
            
            // A 3-byte frame yields an empty payload; a 5-byte GetCurrentGear reply yields bytes 3
            // and 4.
            DataPayload = data[3..];
        }
    }
}
