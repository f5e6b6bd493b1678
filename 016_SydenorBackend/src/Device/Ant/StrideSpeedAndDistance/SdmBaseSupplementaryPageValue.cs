/*
 * Decodes the stride speed and distance supplementary page, adding cadence, sensor location and
 * battery level to the inherited speed. Byte 4 is shared: the speed uses Lsn and the cadence uses
 * Msn.
 */
using PeldaRia.Utils;
using System.Collections.Generic;

namespace Sydenor.Backend.Device.Ant.StrideSpeedAndDistance
{
    /// <summary>
    /// #72.2.1.2 pg60
    /// </summary>
    public class SdmBaseSupplementaryPageValue : SdmBaseDataPageValue
    {
        public readonly double Cadence;
        public readonly SdmSensorLocation SensorLocation;
        public readonly int BatteryLevel;

        public SdmBaseSupplementaryPageValue(byte[] data) : base(data)
        {
            var integer = BitConvertHelper.ToUInt8(data, 3);
            // The fraction is in sixteenths; an Msn value of 8 adds 0.5 to the whole cadence in
            // byte 3.
            var decimals = BitConvertHelper.Msn(data, 4) / 16.0;
            this.Cadence = integer + decimals;

            var flags = data[7];

            // Bits 7–6 of byte 7 give the location and bits 5–4 give the battery status; flags
            // 0b0110_0000 give location 1 and status 2.
            var sensorLocationInt = (flags & (0b1100_0000)) >> 6;
            SensorLocation = (SdmSensorLocation)sensorLocationInt;

            var batteryInt = (flags & (0b0011_0000)) >> 4;
            var batteryStatus = (SdmBatteryStatus)batteryInt;
            // A status with no entry in the map throws KeyNotFoundException from the constructor.
            BatteryLevel = batteryStatusToPercentage[batteryStatus];
        }

        /// <summary>
        /// Shared by all instances and fixed at four statuses mapped to percentages.
        /// </summary>
        static Dictionary<SdmBatteryStatus, int> batteryStatusToPercentage = new Dictionary<SdmBatteryStatus, int>()
        {
            { SdmBatteryStatus.New, 100 },
            { SdmBatteryStatus.Good, 75 },
            { SdmBatteryStatus.OK, 50 },
            { SdmBatteryStatus.Low, 25 }
        };
    }
}
