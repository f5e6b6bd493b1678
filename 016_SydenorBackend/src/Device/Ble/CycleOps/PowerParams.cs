/*
 * Holds a power target for the CycleOps control point, clamped to a signed 16-bit range, and
 * converts it to and from a 4-byte field: two bytes of power, then two zero bytes.
 */
using Sydenor.Backend.Utils.IO;
using PeldaRia.Maths;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.CycleOps
{
    public class PowerParams : BaseParams
    {
        public short Power { get; }

        // Power: -32768 to 32767 Watts
        public PowerParams(int power)
        {
            // Out-of-range requests saturate rather than wrap, so 40000 W becomes 32767.
            Power = (short)VTMath.Clamp(power, short.MinValue, short.MaxValue);
        }

        public PowerParams(byte[] data) : base(data, 4)
        {
            // Only the first two bytes are read; the two padding bytes are ignored.
            Power = BitConvertHelper.ToInt16(data, 0);
        }

        public override int GetHashCode()
        {
            // The hash depends only on Power, the single value carried.
            return Power.GetHashCode();
        }

        protected override byte[] GenerateBytes()
        {
            var stream = new MemoryStreamWriter();
            stream.Write(Power);
            stream.Write((byte)0x00);
            stream.Write((byte)0x00);
            return stream.GetBytes();
        }
    }
}
