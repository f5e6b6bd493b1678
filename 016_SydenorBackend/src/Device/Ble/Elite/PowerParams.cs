/*
 * Holds a target power clamped to 0–4000 and turns it into its byte form for writing; the hash
 * depends only on the power.
 */
using PeldaRia.Maths;
using Sydenor.Backend.Utils.IO;

namespace Sydenor.Backend.Device.Ble.Elite
{
    public class PowerParams : BaseParams
    {
        public const ushort MinPower = 0;
        public const ushort MaxPower = 4000;
        public ushort Power { get; }

        public PowerParams(int power)
        {
            // Clamping before the cast keeps the value within ushort: -50 becomes 0 and 5000
            // becomes 4000.
            Power = (ushort) VTMath.Clamp(power, MinPower, MaxPower);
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
