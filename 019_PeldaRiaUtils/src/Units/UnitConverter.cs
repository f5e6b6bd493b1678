using System;
using System.Collections.Generic;

namespace PeldaRia.Utils.Units
{
    /// <summary>
    /// Converts a value between two units of one quantity, through the quantity's base unit
    /// (meter, byte, joule, meter per second, kilogram, minute per kilometer). A unit of another
    /// quantity throws ArgumentException.
    /// </summary>
    public static class UnitConverter
    {
        // Size of one unit in the base unit.
        private static readonly Dictionary<Unit, double> Length = new Dictionary<Unit, double>
        {
            { Unit.Millimeter, 0.001 },
            { Unit.Centimeter, 0.01 },
            { Unit.Meter, 1 },
            { Unit.Kilometer, 1000 },
            { Unit.Inch, 0.0254 },
            { Unit.Feet, 0.3048 },
            { Unit.Mile, 1609.344 },
        };

        // Binary multiples: a kilobyte is 1024 bytes.
        private static readonly Dictionary<Unit, double> Information = new Dictionary<Unit, double>
        {
            { Unit.Byte, 1 },
            { Unit.Kilobyte, 1024 },
            { Unit.Megabyte, 1024 * 1024 },
            { Unit.Gigabyte, 1024 * 1024 * 1024 },
        };

        // Calorie is the dietary calorie (kcal).
        private static readonly Dictionary<Unit, double> Energy = new Dictionary<Unit, double>
        {
            { Unit.Joule, 1 },
            { Unit.Kilojoule, 1000 },
            { Unit.Megajoule, 1000000 },
            { Unit.Calorie, 4184 },
        };

        private static readonly Dictionary<Unit, double> Speed = new Dictionary<Unit, double>
        {
            { Unit.MetersPerSecond, 1 },
            { Unit.KilometersPerHour, 1 / 3.6 },
            { Unit.MilesPerHour, 0.44704 },
        };

        private static readonly Dictionary<Unit, double> Mass = new Dictionary<Unit, double>
        {
            { Unit.Kilogram, 1 },
            { Unit.Pound, 0.45359237 },
        };

        // A minute per mile is a slower pace than a minute per kilometer: 1 min/mi is 1/1.609344
        // min/km.
        private static readonly Dictionary<Unit, double> Pace = new Dictionary<Unit, double>
        {
            { Unit.MinutesPerKilometer, 1 },
            { Unit.MinutesPerMile, 1 / 1.609344 },
        };

        public static double ConvertLength(double value, Unit from, Unit to) => Convert(Length, value, from, to);

        public static double ConvertInformation(double value, Unit from, Unit to) => Convert(Information, value, from, to);

        public static double ConvertEnergy(double value, Unit from, Unit to) => Convert(Energy, value, from, to);

        public static double ConvertSpeed(double value, Unit from, Unit to) => Convert(Speed, value, from, to);

        public static double ConvertMass(double value, Unit from, Unit to) => Convert(Mass, value, from, to);

        public static double ConvertPace(double value, Unit from, Unit to) => Convert(Pace, value, from, to);

        private static double Convert(Dictionary<Unit, double> quantity, double value, Unit from, Unit to)
        {
            if (!quantity.TryGetValue(from, out var fromSize))
            {
                throw new ArgumentException($"Unit {from} can't be converted here", nameof(from));
            }
            if (!quantity.TryGetValue(to, out var toSize))
            {
                throw new ArgumentException($"Unit {to} can't be converted here", nameof(to));
            }
            return from == to ? value : value * fromSize / toSize;
        }
    }
}
