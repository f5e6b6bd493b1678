/*
 * Reads byte 1 as the manufacturer id and bytes 2–3 as a 16-bit serial. Manufacturer turns the id
 * into display text through an extension method.
 */
using Sydenor.Backend.Device.Ant.Extensions;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.Cadence
{
    public class CadenceManufacturerPageValue : BaseCadencePageValue
    {
        public ManufacturerId RawManufacturerId { get; }
        public ushort SerialNumber { get; }
        public string Manufacturer => RawManufacturerId.ManufacturerToString();

        public CadenceManufacturerPageValue(byte[] data) : base(data)
        {
            RawManufacturerId = (ManufacturerId)data[1];
            SerialNumber = BitConvertHelper.ToUInt16(data, 2);
        }
    }
}
