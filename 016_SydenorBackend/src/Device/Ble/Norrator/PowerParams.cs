/*
 * Holds a target power, clamped to 0–2500 W and compared with a 0.001 W tolerance, so that a new
 * target can be checked against the one last sent.
 */
using System;
using PeldaRia.Maths;

namespace Sydenor.Backend.Device.Ble.Norrator
{
    public class PowerParams : BaseParams
    {
        public const double MinPower = 0.0;
        public const double MaxPower = 2500.0;

        public PowerParams(double power)
        {
            // Example: 3000 becomes 2500 and −5 becomes 0.
            Power = VTMath.Clamp(power, MinPower, MaxPower);
        }

        public double Power { get; }

        public override int GetHashCode()
        {
            return Power.GetHashCode();
        }

        public override bool Equals(BaseParams obj)
        {
            // Values closer than 0.001 count as equal, so 200.0004 and 200.0 match.
            return obj is PowerParams param &&
                   Math.Abs(Power - param.Power) < 0.001f;
        }

        protected override byte[] GenerateBytes()
        {
            using var writer = new Backend.Utils.IO.MemoryStreamWriter();
            writer.Write(Power);
            return writer.GetBytes();
        }
    }
}
