/*
 * Holds a sim-mode slope and user weight and converts them to and from a 4-byte field of two
 * signed 16-bit integers: weight in hundredths of a kilogram, then slope in thousandths.
 */
using Sydenor.Backend.Utils.IO;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.CycleOps
{
    public class SlopeParams : BaseParams
    {
        public double Slope { get; }
        public double UserWeight { get; }

        public SlopeParams(double targetSlope, double userWeight)
        {
            Slope = targetSlope;
            UserWeight = userWeight;
        }

        public SlopeParams(byte[] data) : base(data, 4)
        {
            // For example, stored values 7500 and 2500 decode to 75.0 kg and a slope of 2.5.
            UserWeight = BitConvertHelper.ToInt16(data, 0) / 100.0;
            Slope = BitConvertHelper.ToInt16(data, 2) / 1000.0;
        }

        public override int GetHashCode()
        {
            // The 397 multiplier mixes both fields so that swapped values hash differently.
            return (Slope.GetHashCode() * 397) ^ UserWeight.GetHashCode();
        }

        protected override byte[] GenerateBytes()
        {
            // Casting truncates toward zero, so 75.239 kg is sent as 7523 and a slope of -1.2345
            // as -1234. The 16-bit fields hold weights up to 327.67 and slopes within ±32.767.
            var userWeight = (short)(UserWeight * 100);
            var slope = (short)(Slope * 1000);

            var stream = new MemoryStreamWriter();
            stream.Write(userWeight);
            stream.Write(slope);
            return stream.GetBytes();
        }
    }
}
