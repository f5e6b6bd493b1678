/*
 * Rounds the unit-converted limits and default of a double range to a fixed number of decimal
 * places, nudging the minimum up and the maximum down.
 */
using System;
using PeldaRia.Utils.Units;

namespace Sydenor.Backend.Utils
{
	public class DoubleMinMaxDefault : ConvertibleMinMaxDefault<double>
	{
		private readonly int decimalPlaces;

		public DoubleMinMaxDefault(double min, double max, double def, Func<double, Unit, Unit, double> convertFunction, Unit metricUnit, Unit englishUnit, int decimalPlaces = 0)
			: base(min, max, def, convertFunction, metricUnit, englishUnit)
		{
			this.decimalPlaces = decimalPlaces;
		}

		public override double GetMin(UnitSystem unitSystem = UnitSystem.Metric)
		{
			// Adding half a step before rounding pushes the minimum up: base 4.93 with one place
			// becomes 4.98, then rounds to 5.0; GetMax subtracts the half step so the maximum
			// rounds down.
			return Math.Round(base.GetMin(unitSystem) + 0.5 / Math.Pow(10, decimalPlaces), decimalPlaces);
		}

		public override double GetMax(UnitSystem unitSystem = UnitSystem.Metric)
		{
			return Math.Round(base.GetMax(unitSystem) - 0.5 / Math.Pow(10, decimalPlaces), decimalPlaces);
		}

		public override double GetDefault(UnitSystem unitSystem = UnitSystem.Metric)
		{
			return Math.Round(base.GetDefault(unitSystem), decimalPlaces);
		}
	}
}
