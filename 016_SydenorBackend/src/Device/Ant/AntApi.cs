/*
 * Collects the shared ANT radio constants: network ids with their reserved scan channel ids,
 * eight-byte network keys, radio frequency values and channel messaging periods, all exposed as
 * public static members for other ANT code to read.
 */
namespace Sydenor.Backend.Device.Ant
{
    public static class AntApi
    {
        #region networks

        public const byte NetworkIdAntPlus = 0;
        public const byte NetworkIdSaris = 1;

        /// <summary>
        /// Reserved scan channel ids reuse the same numbers as the network ids above, one reserved
        /// channel per network.
        /// </summary>
        public const byte ReservedScanChannelIdAntPlus = 0;
        public const byte ReservedScanChannelIdSaris = 1;
        public const byte ReservedScanChannelsCount = 1;

        /// <summary>
        /// readonly fixes only the array references; the eight bytes of each key stay writable by
        /// any code holding the array.
        /// </summary>
        public static readonly byte[] NetworkKeyAntPlus = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        public static readonly byte[] NetworkKeyAntFs = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        public static readonly byte[] NetworkKeyGarminDeveloper = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        public static readonly byte[] NetworkKeyPublic = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        public static readonly byte[] NetworkKeySaris = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        #endregion

        #region Radio frequency

        public const byte FrequencyAntPlusSensors = 57;
        public const byte FrequencyRu = 0x35;
        #endregion
        
        #region messaging periods

        /// <summary>
        /// Periods are plain int values; the RU and power meter entries share the same number.
        /// </summary>
        public const int AntPeriodRu = 8182;
        public const int AntPeriodHeartRate = 8070;
        public const int AntPeriodPowerMeter = 8182;
        public const int AntPeriodSpeedOnly = 8118;
        public const int AntPeriodCadenceOnly = 8102;
        public const int AntPeriodSpeedAndCadence = 8086;
        public const int AntPeriodHub = 10923;
        public const int AntPeriodFitnessEquipment = 8192;
        public const int AntPeriodStrideSpeedAndDistance = 8134;
        
        #endregion

    }
}
