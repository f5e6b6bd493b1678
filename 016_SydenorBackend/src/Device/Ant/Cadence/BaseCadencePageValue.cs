/*
 * Decodes the part shared by every cadence-only sensor page: the page number from the first byte
 * and a time/count pair from bytes 4 to 7, kept as a Revolution. Subclasses add their
 * page-specific fields on top.
 */
namespace Sydenor.Backend.Device.Ant.Cadence
{
    using Backend.Device.Commands;
    using Common;
    using global::PeldaRia.Utils;

    public abstract class BaseCadencePageValue : BasePageValue
    {
        public static CadencePage ParsePageType(byte b)
        {
            // Example: a first byte of 0x84 maps to page 0x04.
            return (CadencePage)(b & 0x7F); // lower 7 bits
        }

        public Revolution CadenceRevolution { get; }

        public CadencePage Page { get; }

        protected BaseCadencePageValue(byte[] data)
            : base(AntDeviceType.CadenceOnly, data)
        {
            Page = ParsePageType(RawData[0]);
            CadenceRevolution = new Revolution
            {
                RawTime = BitConvertHelper.ToUInt16(data, 4),
                Count = BitConvertHelper.ToUInt16(data, 6)
            };
        }

        public override CommandResponseCode ToDeviceCommandResponseCode()
        {
            return CommandResponseCode.Success;
        }
    }
}
