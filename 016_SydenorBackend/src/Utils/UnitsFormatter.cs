using System.Linq;
using PeldaRia.Utils.Formatters;
using PeldaRia.Utils.Units;

namespace Sydenor.Backend.Utils
{
    /// <summary>
    /// Formats values of one unit with a set number of decimal places, as a value text and a unit
    /// text (see Units); the unit texts are those of UnitFormatter.
    /// </summary>
    public class UnitsFormatter
    {
        public enum DecimalPlacesTrimFormat
        {
            /// <summary>
            /// Always the set number of decimal places ("12.50").
            /// </summary>
            Fixed,

            /// <summary>
            /// At most the set number of decimal places, trailing zeros dropped ("12.5").
            /// </summary>
            Floating,
        }

        /// <summary>
        /// What stands between a value and its unit.
        /// </summary>
        public enum SpacingFormat
        {
            /// <summary>
            /// A no-break space, so a value and its unit stay on one line.
            /// </summary>
            Space,

            /// <summary>
            /// An ordinary space.
            /// </summary>
            SingleSpace,
        }

        public UnitsFormatter(Unit unit, int decimalPlaces, DecimalPlacesTrimFormat trimFormat,
            SpacingFormat spacing = SpacingFormat.Space)
        {
            Unit = unit;
            DecimalPlaces = decimalPlaces;
            TrimFormat = trimFormat;
            Spacing = spacing;
        }

        public Unit Unit { get; }

        public int DecimalPlaces { get; }

        public DecimalPlacesTrimFormat TrimFormat { get; }

        public SpacingFormat Spacing { get; }

        public string FormatValue(double value)
        {
            return UnitFormatter.FormatValue(value, DecimalPlaces, (DecimalPlacesFormat)TrimFormat);
        }

        public string Format(double value)
        {
            return Format(FormatValue(value), FormatUnit(Unit), Spacing);
        }

        public string Format(double value, UnitFormat unitFormat)
        {
            return UnitFormatter.Format(FormatValue(value), FormatUnit(Unit), unitFormat);
        }

        public (string, string) FormatParts(double value)
        {
            return (FormatValue(value), FormatUnit(Unit));
        }

        /// <summary>
        /// The formatted values followed by the unit text, as one array.
        /// </summary>
        public string[] FormatParts(params double[] values)
        {
            return values.Select(FormatValue).Concat(new[] { FormatUnit(Unit) }).ToArray();
        }

        public static string FormatUnit(Unit unit)
        {
            return UnitFormatter.FormatUnit(unit);
        }

        /// <summary>
        /// The value alone when there is no unit text.
        /// </summary>
        public static string Format(string value, string unit, SpacingFormat spacing)
        {
            if (string.IsNullOrEmpty(unit))
            {
                return value;
            }
            return value + (spacing == SpacingFormat.Space ? "\u00A0" : " ") + unit;
        }
    }
}
