using System;

namespace PeldaRia.Utils.Units
{
    /// <summary>
    /// Serialized by index, so inserting or reordering members changes values already saved; append
    /// new members at the end.
    /// </summary>
    [Serializable]
    public enum Unit
    {
        None,
        One,
        Percent,
        Tss,
        Nanosecond,
        Microsecond,
        Millisecond,
        Second,
        Minute,
        Hour,
        Day,
        Millimeter,
        Centimeter,
        Meter,
        Kilometer,
        Inch,
        Feet,
        Mile,
        Kilogram,
        Pound,
        Watt,
        Kilowatt,
        WattPerKg,
        PercentFtp,
        Joule,
        Kilojoule,
        Megajoule,
        Calorie,
        MetersPerSecond,
        KilometersPerHour,
        MilesPerHour,
        BeatsPerMinute,
        RevolutionsPerMinute,
        
        // Degrees
        Celcius,
        Fahrenheit,
        
        // Bytes
        Byte,
        Kilobyte,
        Megabyte,
        Gigabyte,
        
        // Cadence
        StepsPerMinute,
        
        // Speed back to front
        MinutesPerKilometer,
        MinutesPerMile
    }

    /// <summary>
    /// Saved as integers, so keep member order fixed.
    /// </summary>
    [Serializable]
    public enum UnitSystem
    {
        Metric,
        English,
    }
}
