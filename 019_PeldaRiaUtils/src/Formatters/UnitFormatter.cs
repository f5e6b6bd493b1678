/*
 * Formats numbers together with a unit symbol for display. An instance holds a Unit, a
 * decimal-place count and a rounding mode, and its methods feed these into the static helpers.
 * FormatValue turns the number into text, FormatUnit maps the Unit enum to its symbol, and the
 * static Format joins the two with or without a space. FormatParts returns the pieces separately;
 * Format(string[]) joins them afterwards.
 */
using System.Linq;
using PeldaRia.Utils.Units;

namespace PeldaRia.Utils.Formatters
{
    public class UnitFormatter
    {
        #region Unit Strings
        // Distance
        public const string UnitKilometer = "km";
        public const string UnitMeter = "m";
        public const string UnitMile = "mi";
        public const string UnitFeet = "ft";
        #endregion
        
        #region Defaults
        /// <summary>
        /// Default for the instance Format and for the two-string static Format.
        /// </summary>
        private const UnitFormat DefaultUnitFormat = UnitFormat.Style1;
        private const DecimalPlacesFormat DefaultDecimalPlacesFormat = DecimalPlacesFormat.Fixed;
        #endregion

        #region Properties
        /// <summary>
        /// The properties are settable, so reassigning them changes the output of later calls on
        /// the same instance.
        /// </summary>
        public Unit Unit { get; set; }

        public int DecimalPlaces { get; set; }

        public DecimalPlacesFormat DecimalPlacesFormat { get; set; }
        #endregion

        #region Constructors
        public UnitFormatter(Unit unit, int decimalPlaces, DecimalPlacesFormat decimalPlacesFormat = DecimalPlacesFormat.Fixed)
        {
            this.Unit = unit;
            this.DecimalPlaces = decimalPlaces;
            this.DecimalPlacesFormat = decimalPlacesFormat;
        }
        #endregion

        #region Functional
        /// <summary>
        /// Returns two elements, value text at index 0 and unit symbol at index 1, matching what
        /// Format(string[]) reads.
        /// </summary>
        public string[] FormatParts(double value)
        {
            var valueString = this.FormatValue(value);
            var unitString = FormatUnit(this.Unit);

            return new[] { valueString, unitString };
        }

        /// <summary>
        /// Values keep their order and the unit is appended once at the end: 1.5 and 2 with one
        /// decimal place in km give ["1.5", "2.0", "km"] under a culture that uses a dot as decimal
        /// separator.
        /// </summary>
        public string[] FormatParts(params double[] values)
        {
            var valueStrings = values.Select(x => this.FormatValue(x));
            var unitString = FormatUnit(this.Unit);

            return valueStrings.Concat(new[] { unitString }).ToArray();
        }

        public string Format(double value, UnitFormat unitFormat = DefaultUnitFormat)
        {
            var valueString = this.FormatValue(value);
            var unitString = FormatUnit(this.Unit);
            return Format(valueString, unitString,  unitFormat);
        }
        
        public string FormatValue(double value)
        {
            return FormatValue(value, this.DecimalPlaces, this.DecimalPlacesFormat);
        }

        /// <summary>
        /// Only the first two entries are read; a shorter array throws IndexOutOfRangeException,
        /// and extra entries, as from the multi-value FormatParts, are ignored.
        /// </summary>
        public static string Format(string[] parts, UnitFormat unitFormat = UnitFormat.Style1)
        {
            return Format(parts[0], parts[1], unitFormat);
        }
        
        public static string Format(string valueString, string unitString, UnitFormat unitFormat = DefaultUnitFormat)
        {
            // Style1 gives "5 km" and Style2 "5km", and any other value falls back to the spaced
            // form. A null unit string interpolates as empty, which leaves a trailing space in the
            // spaced form.
            switch (unitFormat)
            {
                case UnitFormat.Style1:
                    return $"{valueString} {unitString}";
                case UnitFormat.Style2:
                    return $"{valueString}{unitString}";
                default: 
                    return $"{valueString} {unitString}";
            }
        }

        public static string FormatValue(double value, int decimalPlaces, DecimalPlacesFormat decimalPlacesFormat = DecimalPlacesFormat.Fixed)
        {
            switch(decimalPlacesFormat)
            {
                case DecimalPlacesFormat.Fixed:
                    // Fixed always shows exactly decimalPlaces digits: 3.1 with 2 gives 3.10.
                    // Neither mode passes a culture, so the decimal separator follows the current
                    // thread's locale.
                    return value.ToString("F" + decimalPlaces);
                case DecimalPlacesFormat.Floating:
                    // Builds a pattern such as {0:0.##} for 2 places, which rounds to at most that
                    // many digits and drops trailing zeros: 3.10 gives 3.1 and 3.456 gives 3.46.
                    return string.Format($"{{0:0.{new string('#', decimalPlaces)}}}", value);
                default: return null;
            }
        }

        public static string FormatUnit(Unit unit)
        {
            switch (unit)
            {
                // None and unmapped values return null, while One returns an empty string.
                case Unit.None: return null;
                case Unit.One: return "";
                case Unit.Percent: return "%";
                case Unit.Nanosecond: return "ns";
                case Unit.Microsecond: return "μs";
                case Unit.Millisecond: return "ms";
                case Unit.Second: return "s";
                case Unit.Minute: return "min";
                case Unit.Hour: return "h";
                case Unit.Day: return "d";
                case Unit.Millimeter: return "mm";
                case Unit.Centimeter: return "cm";
                case Unit.Meter: return UnitMeter;
                case Unit.Kilometer: return UnitKilometer;
                case Unit.Inch: return "in";
                case Unit.Feet: return UnitFeet;
                case Unit.Mile: return UnitMile;
                case Unit.Kilogram: return "kg";
                case Unit.Pound: return "lb";
                case Unit.Watt: return "W";
                case Unit.Kilowatt: return "kW";
                case Unit.WattPerKg: return "W/kg";
                case Unit.PercentFtp: return "% FTP";
                case Unit.Joule: return "J";
                case Unit.Kilojoule: return "kJ";
                case Unit.Megajoule: return "MJ";
                case Unit.Calorie: return "kcal";
                case Unit.MetersPerSecond: return "mps";
                case Unit.KilometersPerHour: return "km/h";
                case Unit.MilesPerHour: return "mi/h";
                case Unit.BeatsPerMinute: return "bpm";
                case Unit.RevolutionsPerMinute: return "rpm";
                case Unit.Fahrenheit: return "°F";
                case Unit.Celcius: return "°C";
                case Unit.Byte: return "B";
                case Unit.Kilobyte: return "kB";
                case Unit.Megabyte: return "MB";
                case Unit.Gigabyte: return "GB";
                case Unit.StepsPerMinute: return "SPM";
                case Unit.MinutesPerKilometer: return "min/km";
                case Unit.MinutesPerMile: return "min/mi";
                default: return null;
            }
        }
        #endregion
    }
}
