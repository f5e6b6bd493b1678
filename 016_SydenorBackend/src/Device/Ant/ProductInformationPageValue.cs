using System.Globalization;
using Sydenor.Backend.Device.Commands;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant
{
    /// <summary>
    /// Device common data page: Product Information.
    /// </summary>
    public class ProductInformationPageValue : BaseAntPlusPageValue
    {
        private const uint InvalidSerialNumber = 0xFFFFFFFF;
        private const uint InvalidSupplementalSwRevision = 0xFF;

        /// <summary>
        /// Byte 2 is the supplemental revision, byte 3 the main revision and bytes 4-7 the serial.
        /// </summary>
        public ProductInformationPageValue(AntDeviceType deviceType, byte[] data) : base(deviceType, data)
        {
            CheckPage(AntPlusCommonPage.ProductInformation0X51);
            // - Supplemental Software Revision may be omitted with the value of 0xFF.
            var supplemental = BitConvertHelper.ToUInt8(data, 2);
            // - Main Software Revision is required.
            var main = BitConvertHelper.ToUInt8(data, 3);
            // - Revision numbers (versions) in x.yz format, where: x, y and z are decimals 0 through 9.
            SwRevision = supplemental == InvalidSupplementalSwRevision
                ? (main / 10.0).ToString("F1", CultureInfo.InvariantCulture)
                : ((main * 100 + supplemental) / 1000.0).ToString("F3", CultureInfo.InvariantCulture);
            // - Serial Number is required.
            var serial = BitConvertHelper.ToUInt32(data, 4);
            // 0xFFFFFFFF means no serial, leaving SerialNumber null.
            if (serial != InvalidSerialNumber)
            {
                SerialNumber = serial;
            }
        }

        public string SwRevision { get; }

        public uint? SerialNumber { get; }

        public override CommandResponseCode ToDeviceCommandResponseCode() => CommandResponseCode.Success;
    }
}
