using Sydenor.Backend.Device.Ant.Common;
using Sydenor.Backend.Device.Ant.Extensions;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.Speed
{
    /// <summary>
    /// Manufacturer data value.
    /// </summary>
    public class SpeedManufacturerPageValue : BaseSpeedPageValue
    {
        /// <summary>
        /// Manufacturer.
        /// </summary>
        public ManufacturerId RawManufacturerId { get; }

        /// <summary>
        /// Unique 16-bit device identifier.
        /// </summary>
        public ushort SerialNumber { get; }

        /// <summary>
        /// Manufacturer.
        /// </summary>
        public string Manufacturer => this.RawManufacturerId.ManufacturerToString();

        /// <inheritdoc />
        public SpeedManufacturerPageValue(byte[] data) : base(data)
        {
            // Byte 1 holds the manufacturer id and bytes 2-3 the 16-bit serial.
            this.RawManufacturerId = (ManufacturerId) data[1];
            this.SerialNumber = BitConvertHelper.ToUInt16(data, 2);
        }
    }
}
