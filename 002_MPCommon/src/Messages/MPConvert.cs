/*
 * Packs floats into a byte or ushort by truncating them, and uses each type's maximum value as a
 * marker that turns back into NaN.
 */
namespace MPCommon.Messages
{
    public static class MPConvert
    {
        /// <summary>
        /// The value 255 is reserved, so valid bytes carry only 0 to 254.
        /// </summary>
        public const byte ByteNaN = byte.MaxValue;
        public const ushort UShortNaN = ushort.MaxValue;

        public static byte FloatToByte(float v)
        {
            if (float.IsNaN(v) || float.IsPositiveInfinity(v) || float.IsNegativeInfinity(v))
                return ByteNaN;
            if (v < 0f || v >= byte.MaxValue)
                return ByteNaN;
            // The cast truncates: 12.9f becomes 12. Any input of 255f or more, any negative input
            // and any NaN or infinity all become ByteNaN.
            return (byte)v;
        }

        public static float ByteToFloat(byte v)
        {
            if (v == ByteNaN)
                return float.NaN;
            return v;
        }

        public static ushort FloatToUShort(float v)
        {
            if (float.IsNaN(v) || float.IsPositiveInfinity(v) || float.IsNegativeInfinity(v))
                return UShortNaN;
            if (v < 0f || v >= ushort.MaxValue)
                return UShortNaN;
            // 65534.7f becomes 65534, while 65535f becomes UShortNaN and reads back as NaN.
            return (ushort)v;
        }

        public static float UShortToFloat(ushort v)
        {
            if (v == UShortNaN)
                return float.NaN;
            return v;
        }
    }
}
