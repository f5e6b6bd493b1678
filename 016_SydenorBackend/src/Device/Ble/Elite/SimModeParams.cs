/*
 * Holds simulation-mode inputs for an Elite trainer and encodes them as a payload. The payload is
 * a 16-bit slope followed by one byte each for rolling resistance, wind resistance, wind speed and
 * drafting. Values are stored in physical units when the object is built. They are converted to
 * raw units, and clamped to the listed ranges, only when the bytes are generated.
 */
using PeldaRia.Maths;
using PeldaRia.Utils.Units;

namespace Sydenor.Backend.Device.Ble.Elite
{
	public class SimModeParams : BaseParams
	{
		// Slope Value (min, max, resolution)
		public const ushort MinRawSlope = 0x0000;
		/// <summary>
		/// 0xafc8 is 45000, which with the +200 offset and 0.01 resolution is a slope of 250
		/// percent; raw 0 is -200 percent.
		/// </summary>
		public const ushort MaxRawSlope = 0xafc8;
		public const double SlopeResolutionPercent = 0.01;
		public double Slope { get; }

		// Rolling Resistance Coefficient(min, max, resolution)
		public const ushort MinRawCrr = 0x00;
		public const ushort MaxRawCrr = 0x7f;
		public const double CrrResolution = 0.00005;
		public double RollingResistanceCoefficient { get; }

		// Wind Resistance Coefficient(min, max, resolution)
		public const ushort MinRawCw = 0x00;
		public const ushort MaxRawCw = 0xba;
		public const double CwResolution = 0.01;
		public double WindResistanceCoefficient { get; }

		// Wind Speed Coefficient (min, max, resolution)
		public const ushort MinRawWindSpeed = 0x00;
		public const ushort MaxRawWindSpeed = 0xfe;
		public const double WindResolutionKmh = 1;
		public double WindSpeed { get; }

		// Drafting Factor (min, max, resolution)
		public const ushort MinRawDf = 0x00;
		public const ushort MaxRawDf = 0x64;
		public const double DfResolution = 0.01;
		public const double NoDrafting = 1;
		public double DraftingFactor { get; }

		/// <summary>
		/// Slope and wind resistance come from the command, rolling resistance and wind speed come
		/// from the environment, and drafting is turned off.
		/// </summary>
		public SimModeParams(Commands.SimModeParameters parameters, IDeviceEnvironment environment)
			: this(parameters.Slope, environment.RollingResistanceCoefficient, parameters.WindResistanceCoefficient,
				 environment.WindSpeed, NoDrafting)
		{
		}

		public SimModeParams(double slope, double rollingResistanceCoefficient, double windResistanceCoefficient,
								double windSpeed, double draftingFactor)
		{
			// Stored as percent, e.g. a slope of 0.05 becomes 5.
			Slope = slope * 100;
			RollingResistanceCoefficient = rollingResistanceCoefficient;
			WindResistanceCoefficient = windResistanceCoefficient;
			// Stored in km/h, e.g. 2 m/s becomes 7.2.
			WindSpeed = UnitConverter.ConvertSpeed(windSpeed, Unit.MeterPerSecond, Unit.KilometersPerHour);
			DraftingFactor = draftingFactor;
		}

		protected override byte[] GenerateBytes()
		{
			// Each value is clamped as a double and then truncated by the cast. For example, slope
			// 5 gives (5 + 200) / 0.01 = 20500, and wind speed 7.2 gives 134.2, which is written
			// as 134.
			var slopeRaw = (ushort)((Slope + 200) / SlopeResolutionPercent).Clamp(MinRawSlope, MaxRawSlope);
			var crrRaw = (byte)(RollingResistanceCoefficient / CrrResolution).Clamp(MinRawCrr, MaxRawCrr);
			var cwRaw = (byte)(WindResistanceCoefficient / CwResolution).Clamp(MinRawCw, MaxRawCw);
			var windSpeedRaw = (byte)(WindSpeed + 127).Clamp(MinRawWindSpeed, MaxRawWindSpeed);
			var draftingRaw = (byte)(DraftingFactor / DfResolution).Clamp(MinRawDf, MaxRawDf);

			var writer = new Utils.IO.MemoryStreamWriter();
			writer.Write(slopeRaw);
			writer.Write(crrRaw);
			writer.Write(cwRaw);
			writer.Write(windSpeedRaw);
			writer.Write(draftingRaw);

			return writer.GetBytes();
		}

		public override int GetHashCode()
		{
			// Combines all five stored values by repeated multiply-by-397 and XOR; unchecked lets
			// the multiplication wrap instead of throwing.
			unchecked
			{
				var hashCode = WindSpeed.GetHashCode();
				hashCode = (hashCode * 397) ^ Slope.GetHashCode();
				hashCode = (hashCode * 397) ^ RollingResistanceCoefficient.GetHashCode();
				hashCode = (hashCode * 397) ^ WindResistanceCoefficient.GetHashCode();
				hashCode = (hashCode * 397) ^ DraftingFactor.GetHashCode();
				return hashCode;
			}
		}
	}
}
