using System;

namespace PeldaRia.Utils
{
    /// <summary>
    /// Reads and writes the little-endian fields of device data pages, where byte 0 of a value is
    /// its lowest byte (bytes 0x34, 0x12 give 0x1234). Lsn and Msn read the low and high nibble of
    /// one byte.
    /// </summary>
    public static class BitConvertHelper
    {
        public static byte ToUInt8(this byte[] data, int index) => data[index];

        public static ushort ToUInt16(this byte[] data, int index) =>
            (ushort)(data[index] | data[index + 1] << 8);

        /// <summary>
        /// The 12 bits of byte index and the low nibble of the next byte.
        /// </summary>
        public static ushort ToUInt12(this byte[] data, int index) =>
            (ushort)(data[index] | (data[index + 1] & 0x0F) << 8);

        public static uint ToUInt24(this byte[] data, int index) =>
            (uint)(data[index] | data[index + 1] << 8 | data[index + 2] << 16);

        public static short ToInt16(this byte[] data, int index) => (short)ToUInt16(data, index);

        public static uint ToUInt32(this byte[] data, int index) =>
            (uint)(data[index] | data[index + 1] << 8 | data[index + 2] << 16 | data[index + 3] << 24);

        public static byte[] FromUInt32(uint value) =>
            new[] { (byte)value, (byte)(value >> 8), (byte)(value >> 16), (byte)(value >> 24) };

        public static byte Lsn(this byte[] data, int index) => (byte)(data[index] & 0x0F);

        public static byte Msn(this byte[] data, int index) => (byte)(data[index] >> 4);

        /// <summary>
        /// For the few fields sent big-endian: 0x1234 becomes 0x3412.
        /// </summary>
        public static ushort SwapBytes(ushort value) => (ushort)(value << 8 | value >> 8);

        /// <summary>
        /// 0x12345678 becomes 0x78563412.
        /// </summary>
        public static uint SwapBytes(uint value) =>
            value >> 24 | (value >> 8 & 0x0000FF00) | (value << 8 & 0x00FF0000) | value << 24;
    }
}
