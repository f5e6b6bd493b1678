/*
 * Converts between doubles and the 6-byte simulation payload. One constructor combines sim mode
 * and environment values, one clamps raw values, and one decodes bytes. GenerateBytes scales,
 * rounds and writes the values in field order. Decoding and GenerateBytes use the same scales, so
 * decoding bytes and writing them again gives the same bytes.
 */
using System;
using PeldaRia.Maths;
using PeldaRia.Utils;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Utils.IO;

namespace Sydenor.Backend.Device.Ble.Ftms
{
    /// <summary>
    /// Indoor bike simulation parameters, 6 bytes: wind speed (sint16, 0.001 m/s), grade (sint16,
    /// 0.01 %), rolling resistance coefficient (uint8, 0.0001) and wind resistance coefficient
    /// (uint8, 0.01 kg/m). Slope is a fraction, as in SimModeParameters (0.05 is a 5 % grade).
    /// </summary>
    public class SlopeParams : BaseParams
    {
        /// <summary>
        /// The unit is 0.001 m/s: 2.5 m/s encodes as 2500.
        /// </summary>
        private const double WindSpeedScale = 1000.0;
        /// <summary>
        /// Slope is a fraction, so 0.01 % is 0.0001 of it: 0.05 (5 %) encodes as 500.
        /// </summary>
        private const double GradeScale = 10000.0;
        /// <summary>
        /// The unit is 0.0001: a coefficient of 0.004 encodes as 40, and the largest value is
        /// 0.0255.
        /// </summary>
        private const double CrrScale = 10000.0;
        /// <summary>
        /// The unit is 0.01 kg/m: 0.51 encodes as 51, and the largest value is 2.55.
        /// </summary>
        private const double CwScale = 100.0;

        public double WindSpeed { get; }
        public double Slope { get; }
        public double RollingResistanceCoefficient { get; }
        public double WindResistanceCoefficient { get; }

        /// <summary>
        /// Wind speed and rolling resistance come from the device environment; slope and wind
        /// resistance come from the sim mode parameters.
        /// </summary>
        public SlopeParams(SimModeParameters parameters, IDeviceEnvironment settings)
            : this(settings.WindSpeed, parameters.Slope, settings.RollingResistanceCoefficient,
                parameters.WindResistanceCoefficient)
        {
        }

        public SlopeParams(double windSpeed, double slope, double rollingResistanceCoefficient,
            double windResistanceCoefficient)
        {
            // Each value is kept within what its field can carry.
            WindSpeed = VTMath.Clamp(windSpeed, short.MinValue / WindSpeedScale, short.MaxValue / WindSpeedScale);
            // Slope stays within -3.2768 to 3.2767, about ±327 %.
            Slope = VTMath.Clamp(slope, short.MinValue / GradeScale, short.MaxValue / GradeScale);
            RollingResistanceCoefficient = VTMath.Clamp(rollingResistanceCoefficient, 0, byte.MaxValue / CrrScale);
            WindResistanceCoefficient = VTMath.Clamp(windResistanceCoefficient, 0, byte.MaxValue / CwScale);
        }

        public SlopeParams(byte[] data) : base(data, 6)
        {
            WindSpeed = BitConvertHelper.ToInt16(data, 0) / WindSpeedScale;
            Slope = BitConvertHelper.ToInt16(data, 2) / GradeScale;
            RollingResistanceCoefficient = BitConvertHelper.ToUInt8(data, 4) / CrrScale;
            WindResistanceCoefficient = BitConvertHelper.ToUInt8(data, 5) / CwScale;
        }

        public override int GetHashCode()
        {
            return (((Slope.GetHashCode() * 397) ^ WindSpeed.GetHashCode()) * 397
                    ^ RollingResistanceCoefficient.GetHashCode()) * 397 ^ WindResistanceCoefficient.GetHashCode();
        }

        protected override byte[] GenerateBytes()
        {
            var writer = new MemoryStreamWriter();
            writer.Write((short)Math.Round(WindSpeed * WindSpeedScale));
            // Rounding before the cast keeps float error from losing a unit: a scaled 122.9999999
            // would cast to 122 but rounds to 123.
            writer.Write((short)Math.Round(Slope * GradeScale));
            writer.Write((byte)Math.Round(RollingResistanceCoefficient * CrrScale));
            writer.Write((byte)Math.Round(WindResistanceCoefficient * CwScale));
            return writer.GetBytes();
        }
    }
}
