/*
 * Holds a target power as an unsigned 16-bit value, built from an integer or parsed from the first
 * bytes of received data, and written back out through a stream writer.
 */
using PeldaRia.Maths;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.TechnoGym
{
    public class PowerParams : BaseParams
    {
        public ushort Power { get; }


        public PowerParams(int power)
        {
            // Clamping before the cast stops out-of-range values from wrapping: -5 becomes 0, and
            // 70000 becomes 65535 rather than 4464.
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
            var writer = new Backend.Utils.IO.MemoryStreamWriter();

            writer.Write(Power);

            return writer.GetBytes();
        }
    }
}
