/*
 * Holds the allowed range and default for user weight, height and FTP. Weight and height also
 * carry a metric unit, an English unit, a conversion function and one decimal place. Their
 * defaults fill in missing values when a profile is built from service data.
 */
using PeldaRia.Utils.Units;
using Sydenor.Backend.Utils;

namespace Sydenor.Backend.User
{
    public static class UserConstants
    {
        public static readonly DoubleMinMaxDefault MmdWeight = new DoubleMinMaxDefault(
            min: 20,
            max: 150,
            def: 75,
            convertFunction: (quantity, from, to) => UnitConverter.ConvertMass(quantity, from, to),
            metricUnit: Unit.Kilogram,
            englishUnit: Unit.Pound,
            decimalPlaces: 1);
        
        public static readonly DoubleMinMaxDefault MmdHeight = new DoubleMinMaxDefault(
            min: 100,
            max: 300,
            def: 180,
            convertFunction: (quantity, from, to) => UnitConverter.ConvertLength(quantity, from, to),
            metricUnit: Unit.Centimeter,
            englishUnit: Unit.Inch,
            decimalPlaces: 1);
        
        public static readonly MinMaxDefault<int> MmdFtp = new MinMaxDefault<int>(
            min: 50, 
            max: 500, 
            def: 200);
    }
}
