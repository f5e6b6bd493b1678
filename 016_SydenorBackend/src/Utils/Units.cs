/*
 * Turns raw measurements into display strings. Input is in base units: meters, joules, kcal,
 * meters per second, kilograms, watts, bytes, minutes per kilometer and seconds. Each quantity has
 * a Parts method that converts the value into a metric or imperial unit and returns the value text
 * and unit text separately, plus a wrapper that joins them with a space through
 * UnitsFormatter.Format. Several quantities change unit by size, using the static bound fields:
 * meters to kilometers, feet to miles, joules to kilojoules, and bytes up to gigabytes. All
 * formatters are static readonly fields built once at type load and shared by every call.
 */
using System;
using System.Linq;

using Sydenor.Backend.Utils;
using PeldaRia.Utils.Units;
using Unit = PeldaRia.Utils.Units.Unit;

namespace Sydenor.Backend.Utils
{
    /// <summary>
    /// Static helper class, also holding the extension methods FormatDistance and FormatSpeed on
    /// double. Unit systems other than Metric and Imperial fall to a default branch, which returns
    /// a default tuple or null.
    /// </summary>
    public static class Units
    {
        public const string NA = "N/A";

        // Formatters for various units:
        public static readonly UnitsFormatter PercentFormatter =
            new UnitsFormatter(Unit.Percent, 0, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);

        /// <summary>
        /// Each formatter takes a unit, a number of decimal places and a trim format. The same
        /// argument order is used when per-call formatters are built in FormatDistanceParts and
        /// FormatSpeedParts.
        /// </summary>
        public static readonly UnitsFormatter CentiMetersFormatter =
            new UnitsFormatter(Unit.Centimeter, 0, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);

        public static readonly UnitsFormatter MetersFormatter =
            new UnitsFormatter(Unit.Meter, 0, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);

        /// <summary>
        /// Two-decimal kilometers are used below BigKilometersBound. BigKilometersFormatter, with
        /// no decimals, takes over at or above it.
        /// </summary>
        public static readonly UnitsFormatter KilometresFormatter =
            new UnitsFormatter(Unit.Kilometer, 2, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);

        public static readonly UnitsFormatter BigKilometersFormatter =
            new UnitsFormatter(Unit.Kilometer, 0, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);

        /// <summary>
        /// One kilometer expressed in meters. Distances whose absolute value in meters reaches this
        /// switch from meters to kilometers.
        /// </summary>
        private static readonly double MetersBound = UnitConverter.ConvertLength(1, Unit.Kilometer, Unit.Meter);
        /// <summary>
        /// Measured in kilometers, not meters: it is compared after conversion, so kilometers drop
        /// their decimals from 1000 km up.
        /// </summary>
        private static readonly double BigKilometersBound = 1000;

        public static readonly UnitsFormatter InchFormatter =
            new UnitsFormatter(Unit.Inch, 0, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);

        public static readonly UnitsFormatter FeetFormatter =
            new UnitsFormatter(Unit.Foot, 0, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);

        public static readonly UnitsFormatter MilesFormatter =
            new UnitsFormatter(Unit.Mile, 2, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);

        public static readonly UnitsFormatter BigMilesFormatter =
            new UnitsFormatter(Unit.Mile, 0, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);

        /// <summary>
        /// FeetBound is compared against values already converted to feet, and BigMilesBound
        /// against values in miles. Neither is in meters.
        /// </summary>
        private static readonly double FeetBound = 1000;
        private static readonly double BigMilesBound = 1000;

        public static readonly UnitsFormatter JoulesFormatter =
            new UnitsFormatter(Unit.Joule, 0, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);

        public static readonly UnitsFormatter KilojoulesFormatter =
            new UnitsFormatter(Unit.Kilojoule, 0, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);

        /// <summary>
        /// One kilojoule in joules. FormatEnergyParts shows joules below it and kilojoules from it
        /// up.
        /// </summary>
        private static readonly double JoulesBound = UnitConverter.ConvertEnergy(1, Unit.Kilojoule, Unit.Joule);

        public static readonly UnitsFormatter CaloriesFormatter =
            new UnitsFormatter(Unit.Kilocalorie, 0, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);

        public static readonly UnitsFormatter KilometersPerHourFormatter =
            new UnitsFormatter(Unit.KilometerPerHour, 1, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);

        public static readonly UnitsFormatter MilesPerHourFormatter =
            new UnitsFormatter(Unit.MilePerHour, 1, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);


        public static readonly UnitsFormatter KilogramsFormatter =
            new UnitsFormatter(Unit.Kilogram, 1, UnitsFormatter.DecimalPlacesTrimFormat.Floating);

        public static readonly UnitsFormatter PoundsFormatter =
            new UnitsFormatter(Unit.Pound, 1, UnitsFormatter.DecimalPlacesTrimFormat.Floating);

        public static readonly UnitsFormatter WattsFormatter =
            new UnitsFormatter(Unit.Watt, 0, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);

        public static readonly UnitsFormatter WattKgFormatter =
            new UnitsFormatter(Unit.WattKilogram, 1, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);

        /// <summary>
        /// Used only by FormatWkgValue for values of 10 and above, where the decimal is dropped.
        /// </summary>
        public static readonly UnitsFormatter WattKgAbove10Formatter =
            new UnitsFormatter(Unit.WattKilogram, 0, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);

        public static readonly UnitsFormatter BeatsPerMinuteFormatter =
            new UnitsFormatter(Unit.BeatPerMinute, 0, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);

        public static readonly UnitsFormatter RevolutionsPerMinuteFormatter =
            new UnitsFormatter(Unit.RevolutionPerMinute, 0, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);

        public static readonly UnitsFormatter StepsPerMinuteFormatter =
            new UnitsFormatter(Unit.StepPerMinute, 0, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);

        public static readonly UnitsFormatter SlopeFormatter =
            new UnitsFormatter(Unit.Percent, 1, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);

        public static readonly UnitsFormatter CadenceFormatter =
            new UnitsFormatter(Unit.RevolutionPerMinute, 0, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);

        public static readonly UnitsFormatter BytesFormatter =
            new UnitsFormatter(Unit.Bytes, 0, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);
        public static readonly UnitsFormatter KilobytesFormatter =
            new UnitsFormatter(Unit.Kilobytes, 0, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);
        public static readonly UnitsFormatter MegabytesFormatter =
            new UnitsFormatter(Unit.Megabytes, 1, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);
        public static readonly UnitsFormatter GigabytesFormatter =
            new UnitsFormatter(Unit.Gigabytes, 2, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);
        /// <summary>
        /// All three bounds are in bytes: each is the size of the next larger unit.
        /// FormatMemoryParts compares the raw byte count against them in ascending order.
        /// </summary>
        private static readonly double BytesBound = UnitConverter.ConvertInformation(1, Unit.Kilobytes, Unit.Bytes);
        private static readonly double KilobytesBound = UnitConverter.ConvertInformation(1, Unit.Megabytes, Unit.Bytes);
        private static readonly double MegabytesBound = UnitConverter.ConvertInformation(1, Unit.Gigabytes, Unit.Bytes);

        public static readonly UnitsFormatter FtpFormatter =
            new UnitsFormatter(Unit.FunctionalThresholdPower, 0, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);

        public static readonly UnitsFormatter TssFormatter =
            new UnitsFormatter(Unit.TrainingStressScore, 0, UnitsFormatter.DecimalPlacesTrimFormat.Fixed);

        /// <summary>
        /// Returns the unit's display text. Distance, climb, pace and zone methods use it to build
        /// the unit half of their results.
        /// </summary>
        public static string FormatUnit(Unit unit)
        {
            return UnitsFormatter.FormatUnit(unit);
        }

        /// <summary>
        /// When floor is set, the value is cut to the formatter's own DecimalPlaces before
        /// formatting. For example, 9.996 km with two places becomes 9.99 before the formatter sees
        /// it.
        /// </summary>
        private static (string, string) FormatParts(UnitsFormatter formatter, double value, bool floor)
        {
            return formatter.FormatParts(floor ? FloorToDecimals(value, formatter.DecimalPlaces) : value);
        }

        /// <summary>
        /// Truncates toward negative infinity at the given number of decimals. With decimalPlaces
        /// 2, pow is 100, and 12.345 becomes 1234.5, floors to 1234 and returns 12.34. Negative
        /// values move away from zero: -12.345 gives -12.35.
        /// </summary>
        private static double FloorToDecimals(double value, int decimalPlaces)
        {
            var pow = Math.Pow(10, decimalPlaces);
            try
            {
                // Uses decimal arithmetic so binary rounding does not cost a digit. In double,
                // 0.29 * 100 is 28.999999999999996 and would floor to 0.28, while the decimal path
                // yields 0.29.
                var factor = (decimal)pow;
                return (double)(Math.Floor((decimal)value * factor) / factor);
            }
            catch (OverflowException)
            {
                // The cast to decimal throws OverflowException for values beyond decimal's range,
                // or for NaN and infinities. This falls back to the plain double calculation.
                return Math.Floor(value * pow) / pow;
            }
        }

        // Distance:
        public static (string, string) FormatDistanceParts(double meters, UnitSystem unitSystem,
            int? decimalPlaces = null, bool floor = false)
        {
            // Picks one unit from the magnitude of the single input. The optional decimalPlaces
            // only affects the kilometer and mile branches; meters and feet always use their
            // zero-decimal formatters.
            switch (unitSystem)
            {
                case UnitSystem.Metric:
                    // Example: 750 m stays in meters, while 1500 m is converted to 1.5 km.
                    if (Math.Abs(meters) < MetersBound)
                    {
                        return FormatParts(MetersFormatter, meters, floor);
                    }
                    else
                    {
                        var kilometers = UnitConverter.ConvertLength(meters, Unit.Meter, Unit.Kilometer);
                        if (decimalPlaces != null)
                        {
                            // A new formatter is built on every call so any requested precision
                            // can be honored. This formatter also sets SpacingFormat.Space, which
                            // the shared fields do not pass.
                            var kilometersFormatter = new UnitsFormatter(Unit.Kilometer, (int)decimalPlaces,
                                UnitsFormatter.DecimalPlacesTrimFormat.Fixed,
                                UnitsFormatter.SpacingFormat.Space);
                            return FormatParts(kilometersFormatter, kilometers, floor);
                        }
                        else
                        {
                            // Without an explicit precision, 1.5 km uses two decimals and 1234.5
                            // km uses none.
                            return (kilometers < BigKilometersBound
                                    ? FormatParts(KilometresFormatter, kilometers, floor)
                                    : FormatParts(BigKilometersFormatter, kilometers, floor)
                            );
                        }
                    }

                case UnitSystem.Imperial:
                    // The feet-versus-miles choice is made on the value in feet. For example, 250
                    // m is about 820 ft and stays in feet, while 400 m is about 1312 ft and
                    // switches to miles.
                    var feet = UnitConverter.ConvertLength(meters, Unit.Meter, Unit.Foot);
                    if (Math.Abs(feet) < FeetBound)
                    {
                        return FormatParts(FeetFormatter, feet, floor);
                    }
                    else
                    {
                        // Miles are converted from the original meters, not from the feet value
                        // already computed.
                        var miles = UnitConverter.ConvertLength(meters, Unit.Meter, Unit.Mile);
                        if (decimalPlaces != null)
                        {
                            var milesFormatter = new UnitsFormatter(Unit.Mile, (int)decimalPlaces,
                                UnitsFormatter.DecimalPlacesTrimFormat.Fixed,
                                UnitsFormatter.SpacingFormat.Space);
                            return FormatParts(milesFormatter, miles, floor);
                        }
                        else
                        {
                            return (miles < BigMilesBound
                                    ? FormatParts(MilesFormatter, miles, floor)
                                    : FormatParts(BigMilesFormatter, miles, floor)
                            );
                        }
                    }

                default:
                    return default;
            }
        }

        /// <summary>
        /// Formats several distances with one shared unit, chosen from the largest absolute value.
        /// This lets values shown side by side be compared. The result holds the formatted values
        /// in input order, followed by the unit text, as the indexing in FormatPowerRange shows for
        /// the same array form of FormatParts.
        /// </summary>
        public static string[] FormatDistanceParts(UnitSystem unitSystem, params double[] valuesInMetres)
        {
            // Max would throw on an empty array. This check turns that case, and a null array,
            // into an ArgumentException with a readable message.
            if (valuesInMetres == null || valuesInMetres.Length == 0)
            {
                throw new ArgumentException("Values to format are not provided.");
            }

            switch (unitSystem)
            {
                case UnitSystem.Metric:
                    // Example: for 500 and 1500 m the largest is 1500, so both values are shown in
                    // kilometers as 0.5 and 1.5 rather than mixing meters and kilometers.
                    if (valuesInMetres.Max(x => Math.Abs(x)) < MetersBound)
                    {
                        return MetersFormatter.FormatParts(valuesInMetres);
                    }
                    else
                    {
                        var kilometers = valuesInMetres.Select(x => UnitConverter.ConvertLength(x, Unit.Meter, Unit.Kilometer)).ToArray();
                        // The kilometer precision is also chosen from the largest value, so one
                        // value of 1000 km or more drops the decimals for all of them.
                        return kilometers.Max(x => Math.Abs(x)) < BigKilometersBound
                            ? KilometresFormatter.FormatParts(kilometers)
                            : BigKilometersFormatter.FormatParts(kilometers)
                            ;
                    }

                case UnitSystem.Imperial:
                    // The imperial branch decides on feet, then converts the original meters again
                    // into miles if any value reaches FeetBound.
                    var feet = valuesInMetres.Select(x => UnitConverter.ConvertLength(x, Unit.Meter, Unit.Foot)).ToArray();
                    if (feet.Max(x => Math.Abs(x)) < FeetBound)
                    {
                        return FeetFormatter.FormatParts(feet);
                    }
                    else
                    {
                        var miles = valuesInMetres.Select(x => UnitConverter.ConvertLength(x, Unit.Meter, Unit.Mile)).ToArray();
                        return miles.Max(x => Math.Abs(x)) < BigMilesBound
                            ? MilesFormatter.FormatParts(miles)
                            : BigMilesFormatter.FormatParts(miles)
                            ;
                    }

                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns only the unit text that ConvertDistance would pair with the same arguments. The
        /// two stay consistent because both read from ConvertDistanceAndUnit.
        /// </summary>
        public static string GetDistanceUnit(double meters, UnitSystem unitSystem, bool alwaysKmOrMiles = false,
            Unit sourceUnit = Unit.Meter)
        {
            return ConvertDistanceAndUnit(meters, unitSystem, alwaysKmOrMiles, sourceUnit).Item2;
        }

        public static double ConvertDistance(double meters, UnitSystem unitSystem, bool alwaysKmOrMiles = false,
            Unit sourceUnit = Unit.Meter)
        {
            return ConvertDistanceAndUnit(meters, unitSystem, alwaysKmOrMiles, sourceUnit).Item1;
        }

        /// <summary>
        /// The input is read in sourceUnit, meters by default, despite the parameter name. It is
        /// first converted into the small unit (feet for Imperial, meters otherwise) to test
        /// against the bound. Any system other than Imperial is treated as metric here.
        /// </summary>
        public static (double, string) ConvertDistanceAndUnit(double meters, UnitSystem unitSystem, bool alwaysKmOrMiles = false,
            Unit sourceUnit = Unit.Meter)
        {
            var unit = unitSystem == UnitSystem.Imperial ? Unit.Foot : Unit.Meter;
            var size = unitSystem == UnitSystem.Imperial ? FeetBound : MetersBound;

            var valueInSourceUnit = UnitConverter.ConvertLength(meters, sourceUnit, unit);
            // Switches to miles or kilometers when forced by alwaysKmOrMiles or when the magnitude
            // reaches the bound. Example: 1500 with source Meter in Metric is 1500 m, at least
            // 1000, so the result is 1.5 with the kilometer unit text.
            if (alwaysKmOrMiles || Math.Abs(valueInSourceUnit) >= size)
            {
                unit = unitSystem == UnitSystem.Imperial ? Unit.Mile : Unit.Kilometer;
            }
            // The result is converted again from sourceUnit rather than from the intermediate
            // value, so only one conversion feeds the returned number.
            return (UnitConverter.ConvertLength(meters, sourceUnit, unit), FormatUnit(unit));
        }

        /// <summary>
        /// Variant in which the caller supplies the kilometer and mile formatters. The Short pair
        /// is used below 10 km or 10 miles and the Long pair from 10 up. Meters and feet still use
        /// the shared zero-decimal formatters, and there is no floor option.
        /// </summary>
        public static (string, string) FormatDistanceParts(double meters, UnitSystem unitSystem,
            UnitsFormatter kilometersLong, UnitsFormatter kilometersShort,
            UnitsFormatter milesLong, UnitsFormatter milesShort)
        {
            switch (unitSystem)
            {
                case UnitSystem.Metric:
                    if (Math.Abs(meters) < MetersBound)
                    {
                        return MetersFormatter.FormatParts(meters);
                    }
                    else
                    {
                        var km = UnitConverter.ConvertLength(meters, Unit.Meter, Unit.Kilometer);
                        // Example: 7.3 km goes to kilometersShort and 12.4 km to kilometersLong.
                        return (km < 10
                                ? kilometersShort.FormatParts(km)
                                : kilometersLong.FormatParts(km)
                        );
                    }

                case UnitSystem.Imperial:
                    var feet = UnitConverter.ConvertLength(meters, Unit.Meter, Unit.Foot);
                    if (Math.Abs(feet) < FeetBound)
                    {
                        return FeetFormatter.FormatParts(feet);
                    }
                    else
                    {
                        var miles = UnitConverter.ConvertLength(meters, Unit.Meter, Unit.Mile);
                        return (miles < 10
                                ? milesShort.FormatParts(miles)
                                : milesLong.FormatParts(miles)
                        );
                    }

                default:
                    return default;
            }
        }

        /// <summary>
        /// Extension on double. It passes decimalPlaces through to the tuple form and leaves floor
        /// off.
        /// </summary>
        public static string FormatDistance(this double meters, UnitSystem unitSystem, int? decimalPlaces = null)
        {
            var (value, unit) = FormatDistanceParts(meters, unitSystem, decimalPlaces);
            return UnitsFormatter.Format(value, unit, UnitsFormatter.SpacingFormat.Space);
        }

        // Energy:
        public static (string, string) FormatEnergyParts(double joules)
        {
            // Example: 850 J is shown as joules, and 2500 J is converted to 2.5 kJ and formatted
            // with no decimals.
            if (Math.Abs(joules) < JoulesBound)
            {
                return JoulesFormatter.FormatParts(joules);
            }
            else
            {
                var kilojoules = UnitConverter.ConvertEnergy(joules, Unit.Joule, Unit.Kilojoule);
                return KilojoulesFormatter.FormatParts(kilojoules);
            }
        }

        public static string FormatEnergy(double joules)
        {
            var (value, unit) = FormatEnergyParts(joules);
            return UnitsFormatter.Format(value, unit, UnitsFormatter.SpacingFormat.Space);
        }

        /// <summary>
        /// Calories are already in kilocalories, so no conversion or unit switch happens.
        /// </summary>
        public static (string, string) FormatCaloriesParts(double kcal)
        {
            return CaloriesFormatter.FormatParts(kcal);
        }

        public static string FormatCalories(double kcal)
        {
            var (value, unit) = FormatCaloriesParts(kcal);
            return UnitsFormatter.Format(value, unit, UnitsFormatter.SpacingFormat.Space);
        }

        // Climb:
        public static (string, string) FormatClimbParts(double meters, UnitSystem unitSystem, bool floor = false)
        {
            // Unlike distance, a climb never switches to kilometers or miles: large values stay in
            // meters or feet.
            switch (unitSystem)
            {
                case UnitSystem.Metric:
                    return FormatParts(MetersFormatter, meters, floor);

                case UnitSystem.Imperial:
                    var feet = UnitConverter.ConvertLength(meters, Unit.Meter, Unit.Foot);
                    return FormatParts(FeetFormatter, feet, floor);

                default:
                    return default;
            }
        }

        /// <summary>
        /// Array form for climbs. No unit choice is needed because every value uses the fixed unit,
        /// and there is no empty-input check here.
        /// </summary>
        public static string[] FormatClimbParts(UnitSystem unitSystem, params double[] valuesInMetres)
        {
            switch (unitSystem)
            {
                case UnitSystem.Metric:
                    return MetersFormatter.FormatParts(valuesInMetres);

                case UnitSystem.Imperial:
                    var feet = valuesInMetres.Select(x => UnitConverter.ConvertLength(x, Unit.Meter, Unit.Foot)).ToArray();
                    return FeetFormatter.FormatParts(feet);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Any system that is not Imperial converts to meters, whereas FormatClimbParts returns a
        /// default tuple for such systems.
        /// </summary>
        public static double ConvertClimb(double meters, UnitSystem unitSystem, Unit sourceUnit = Unit.Meter)
        {
            var unit = unitSystem == UnitSystem.Imperial ? Unit.Foot : Unit.Meter;
            return UnitConverter.ConvertLength(meters, sourceUnit, unit);
        }

        public static string GetClimbUnit(UnitSystem unitSystem, Unit sourceUnit = Unit.Meter)
        {
            // Returns the same unit text that FormatClimbParts pairs with values for Metric or
            // Imperial.
            var unit = unitSystem == UnitSystem.Imperial ? Unit.Foot : Unit.Meter;
            return FormatUnit(unit);
        }

        public static string FormatClimb(double meters, UnitSystem unitSystem)
        {
            var (value, unit) = FormatClimbParts(meters, unitSystem);
            return UnitsFormatter.Format(value, unit, UnitsFormatter.SpacingFormat.Space);
        }

        // Speed:
        public static (string, string) FormatSpeedParts(this double metersPerSecond, UnitSystem unitSystem, int decimalPlaces = 1)
        {
            switch (unitSystem)
            {
                case UnitSystem.Metric:
                    var kilometersPerHour = UnitConverter.ConvertSpeed(metersPerSecond, Unit.MeterPerSecond, Unit.KilometerPerHour);

                    // The shared formatters already use one decimal, so they are reused for the
                    // default. Any other precision gets a new formatter with space spacing on each
                    // call.
                    return decimalPlaces == 1
                        ? KilometersPerHourFormatter.FormatParts(kilometersPerHour)
                        : new UnitsFormatter(Unit.KilometerPerHour, decimalPlaces, UnitsFormatter.DecimalPlacesTrimFormat.Fixed,
                            UnitsFormatter.SpacingFormat.Space).FormatParts(kilometersPerHour);

                case UnitSystem.Imperial:
                    var milesPerHour = UnitConverter.ConvertSpeed(metersPerSecond, Unit.MeterPerSecond, Unit.MilePerHour);

                    return decimalPlaces == 1
                        ? MilesPerHourFormatter.FormatParts(milesPerHour)
                        : new UnitsFormatter(Unit.MilePerHour, decimalPlaces, UnitsFormatter.DecimalPlacesTrimFormat.Fixed,
                            UnitsFormatter.SpacingFormat.Space).FormatParts(milesPerHour);

                default:
                    return default;
            }
        }

        /// <summary>
        /// Returns the value text only, always at one decimal, with no unit.
        /// </summary>
        public static string FormatSpeedValue(double metersPerSecond, UnitSystem unitSystem)
        {
            switch (unitSystem)
            {
                case UnitSystem.Metric:
                    var kilometersPerHour = UnitConverter.ConvertSpeed(metersPerSecond, Unit.MeterPerSecond, Unit.KilometerPerHour);

                    return KilometersPerHourFormatter.FormatValue(kilometersPerHour);

                case UnitSystem.Imperial:
                    var milesPerHour = UnitConverter.ConvertSpeed(metersPerSecond, Unit.MeterPerSecond, Unit.MilePerHour);

                    return MilesPerHourFormatter.FormatValue(milesPerHour);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Extension on double that always uses the default single decimal.
        /// </summary>
        public static string FormatSpeed(this double metersPerSecond, UnitSystem unitSystem)
        {
            var (value, unit) = FormatSpeedParts(metersPerSecond, unitSystem);
            return UnitsFormatter.Format(value, unit, UnitsFormatter.SpacingFormat.Space);
        }

        // Weight:
        public static (string, string) FormatWeightParts(double kilograms, UnitSystem unitSystem)
        {
            // Kilograms pass through unchanged. Imperial converts to pounds first; both use one
            // decimal with the Floating trim format, unlike the Fixed format used elsewhere.
            switch (unitSystem)
            {
                case UnitSystem.Metric:
                    return KilogramsFormatter.FormatParts(kilograms);

                case UnitSystem.Imperial:
                    var pounds = UnitConverter.ConvertMass(kilograms, Unit.Kilogram, Unit.Pound);

                    return PoundsFormatter.FormatParts(pounds);

                default:
                    return default;
            }
        }

        public static string FormatWeight(double kilograms, UnitSystem unitSystem)
        {
            var (value, unit) = FormatWeightParts(kilograms, unitSystem);
            return UnitsFormatter.Format(value, unit, UnitsFormatter.SpacingFormat.Space);
        }

        // Height:
        public static (string, string) FormatHeightParts(double meters, UnitSystem unitSystem)
        {
            // Heights are shown in whole centimeters or inches. For example, 1.8 m becomes 180 cm.
            switch (unitSystem)
            {
                case UnitSystem.Metric:
                    var centimeters = UnitConverter.ConvertLength(meters, Unit.Meter, Unit.Centimeter);

                    return CentiMetersFormatter.FormatParts(centimeters);

                case UnitSystem.Imperial:
                    var inches = UnitConverter.ConvertLength(meters, Unit.Meter, Unit.Inch);

                    return InchFormatter.FormatParts(inches);

                default:
                    return default;
            }
        }

        public static string FormatHeight(double meters, UnitSystem unitSystem)
        {
            var (value, unit) = FormatHeightParts(meters, unitSystem);
            return UnitsFormatter.Format(value, unit, UnitsFormatter.SpacingFormat.Space);
        }

        // Power:
        public static (string, string) FormatPowerParts(double watts)
        {
            return WattsFormatter.FormatParts(watts);
        }

        public static string FormatPowerValue(double watts)
        {
            return WattsFormatter.FormatValue(watts);
        }

        public static string FormatPower(double watts, UnitsFormatter.SpacingFormat spacing = UnitsFormatter.SpacingFormat.Space)
        {
            var (value, unit) = FormatPowerParts(watts);
            return UnitsFormatter.Format(value, unit, spacing);
        }

        /// <summary>
        /// Both ends go through one array call, so they share a unit. The result is joined as
        /// start-end with the unit from index 2. For example, 200 and 250 W give "200-250" followed
        /// by the unit.
        /// </summary>
        public static string FormatPowerRange(double startWatts, double endWatts)
        {
            var values = WattsFormatter.FormatParts(startWatts, endWatts);
            return UnitsFormatter.Format(values[0] + "-" + values[1], values[2], UnitsFormatter.SpacingFormat.Space);
        }

        // Slope:
        public static (string, string) FormatSlopeParts(double slope, bool forcePlusSign = false)
        {
            // Slope uses the Percent unit at one decimal. The input is passed as is with no
            // scaling.
            var (value, unit) = SlopeFormatter.FormatParts(slope);
            // The plus sign is added only when requested and the slope is strictly positive. Zero
            // and negative values keep the formatter's text unchanged.
            return (forcePlusSign && slope > 0 ? "+" + value : value, unit);
        }

        public static string FormatSlope(double slope)
        {
            // Never forces the plus sign.
            var (value, unit) = FormatSlopeParts(slope);
            return UnitsFormatter.Format(value, unit, UnitsFormatter.SpacingFormat.Space);
        }

        // Heart rate:
        public static (string, string) FormatHeartRateParts(double beatsPerMinute)
        {
            return BeatsPerMinuteFormatter.FormatParts(beatsPerMinute);
        }

        public static string FormatHeartRateValue(double beatsPerMinute)
        {
            return BeatsPerMinuteFormatter.FormatValue(beatsPerMinute);
        }

        public static string FormatHeartRate(double beatsPerMinute)
        {
            var (value, unit) = FormatHeartRateParts(beatsPerMinute);
            return UnitsFormatter.Format(value, unit, UnitsFormatter.SpacingFormat.Space);
        }

        // Cadence:
        public static (string, string) FormatCadenceParts(double revolutionsPerMinute)
        {
            return RevolutionsPerMinuteFormatter.FormatParts(revolutionsPerMinute);
        }

        public static string FormatCadenceValue(double revolutionsPerMinute)
        {
            return RevolutionsPerMinuteFormatter.FormatValue(revolutionsPerMinute);
        }

        public static string FormatCadence(double revolutionsPerMinute)
        {
            var (value, unit) = FormatCadenceParts(revolutionsPerMinute);
            return UnitsFormatter.Format(value, unit, UnitsFormatter.SpacingFormat.Space);
        }

        // Steps per minute:
        public static (string, string) FormatStepsPerMinuteParts(double stepsPerMinute)
        {
            return StepsPerMinuteFormatter.FormatParts(stepsPerMinute);
        }

        public static string FormatStepsPerMinuteValue(double stepsPerMinute)
        {
            return StepsPerMinuteFormatter.FormatValue(stepsPerMinute);
        }

        public static string FormatStepsPerMinute(double stepsPerMinute)
        {
            var (value, unit) = FormatStepsPerMinuteParts(stepsPerMinute);
            return UnitsFormatter.Format(value, unit, UnitsFormatter.SpacingFormat.Space);
        }

        // Pace:
        public static (string, string) FormatPaceParts(double minutesPerKilometer,
            UnitSystem unitSystem)
        {
            // The value text is built before the switch. For a system other than Metric or
            // Imperial it is null, and the default tuple is returned anyway.
            var value = FormatPaceValue(minutesPerKilometer, unitSystem);
            switch (unitSystem)
            {
                case UnitSystem.Metric:
                    return (value, FormatUnit(Unit.MinutePerKilometer));

                case UnitSystem.Imperial:
                    return (value, FormatUnit(Unit.MinutePerMile));

                default:
                    return default;
            }
        }

        /// <summary>
        /// Pace is given in minutes per kilometer and multiplied by 60 to get the seconds
        /// TimeFormatter expects. For example, 5.5 min/km becomes 330 seconds.
        /// </summary>
        public static string FormatPaceValue(double minutesPerKilometer, UnitSystem unitSystem)
        {
            switch (unitSystem)
            {
                case UnitSystem.Metric:
                    return TimeFormatter.Format(minutesPerKilometer * 60, TimeFormat.AdaptiveMinutesSeconds);

                case UnitSystem.Imperial:
                    // Imperial converts to minutes per mile first. For example, 5 min/km is about
                    // 8.05 min/mile, so about 483 seconds is formatted.
                    var minutePerMile = UnitConverter.ConvertPace(minutesPerKilometer, Unit.MinutePerKilometer,
                        Unit.MinutePerMile);
                    return TimeFormatter.Format(minutePerMile * 60, TimeFormat.AdaptiveMinutesSeconds);

                default:
                    return null;
            }
        }

        public static string FormatPace(double minutesPerKilometer, UnitSystem unitSystem)
        {
            var (value, unit) = FormatPaceParts(minutesPerKilometer, unitSystem);
            return UnitsFormatter.Format(value, unit, UnitsFormatter.SpacingFormat.Space);
        }

        // Duration:
        public static string[] FormatDurationParts(double seconds)
        {
            // A duration carries no unit of its own, so only the value part is given.
            return new[] { TimeFormatter.Format(seconds, TimeFormat.HoursMinutesSeconds) };
        }

        // System memory:
        public static (string, string) FormatMemoryParts(double bytes)
        {
            // The first bound in ascending order that the magnitude is below picks the unit.
            // Decimal places grow with the unit: none for bytes and kilobytes, one for megabytes
            // and two for gigabytes.
            if (Math.Abs(bytes) < BytesBound)
            {
                return BytesFormatter.FormatParts(bytes);
            }
            else if (Math.Abs(bytes) < KilobytesBound)
            {
                var kilobytes = UnitConverter.ConvertInformation(bytes, Unit.Bytes, Unit.Kilobytes);
                return KilobytesFormatter.FormatParts(kilobytes);
            }
            else if (Math.Abs(bytes) < MegabytesBound)
            {
                var megaBytes = UnitConverter.ConvertInformation(bytes, Unit.Bytes, Unit.Megabytes);
                return MegabytesFormatter.FormatParts(megaBytes);
            }
            else
            {
                // Everything from one gigabyte upward stays in gigabytes, since no larger unit is
                // checked.
                var gigaBytes = UnitConverter.ConvertInformation(bytes, Unit.Bytes, Unit.Gigabytes);
                return GigabytesFormatter.FormatParts(gigaBytes);
            }
        }

        public static string FormatMemory(double bytes)
        {
            var (value, unit) = FormatMemoryParts(bytes);
            return UnitsFormatter.Format(value, unit, UnitsFormatter.SpacingFormat.Space);
        }

        // Zone:
        public static (string, string) FormatZoneParts(int zoneIndex)
        {
            // The value half is the zone label from FormatZone, and the unit half is the text for
            // Unit.Zone.
            return (FormatZone(zoneIndex), FormatUnit(Unit.Zone));
        }

        public static string FormatZone(int zoneIndex)
        {
            // Zone indexes are zero-based, so index 0 shows as "Z1" and index 4 as "Z5".
            return $"Z{zoneIndex + 1}";
        }

        // FTP:
        public static (string, string) FormatFtpParts(double ftpPercent)
        {
            return FtpFormatter.FormatParts(ftpPercent);
        }

        public static string FormatFtpValue(double ftpPercent)
        {
            return FtpFormatter.FormatValue(ftpPercent);
        }

        public static string FormatFtpValueRange(double startFtpPercent, double endFtpPercent)
        {
            // Each end is formatted separately with no unit and joined with a hyphen, for example
            // "85-95".
            return FormatFtpValue(startFtpPercent) + "-" + FormatFtpValue(endFtpPercent);
        }

        public static string FormatFtp(double ftpPercent)
        {
            var (value, unit) = FormatFtpParts(ftpPercent);
            return UnitsFormatter.Format(value, unit, UnitsFormatter.SpacingFormat.Space);
        }


        // Watt/kg:
        public static (string, string) FormatWkgParts(double wkgValue)
        {
            // Always one decimal; the switch to no decimals at 10 and above happens only in
            // FormatWkgValue.
            return WattKgFormatter.FormatParts(wkgValue);
        }

        public static string FormatWkgValue(double wkgValue)
        {
            // The threshold is inclusive. For example, 9.95 uses the one-decimal formatter, while
            // 10.0 and 10.2 drop the decimal.
            return wkgValue >= 10 ? WattKgAbove10Formatter.FormatValue(wkgValue) : WattKgFormatter.FormatValue(wkgValue);
        }

        public static string FormatWkg(double wkgValue)
        {
            var (value, unit) = FormatWkgParts(wkgValue);
            return UnitsFormatter.Format(value, unit, UnitsFormatter.SpacingFormat.Space);
        }

        public static string FormatWkgRange(double startWkgValue, double endWkgValue)
        {
            // The range always uses one decimal, whatever the size of its ends, and takes its unit
            // from index 2 of the array result.
            var values = WattKgFormatter.FormatParts(startWkgValue, endWkgValue);
            return UnitsFormatter.Format(values[0] + "-" + values[1], values[2],
                UnitsFormatter.SpacingFormat.Space);
        }
    }
}
