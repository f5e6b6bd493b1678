/*
 * Holds a slope target limited to -1 through 0.9999 and converts it to and from an unsigned 16-bit
 * value offset by 32768. A raw value of 32768 means flat ground.
 */
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Utils.IO;
using PeldaRia.Maths;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.Wahoo
{
    public class SlopeParams : BaseParams
    {
        private const double SlopeMin = -1;
        private const double SlopeMax = 0.9999;

        public double Slope { get; }


        public SlopeParams(SimModeParameters parameters)
            : this(parameters.Slope)
        {
        }


        /// <summary>
        /// Out-of-range targets are pinned to the limits, so -2 is stored as -1 and 1.5 as 0.9999.
        /// </summary>
        public SlopeParams(double targetSlope)
        {
            if (targetSlope < SlopeMin)
            {
                targetSlope = SlopeMin;
            }

            if (targetSlope > SlopeMax)
            {
                targetSlope = SlopeMax;
            }

            Slope = targetSlope;
        }


        public SlopeParams(byte[] data)
            : base(data, 2)
        {
            // Decoding reverses the offset: raw 34406 gives 34406/32768 - 1, about 0.04999, and
            // raw 0 gives -1. Raw 65535 decodes to about 0.99997, which is above SlopeMax.
            Slope = BitConvertHelper.ToUInt16(data, 0) / 32768.0 - 1;
        }


        public override int GetHashCode()
        {
            return Slope.GetHashCode();
        }


        protected override byte[] GenerateBytes()
        {
            // The clamp is still needed for values decoded from bytes. Keeping the top at 0.9999
            // holds the result under 65536: 1.9999 × 32768 gives 65532, and 0.05 encodes as 34406.
            ushort slope = (ushort)((VTMath.Clamp(Slope, SlopeMin, SlopeMax) + 1) * 32768);

            MemoryStreamWriter writer = new MemoryStreamWriter();

            writer.Write(slope);

            return writer.GetBytes();
        }
    }
}
