using System;
using System.Text;

namespace PeldaRia.Utils
{
    /// <summary>
    /// Reads and writes the little-endian integers of device packets (BLE characteristics, ANT
    /// pages) at a byte offset.
    /// </summary>
    public static class BitConvertHelper
    {
        public static byte ToUInt8(this byte[] data, int offset)
        {
            return data[offset];
        }

        public static ushort ToUInt16(this byte[] data, int offset)
        {
            return (ushort)(data[offset] | data[offset + 1] << 8);
        }

        public static short ToInt16(this byte[] data, int offset)
        {
            return (short)ToUInt16(data, offset);
        }

        /// <summary>
        /// 12 bits: the byte at offset and the low nibble of the next byte.
        /// </summary>
        public static ushort ToUInt12(this byte[] data, int offset)
        {
            return (ushort)(data[offset] | (data[offset + 1] & 0x0F) << 8);
        }

        public static uint ToUInt24(this byte[] data, int offset)
        {
            return (uint)(data[offset] | data[offset + 1] << 8 | data[offset + 2] << 16);
        }

        public static uint ToUInt32(this byte[] data, int offset)
        {
            return (uint)(data[offset] | data[offset + 1] << 8 | data[offset + 2] << 16 | data[offset + 3] << 24);
        }

        public static byte[] FromUInt32(uint value)
        {
            return new[] { (byte)value, (byte)(value >> 8), (byte)(value >> 16), (byte)(value >> 24) };
        }

        /// <summary>
        /// Low nibble of the byte at offset.
        /// </summary>
        public static byte Lsn(this byte[] data, int offset)
        {
            return (byte)(data[offset] & 0x0F);
        }

        /// <summary>
        /// High nibble of the byte at offset, shifted down.
        /// </summary>
        public static byte Msn(this byte[] data, int offset)
        {
            return (byte)(data[offset] >> 4);
        }

        public static ushort SwapBytes(ushort value)
        {
            return (ushort)(value >> 8 | value << 8);
        }

        public static uint SwapBytes(uint value)
        {
            return value >> 24 | (value >> 8 & 0x0000FF00) | (value << 8 & 0x00FF0000) | value << 24;
        }

        /// <summary>
        /// Bytes as upper-case hex pairs separated by spaces, e.g. "0A 1B".
        /// </summary>
        public static string ToHexString(this byte[] data)
        {
            if (data == null)
            {
                return null;
            }

            var builder = new StringBuilder(data.Length * 3);
            foreach (var b in data)
            {
                if (builder.Length > 0)
                {
                    builder.Append(' ');
                }

                builder.Append(b.ToString("X2"));
            }

            return builder.ToString();
        }
    }
}
