/*
 * Holds total weight, rolling resistance and wind resistance for a simulation settings packet.
 * Each value is encoded as a scaled unsigned 16-bit integer, and WahooService compares instances
 * to decide whether to resend them.
 */
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Utils.IO;

namespace Sydenor.Backend.Device.Ble.Wahoo
{
    public class SimSettingParams : BaseParams
    {
        public double TotalWeight { get; }
        public double Crr { get; }
        public double Cw { get; }


        /// <summary>
        /// Weight and rolling resistance come from the device environment, while the wind
        /// coefficient comes from the command's parameters.
        /// </summary>
        public SimSettingParams(SimModeParameters parameters, IDeviceEnvironment environment)
            : this(environment.TotalWeight, environment.RollingResistanceCoefficient, parameters.WindResistanceCoefficient)
        {
        }


        public SimSettingParams(double totalWeight, double crr, double cw)
        {
            TotalWeight = totalWeight;
            Crr = crr;
            Cw = cw;
        }


        public override int GetHashCode()
        {
            // The 397 multiplier mixes the three hashes so that swapping values between fields
            // tends to change the result.
            return (((TotalWeight.GetHashCode() * 397) ^ Crr.GetHashCode()) * 397) ^ Cw.GetHashCode();
        }


        protected override byte[] GenerateBytes()
        {
            MemoryStreamWriter writer = new MemoryStreamWriter();

            // These are fixed-point encodings truncated by the cast: weight 85.5 becomes 8550, Crr
            // 0.005 becomes 50 and Cw 0.51 becomes 510.
            writer.Write((ushort)(TotalWeight * 100));
            writer.Write((ushort)(Crr * 10000));
            writer.Write((ushort)(Cw * 1000));

            return writer.GetBytes();
        }
    }
}
