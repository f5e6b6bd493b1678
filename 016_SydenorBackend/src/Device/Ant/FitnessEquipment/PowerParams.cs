/*
 * Holds a target power in watts, clamped to 0..4000, and converts it to and from a 7-byte payload:
 * five invalid-marker bytes, then the power in quarter-watt units.
 */
using Sydenor.Backend.Utils.IO;
using PeldaRia.Maths;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.FitnessEquipment
{
    public class PowerParams : BaseParams
    {
        private const int PowerMin = 0;

        private const int PowerMax = 4000;

        private const double PowerResolution = 0.25;

        public short Power { get; }

        public PowerParams(int power)
        {
            Power = (short) VTMath.Clamp(power, PowerMin, PowerMax);
        }

        public PowerParams(byte[] data) : base(data, 7)
        {
            // Reads the 16-bit value at byte 5 and scales it by 0.25: raw 1000 gives 250 W.
            Power = (short) (BitConvertHelper.ToInt16(data, 5) * PowerResolution);
        }

        public override int GetHashCode()
        {
            return Power.GetHashCode();
        }

        protected override byte[] GenerateBytes()
        {
            var writer = new MemoryStreamWriter();

            writer.Write(InvalidByteValue);
            writer.Write(InvalidByteValue);
            writer.Write(InvalidByteValue);
            writer.Write(InvalidByteValue);
            writer.Write(InvalidByteValue);
            // 250 W is written as 1000; the 4000 W ceiling becomes 16000, which fits in a short.
            writer.Write((short) (Power / PowerResolution));

            return writer.GetBytes();
        }
    }
}
