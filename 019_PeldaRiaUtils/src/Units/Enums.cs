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
        MinutesPerMile,

        // Heart-rate and power zone; the zone number is part of the value ("Z2").
        Zone,

        // Other names of the units above (same values), as the app's code names them.
        Foot = Feet,
        Bytes = Byte,
        Kilobytes = Kilobyte,
        Megabytes = Megabyte,
        Gigabytes = Gigabyte,
        MeterPerSecond = MetersPerSecond,
        KilometerPerHour = KilometersPerHour,
        MilePerHour = MilesPerHour,
        WattKilogram = WattPerKg,
        BeatPerMinute = BeatsPerMinute,
        RevolutionPerMinute = RevolutionsPerMinute,
        StepPerMinute = StepsPerMinute,
        MinutePerKilometer = MinutesPerKilometer,
        MinutePerMile = MinutesPerMile,
        // Calorie is the dietary calorie, shown as kcal.
        Kilocalorie = Calorie,
        // FTP values are percentages of the rider's FTP.
        FunctionalThresholdPower = PercentFtp,
        TrainingStressScore = Tss,
        KCal = Calorie,
        kmh = KilometersPerHour,
        mph = MilesPerHour,
        B = Byte,
        MB = Megabyte,
    }

    /// <summary>
    /// Saved as integers, so keep member order fixed.
    /// </summary>
    [Serializable]
    public enum UnitSystem
    {
        Metric,
        English,

        // Another name of English, as the app's code names it (same value).
        Imperial = English,
        // US customary units: miles and feet, as English.
        Ussc = English,
    }
}
