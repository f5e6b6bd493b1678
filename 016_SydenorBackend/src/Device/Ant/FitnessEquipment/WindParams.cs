/*
 * Holds the wind resistance settings of a fitness equipment simulation command and converts them
 * to and from a seven-byte payload. Values built in code are clamped into range. Values parsed
 * from bytes are taken as given, with 0xFF in a field meaning not set. GenerateBytes writes four
 * 0xFF bytes before the three fields, so they sit at offsets 4, 5 and 6, where the byte
 * constructor reads them.
 */
namespace Sydenor.Backend.Device.Ant.FitnessEquipment
{
    using System;
    using Backend.Device.Commands;
    using global::PeldaRia.Maths;
    using global::PeldaRia.Utils;
    using global::PeldaRia.Utils.Units;
    using Utils.IO;

    public class WindParams : BaseParams
    {
        private const double CwMin = 0.0;         // 0.0 kg/m
        private const double CwMax = 1.86;        // 1.86 kg/m
        private const double CwResolution = 0.01; // 0.01 kg/m

        private const int WsMin = -0x7F; // -127 dec
        private const int WsMax = 0x7F;  // 127 dec
        private const int WsOffset = 0x7F; // 127 dec

        private const double DfMin = 0.0;         // 0%
        private const double DfMax = 1.0;         // 100%
        private const double DfResolution = 0.01; // 0.01

        private const double DfDefault = 1.0; // 100%

        public const int DefaultValue = 0xFF; // 255 dec

        public double Cw { get; }

        public int? Ws { get; }

        public double? Df { get; }

        /// <summary>
        /// Takes Cw from the simulation parameters and Ws from the environment's wind speed,
        /// converted from m/s to km/h and rounded to whole numbers. Df is fixed at 1.0.
        /// </summary>
        public WindParams(SimModeParameters parameters, IDeviceEnvironment deviceEnvironment)
            : this(
                parameters.WindResistanceCoefficient,
                (int)Math.Round(UnitConverter.ConvertSpeed(deviceEnvironment.WindSpeed, Unit.MetersPerSecond, Unit.KilometersPerHour)),
                DfDefault
            )
        {
        }

        /// <summary>
        /// Clamps each value, so ws 200 becomes 127. A null ws or df stays null and is later
        /// encoded as 0xFF.
        /// </summary>
        public WindParams(double cw, int? ws = null, double? df = null)
        {
            Cw = VTMath.Clamp(cw, CwMin, CwMax);
            if (ws != null)
            {
                Ws = VTMath.Clamp(ws.Value, WsMin, WsMax);
            }
            if (df != null)
            {
                Df = VTMath.Clamp(df.Value, DfMin, DfMax);
            }
        }

        public WindParams(byte[] data)
            : base(data, 7)
        {
            var t = BitConvertHelper.ToUInt8(data, 4);
            if (t != DefaultValue)
            {
                Cw = t * CwResolution;
            }
            t = BitConvertHelper.ToUInt8(data, 5);
            if (t != DefaultValue)
            {
                // Bytes carry Ws offset by 127, so 100 decodes to −27. Cw is not nullable and
                // stays 0 when its byte is 0xFF.
                Ws = t - WsOffset;
            }
            t = BitConvertHelper.ToUInt8(data, 6);
            if (t != DefaultValue)
            {
                Df = t * DfResolution;
            }
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = Cw.GetHashCode();
                // unchecked lets the multiply by 397 wrap instead of throwing in checked builds.
                hashCode = (hashCode * 397) ^ Ws.GetHashCode();
                hashCode = (hashCode * 397) ^ Df.GetHashCode();
                return hashCode;
            }
        }

        protected override byte[] GenerateBytes()
        {
            // Encoding inverts the parse. Example: Cw 0.51 gives 51, Ws −27 gives 100 and Df 1.0
            // gives 100. A null Ws or Df is written as 0xFF.
            var cw = Math.Round(Cw / CwResolution);
            var ws = Ws == null ? DefaultValue : (Ws + WsOffset);
            var df = Df == null ? DefaultValue : Math.Round(Df.Value / DfResolution);

            var data = new MemoryStreamWriter();
            data.Write((byte)DefaultValue);
            data.Write((byte)DefaultValue);
            data.Write((byte)DefaultValue);
            data.Write((byte)DefaultValue);
            data.Write((byte)cw);
            data.Write((byte)ws.Value);
            data.Write((byte)df);

            return data.GetBytes();
        }
    }
}
