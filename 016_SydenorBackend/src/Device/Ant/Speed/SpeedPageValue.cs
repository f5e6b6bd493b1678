using Sydenor.Backend.Device.Ant.Common;
using Sydenor.Backend.Device.Commands;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.Speed
{
    /// <summary>
    /// Base class for Speed pages.
    /// </summary>
    public abstract class BaseSpeedPageValue : BasePageValue
    {
        #region Parse page
        /// <summary>
        /// Gets the page type.
        /// </summary>
        /// <param name="b">Byte value.</param>
        /// <returns></returns>
        public static SpeedPage ParsePageType(byte b)
        {
            // First byte, ingoring most significant bit
            return (SpeedPage) (byte) (b & 0b0111_1111);
        }

        #endregion

        /// <summary>
        /// Revolution speed status data.
        /// </summary>
        public Revolution SpeedRevolution { get; }
        /// <summary>
        /// The page type.
        /// </summary>
        public SpeedPage Page { get; }

        /// <inheritdoc />
        protected BaseSpeedPageValue(byte[] data) : base(AntDeviceType.SpeedOnly, data)
        {
            // The page type is read from the stored raw data with the top bit masked off, so pages
            // with that bit set or clear map to the same type.
            this.Page = ParsePageType(this.RawData[0]);

            // Every speed page, including the info pages, reads its event time from bytes 4-5 and
            // its count from bytes 6-7.
            this.SpeedRevolution = new Revolution
            {
                RawTime = BitConvertHelper.ToUInt16(data, 4),
                Count = BitConvertHelper.ToUInt16(data, 6)
            };
        }

        /// <inheritdoc />
        public override CommandResponseCode ToDeviceCommandResponseCode()
        {
            return CommandResponseCode.Success;
        }
    }

    /// <summary>
    /// Data page with Speed information.
    /// Use this when battery information isn't available on the device.
    /// </summary>
    public class CommonSpeedPageValue : BaseSpeedPageValue
    {
        /// <inheritdoc />
        public CommonSpeedPageValue(byte[] data) : base(data)
        {
        }
    }

    /// <summary>
    /// Data page with Speed information.
    /// Use this when Speed asks for battery information.
    /// </summary>
    public class SpeedBatteryPageValue : BaseSpeedPageValue
    {
        /// <summary>
        /// Status information about device battery.
        /// </summary>
        public BatteryStatus BatteryStatus { get; }

        /// <inheritdoc />
        public SpeedBatteryPageValue(byte[] data) : base(data)
        {
            // Bytes 2 and 3 feed the battery status; the first argument is passed as null.
            this.BatteryStatus = new BatteryStatus(null, data[2], data[3]);
        }
    }
}
