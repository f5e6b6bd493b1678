/*
 * Holds simulation slope and rolling resistance, each clamped to its range. Converts them to and
 * from a 7-byte payload: four invalid-marker bytes, a 16-bit offset slope, then a rolling
 * resistance byte.
 */
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Utils.IO;
using PeldaRia.Maths;
using PeldaRia.Utils;
using System;

namespace Sydenor.Backend.Device.Ant.FitnessEquipment
{
    public class TrackParams : BaseParams
    {
        private const int SlopeMin = -200;

        private const int SlopeMax = 200;

        private const double SlopeResolution = 0.01;

        private const double SlopeOffset = 200;

        /// <summary>
        /// Rolling resistance steps of 0.00005; at CrrMax 0.0127 the raw value is 254, so it fits
        /// in one byte.
        /// </summary>
        private readonly double crrResolution = 5 * (Math.Pow(10, -5));

        private const double CrrMin = 0.0000;

        private const double CrrMax = 0.0127;

        public double Slope { get; }

        public double Crr { get; }

        public TrackParams(SimModeParameters parameters, IDeviceEnvironment deviceEnvironment) : this(parameters.Slope, deviceEnvironment.RollingResistanceCoefficient)
        {
        }

        public TrackParams(double targetSlope, double crr)
        {
            // The incoming slope is multiplied by 100 before clamping to -200..200, matching the
            // units produced when decoding the payload; 0.05 becomes 5.
            Slope = VTMath.Clamp(targetSlope * 100.0, SlopeMin, SlopeMax);

            Crr = VTMath.Clamp(crr, CrrMin, CrrMax);
        }

        public TrackParams(byte[] data) : base(data, 7)
        {
            Slope = (BitConvertHelper.ToUInt16(data, 4) * SlopeResolution) - SlopeOffset;
            Crr = BitConvertHelper.ToUInt8(data, 6) * crrResolution;
        }

        protected override byte[] GenerateBytes()
        {
            // The offset keeps the wire value unsigned: a slope of 5 becomes (5 + 200) / 0.01 =
            // 20500, and the clamp limits map to 0..40000, inside ushort range. Crr 0.004 becomes
            // 80.
            var slope = Math.Round((Slope + SlopeOffset) / SlopeResolution);
            var crr = Math.Round(Crr / crrResolution);

            var writer = new MemoryStreamWriter();

            writer.Write(InvalidByteValue);
            writer.Write(InvalidByteValue);
            writer.Write(InvalidByteValue);
            writer.Write(InvalidByteValue);
            writer.Write((ushort)slope);
            writer.Write((byte)crr);

            return writer.GetBytes();
        }

        public override int GetHashCode()
        {
            return (Slope.GetHashCode() * 397) ^ Crr.GetHashCode();
        }
    }
}
