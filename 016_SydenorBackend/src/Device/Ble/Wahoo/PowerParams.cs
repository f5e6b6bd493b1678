/*
 * Holds the power target for a power packet as an unsigned 16-bit value, built from an integer or
 * read from received bytes. WahooFactory puts these bytes after a leading opcode byte.
 */
using Sydenor.Backend.Utils.IO;
using PeldaRia.Maths;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.Wahoo
{
    public class PowerParams : BaseParams
    {
        public ushort Power { get; }


        public PowerParams(int power)
        {
            // The clamp keeps the cast from wrapping: 70000 gives 65535, not 4464, and any
            // negative value gives 0.
            Power = (ushort)VTMath.Clamp(power, 0, ushort.MaxValue);
        }


        public PowerParams(byte[] data)
            : base(data, 2)
        {
            Power = BitConvertHelper.ToUInt16(data, 0);
        }


        public override int GetHashCode()
        {
            return Power.GetHashCode();
        }


        protected override byte[] GenerateBytes()
        {
            MemoryStreamWriter writer = new MemoryStreamWriter();

            writer.Write(Power);

            return writer.GetBytes();
        }
    }
}
