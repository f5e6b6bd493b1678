using PeldaRia.Utils.Units;
using Sydenor.Backend.Utils;

namespace Sydenor.Backend.User
{
    public static class UserConstants
    {
        public static readonly DoubleMinMaxDefault MmdWeight = new DoubleMinMaxDefault(
            minValue: 20,
            maxValue: 150,
            defaultValue: 75,
            converter: (quantity, from, to) => UnitConverter.ConvertMass(quantity, from, to),
            from: Unit.Kilogram,
            to: Unit.Pound,
            decimalPlaces: 1);
        
        public static readonly DoubleMinMaxDefault MmdHeight = new DoubleMinMaxDefault(
            minValue: 100,
            maxValue: 300,
            defaultValue: 180,
            converter: (quantity, from, to) => UnitConverter.ConvertLength(quantity, from, to),
            from: Unit.Centimeter,
            to: Unit.Inch,
            decimalPlaces: 1);
        
        public static readonly MinMaxDefault<int> MmdFtp = new MinMaxDefault<int>(
            minValue: 50, 
            maxValue: 500, 
            defaultValue: 200);
    }
}
