/*
 * Decodes the common ANT+ Manufacturer Identification page (0x50). It checks the page number and
 * then reads the hardware revision, manufacturer id and model number at fixed offsets.
 */
using Sydenor.Backend.Device.Commands;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant
{
    /// <summary>
    /// Device common data page: Manufacturer ID
    /// </summary>
    public class ManufacturerIdentificationPageValue : BaseAntPlusPageValue
    {
        public ManufacturerIdentificationPageValue(AntDeviceType deviceType, byte[] data) : base(deviceType, data)
        {
            // Runs after the base constructor, so the 8-byte length is already checked; a payload
            // with a different page byte throws ArgumentException.
            CheckPage(AntPlusCommonPage.ManufacturerIdentification0X50);
            RawHwRevision = BitConvertHelper.ToUInt8(data, 3);
            RawManufacturerId = (ManufacturerId) BitConvertHelper.ToUInt16(data, 4);
            // Bytes 4–5 hold the manufacturer and bytes 6–7 the model, each read as a UInt16 by
            // BitConvertHelper.
            RawModelNumber = BitConvertHelper.ToUInt16(data, 6);
        }

        public byte RawHwRevision { get; }

        public ManufacturerId RawManufacturerId { get; }

        public ushort RawModelNumber { get; }

        public override CommandResponseCode ToDeviceCommandResponseCode() => CommandResponseCode.Success;

        /// <summary>
        /// Mixes the three fields with the multiplier 397; Equals is not overridden here.
        /// </summary>
        public override int GetHashCode() =>
            (((this.RawHwRevision.GetHashCode() * 397) ^ (int) this.RawManufacturerId) * 397) ^
            RawModelNumber.GetHashCode();
    }
}
