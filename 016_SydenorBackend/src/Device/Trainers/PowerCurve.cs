/*
 * Turns a speed in km/h into power by evaluating a polynomial whose coefficients run from the
 * constant term upward.
 */
using System;
using PeldaRia.Utils.Units;

namespace Sydenor.Backend.Device.Trainers
{
	public class PowerCurve
	{
		private double[] coefficients;

		public PowerCurve(double[] coefficients)
		{
			this.coefficients = coefficients;
		}
		
		public double GetPower(double speed)
		{
			if (Double.IsNaN(speed) || Double.IsInfinity(speed))
			{
				return Double.NaN;
			}
			// Coefficients apply to m/s. For example, coefficients [0, 10] at 36 km/h give 10 m/s,
			// so 10 × 10 = 100. Empty coefficients give 0.
			speed = UnitConverter.ConvertSpeed(speed, Unit.KilometersPerHour, Unit.MetersPerSecond);

			double power = 0;
			for (int i = 0; i < coefficients.Length; i++)
			{
				power += Math.Pow(speed, i) * coefficients[i];
			}
			return power;
		}
	}
}
