/*
 * Wraps a speed-sensor product page: bytes 1 to 3 go to the heart-rate ProductInfo type, whose
 * ModelNumber, HwNumber and SwNumber SpeedDevice reads.
 */
using Sydenor.Backend.Device.Ant.Common;
using Sydenor.Backend.Device.Ant.HeartRate;

namespace Sydenor.Backend.Device.Ant.Speed
{
    /// <summary>
    /// <see cref="HeartRate.ProductInfo"/> value.
    /// </summary>
    public class SpeedProductInfoPageValue : BaseSpeedPageValue
    {
        /// <summary>
        /// <see cref="HeartRate.ProductInfo"/>
        /// </summary>
        public HeartRate.ProductInfo ProductInfo { get; }

        /// <inheritdoc />
        public SpeedProductInfoPageValue(byte[] data) : base(data)
        {
            this.ProductInfo = new HeartRate.ProductInfo(data[1], data[2], data[3]);
        }
    }
}
