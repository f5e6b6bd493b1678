/*
 * Builds the total system weight sent to a Wattbike as a simulation parameter and serialises it as
 * a single 32-bit float. The environment constructor only forwards the user and bike weights to
 * the numeric one.
 */
using Sydenor.Backend.Utils.IO;

namespace Sydenor.Backend.Device.Ble.Wattbike
{
    public class SystemWeightParams : BaseParams
    {
        private const float DefaultWattbikeBikeWeight = 7F;

        public double TotalWeight { get; }

        public SystemWeightParams(IDeviceEnvironment environment)
            : this(environment.UserWeight, environment.BikeWeight)
        {
        }

        public SystemWeightParams(double userWeight, double bikeWeight)
        {
            // The constant 7 is subtracted from the sum, e.g. user 75 and bike 10 give 78.
            TotalWeight = userWeight + bikeWeight - DefaultWattbikeBikeWeight;
        }

        public override int GetHashCode()
        {
            return TotalWeight.GetHashCode();
        }

        protected override byte[] GenerateBytes()
        {
            using (var writer = new MemoryStreamWriter())
            {
                writer.Write((float)TotalWeight);
                return writer.GetBytes();
            }
        }
    }
}
