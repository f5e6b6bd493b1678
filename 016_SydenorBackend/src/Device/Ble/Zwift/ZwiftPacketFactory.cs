using Google.Protobuf;
using Sydenor.Backend.Device.Ble.Zwift.Crypto;
using Sydenor.Backend.Device.Ble.Zwift.Zp;
using Sydenor.Backend.Utils.IO;
using System;

namespace Sydenor.Backend.Device.Ble.Zwift
{
    /// <summary>
    /// Stateless builders for outgoing packets; every method returns a new array except the RideOn
    /// getters, which return the shared constant.
    /// </summary>
    public static class ZwiftPacketFactory
    {
        // --- RideOn / Authentication ---

        /// <summary>
        /// 2-byte RideOn-Generic response.
        /// </summary>
        public static byte[] GetRideOnGeneric() => ZwiftConstants.RideOnGenericData;

        /// <summary>
        /// Device-Protocol RideOn response.
        /// Same wire format as Generic.
        /// </summary>
        public static byte[] GetLegacyProtocolRideOn() => ZwiftConstants.RideOnGenericData;

        /// <summary>
        /// RideOn response followed by major/minor version bytes.
        /// </summary>
        public static byte[] GetRideOnMessage(byte major, byte minor)
        {
            using (var writer = new MemoryStreamWriter())
            {
                writer.Write(ZwiftConstants.RideOnGenericData);
                writer.Write(major);
                writer.Write(minor);
                return writer.GetBytes();
            }
        }

        /// <summary>
        /// RideOn + RequestStart response followed by the local public key.
        /// </summary>
        public static byte[] GetRideOnMessage(LocalKeyProvider keyProvider, byte[] rideOnMessageData = null)
        {
            using (var writer = new MemoryStreamWriter())
            {
                // A null override falls back to the generic RideOn bytes, so the RequestStart
                // bytes and key always follow some RideOn prefix.
                writer.Write(rideOnMessageData ?? ZwiftConstants.RideOnGenericData);
                writer.Write(ZwiftConstants.RequestStartMessageData);
                // The public key goes last with no length prefix, so the receiver takes everything
                // after RequestStart as the key.
                writer.Write(keyProvider.GetPublicKeyBytes());
                return writer.GetBytes();
            }
        }

        // --- ZwiftProtocol GET ---

        /// <summary>
        /// Builds a ZwiftProtocol (Zp) GET packet:
        /// [0x00 (Zp marker) | Get protobuf bytes]
        /// </summary>
        public static byte[] BuildGetPacket(DO dataObject)
        {
            using (var writer = new MemoryStreamWriter())
            {
                // The leading zero marks the packet as ZwiftProtocol; the protobuf body follows
                // unframed.
                writer.Write((byte)0x00);
                writer.Write(new Get { DataObjectId = (uint)dataObject }.ToByteArray());
                return writer.GetBytes();
            }
        }

        /// <summary>
        /// Extracts the page identifier from a Data Object Identifier
        /// (bits 4-15 = page id, low 4 bits = object id).
        /// </summary>
        public static DO GetPageId(uint dataObjectId)
        {
            // Masking keeps bits 4-15 and clears the object bits, e.g. 0x1234 gives page 0x1230;
            // bits above 15 are dropped too.
            return (DO)(dataObjectId & 0xFFF0u);
        }

        // --- ZwiftProtocol SET (generic, V2.0+) ---

        /// <summary>
        /// Builds a ZwiftProtocol (Zp) SET packet from a Zp config-params envelope:
        /// [set byte | Zp config-params bytes]
        /// </summary>
        public static byte[] BuildSetPacket(BaseZwiftConfigParams param)
        {
            var zpData = param.ByteData;
            // An empty array means nothing to send; callers should check length rather than expect
            // a one-byte packet.
            if (zpData == null || zpData.Length == 0)
                return Array.Empty<byte>();

            var packet = new byte[1 + zpData.Length];
            // Framing byte depends on protocol version used for the session:
            // - V2.0: 0x04 (ZwiftProtocol set)
            // - V2.1+: 0x3F (generic-object set)
            packet[0] = param.Version.UsesGenericSet() ? (byte)0x3F : (byte)0x04;
            Array.Copy(zpData, 0, packet, 1, zpData.Length);
            return packet;
        }

        /// <summary>
        /// Reads the single field-1 `hwm` bytes payload from a ZwiftProtocol Data Object.
        /// Returns an empty array if the first field is not field 1.
        /// </summary>
        public static byte[] ReadWrappedObjectData(byte[] dataObjectData)
        {
            // Only the first tag is inspected; anything after the first field-1 value is ignored.
            var input = new CodedInputStream(dataObjectData);
            var tag = input.ReadTag();
            // A zero tag means the input was empty, so an empty array comes back instead of a
            // parse failure.
            if (tag == 0 || WireFormat.GetTagFieldNumber(tag) != 1)
                return Array.Empty<byte>();

            // Assumes field 1 is length-delimited; another wire type would be misread by
            // ReadBytes.
            return input.ReadBytes().ToByteArray();
        }

        /// <summary>
        /// Parses the inner protobuf message wrapped in a ZwiftProtocol data-object `hwm` payload.
        /// </summary>
        public static T ParseWrappedObjectData<T>(MessageParser<T> parser, byte[] dataObjectData)
            where T : IMessage<T>
        {
            // An unwrap failure yields an empty array, which parses to a default message rather
            // than throwing.
            return parser.ParseFrom(ReadWrappedObjectData(dataObjectData));
        }

        // --- Log level ---

        /// <summary>
        /// Builds a ZwiftProtocol (Zp) LogLevelSet packet (opcode 0x41).
        /// </summary>
        public static byte[] BuildLogLevelSetPacket(LogLevel level)
        {
            var setMsg = new LogLevelSet { LogLevel = level }.ToByteArray();
            var packet = new byte[1 + setMsg.Length];
            packet[0] = 0x41;
            Buffer.BlockCopy(setMsg, 0, packet, 1, setMsg.Length);
            return packet;
        }

        // --- Authentication answer ---

        /// <summary>
        /// [0xFF, 0x04 (ushort), ...data]
        /// </summary>
        public static byte[] GetAuthenticationResponsePacket(byte[] data)
        {
            using (var writer = new MemoryStreamWriter())
            {
                writer.Write((byte)0xFF);
                // The ushort is written by MemoryStreamWriter, so its byte order there sets the
                // two bytes after 0xFF.
                writer.Write((ushort)0x4);
                writer.Write(data);
                return writer.GetBytes();
            }
        }
    }
}
