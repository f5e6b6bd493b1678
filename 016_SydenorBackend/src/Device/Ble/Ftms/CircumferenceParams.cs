/*
 * Holds a wheel circumference stored on the wire as an unsigned 16-bit count of tenths. It can be
 * built from a double or from received bytes, and GenerateBytes turns it back into two bytes.
 */
using Sydenor.Backend.Utils.IO;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.Ftms
{
    public class CircumferenceParams : BaseParams
    {
        public double Circumference { get; }
        
        public CircumferenceParams(double circumference)
        {
            Circumference = circumference;
        }
        
        public CircumferenceParams(byte[] data) : base(data, 2)
        {
            // Reads the first two bytes as an unsigned 16-bit value and divides by ten, so a raw
            // 20965 becomes 2096.5.
            Circumference = BitConvertHelper.ToUInt16(data, 0) / 10.0;
        }

        public override int GetHashCode()
        {
            // Hashes only the circumference, so two instances with the same value hash alike.
            return Circumference.GetHashCode();
        }
        
        protected override byte[] GenerateBytes()
        {
            MemoryStreamWriter writer = new MemoryStreamWriter();
            // Scales back to tenths, so 2105.5 is written as 21055. The value is written as a
            // 16-bit unsigned integer.
            writer.Write((ushort)System.Math.Round(Circumference * 10));
            return writer.GetBytes();
        }
    }

}
