/*
 * Holds rider and bike weight at 0.01 resolution. Values are either clamped from numbers or
 * decoded from four bytes as two 16-bit fields, and they are encoded back into the same four-byte
 * layout.
 */
namespace Sydenor.Backend.Device.Ble.StagesCycling
{
    using System;
    using Utils.IO;
    using global::PeldaRia.Maths;
    using global::PeldaRia.Utils;

    public class SystemWeightParams : BaseParams {
        private const double RiderWeightMin = 0;
        /// <summary>
        /// 655.35 is 65535 × 0.01, the largest value a UInt16 field holds at this resolution.
        /// </summary>
        private const double RiderWeightMax = 655.35;
        private const double BikeWeightMin = 0;
        private const double BikeWeightMax = 655.35;
        private const double WeightResolution = 0.01;
        
        public double RiderWeight { get; }
        public double BikeWeight { get; }
        
        public SystemWeightParams(IDeviceEnvironment environment) : this(environment.UserWeight, environment.BikeWeight) {
        }
        
        public SystemWeightParams(double userWeight, double bikeWeight) {
            // Clamping keeps the later division and cast to UInt16 in range; for example, 700
            // becomes 655.35, and -5 becomes 0.
            RiderWeight = VTMath.Clamp(userWeight, RiderWeightMin, RiderWeightMax);
            BikeWeight = VTMath.Clamp(bikeWeight, BikeWeightMin, BikeWeightMax);
        }

        public SystemWeightParams(byte[] data) : base(data, 4) {
            // Rider weight is read from bytes 0–1 and bike weight from bytes 2–3; a raw 7500
            // becomes 75.00.
            RiderWeight = BitConvertHelper.ToUInt16(data, 0) * WeightResolution;
            BikeWeight = BitConvertHelper.ToUInt16(data, 2) * WeightResolution;
        }

        public override int GetHashCode() {
            // The hash combines both weights, with 397 spreading the rider weight's hash before
            // the XOR.
            return (RiderWeight.GetHashCode() * 397) ^ BikeWeight.GetHashCode();
        }

        protected override byte[] GenerateBytes() {
            MemoryStreamWriter writer = new MemoryStreamWriter();
            // Dividing by 0.01 can land just short of an integer, so rounding instead of
            // truncating keeps a weight like 75.3 encoded as 7530.
            writer.Write((UInt16) Math.Round(RiderWeight / WeightResolution));
            writer.Write((UInt16) Math.Round(BikeWeight / WeightResolution));
            return writer.GetBytes();
        }
    }
}
