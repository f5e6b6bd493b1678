/*
 * Turns a number of seconds into one of the sixteen duration styles the switch handles, chosen by
 * the TimeFormat value. Most styles pass a custom TimeSpan pattern to FormatInternal. Some choose
 * a pattern by magnitude or delegate to another style, and a few build text by interpolation.
 */
using System;
using System.Globalization;

namespace PeldaRia.Utils.Formatters
{
    public static class TimeFormatter
    {
        public static string Format(double interval, TimeFormat formatType = TimeFormat.Style1)
        {
            // FromSeconds throws OverflowException for values outside TimeSpan's range and
            // ArgumentException for NaN.
            var ts = TimeSpan.FromSeconds(interval);
            switch (formatType)
            {
                // Custom TimeSpan patterns print no sign, and hh holds only the hours within a
                // day, so 90000 s (25 h) renders as 01:00:00.
                case TimeFormat.Style1: return FormatInternal(ts, @"hh\:mm\:ss");
                case TimeFormat.Style2: return FormatInternal(ts, @"h\:mm\:ss");
                case TimeFormat.Style3: return ts.TotalHours < 1 ? FormatInternal(ts, @"m\:ss") : Format(interval, TimeFormat.Style2);
                case TimeFormat.Style4:
                    if (ts.TotalMinutes < 1) return FormatInternal(ts, @"ss");
                    else if (ts.TotalHours < 1) return FormatInternal(ts, @"m\:ss");
                    else return Format(interval, TimeFormat.Style2);
                case TimeFormat.Style5: return FormatInternal(ts, @"hh\:mm\:ss\.f");
                case TimeFormat.Style6: return FormatInternal(ts, @"hh\:mm");
                case TimeFormat.Style7: 
                    var unsignedHoursMinutes = FormatInternal(ts, @"hh\:mm");
                    // The sign is added by hand because the pattern drops it; zero counts as
                    // positive, and -90 s gives -00:01.
                    return (interval < 0 ? "-" : "+") + unsignedHoursMinutes;
                // Math.Floor(TotalHours) folds days into hours: 90061 s gives "25 h 1 m 1 s".
                case TimeFormat.Style8: return $"{(Math.Floor(ts.TotalHours))} h {ts.Minutes} m {ts.Seconds} s";
                case TimeFormat.Style9: return $"{(Math.Floor(ts.TotalHours))}h {ts.Minutes}m {ts.Seconds}s";
                case TimeFormat.Style10: return $"{(Math.Floor(ts.TotalHours))} h {ts.Minutes} m";
                case TimeFormat.Style11: return $"{(Math.Floor(ts.TotalHours))}h {ts.Minutes}min";
                case TimeFormat.Style12: 
                    var unsignedTime = ts.Hours == 0
                        ? FormatInternal(ts, ts.Minutes == 0 ? @"ss" : @"mm\:ss")
                        : FormatInternal(ts, @"hh\:mm\:ss");
                    return (interval < 0 ? "-" : "+") + unsignedTime;
                case TimeFormat.Style13:
                    // ts.Hours is the within-day component, so a day count is not shown.
                    if (ts.Hours != 0) return FormatInternal(ts, @"h\:mm\:ss\.f");
                    return ts.Minutes != 0 ? FormatInternal(ts, @"m\:ss\.f") : FormatInternal(ts, @"s\.f");
                case TimeFormat.Style14: 
                    if (ts.TotalDays != 0) return $"{ts.Days}d {ts.Hours}h {ts.Minutes}m";
                    return ts.Hours != 0 ? $"{ts.Hours}h {ts.Minutes}m" : $"{ts.Minutes}m";
                case TimeFormat.Style15:
                    if (interval >= 60)
                    {
                        return Format(interval, TimeFormat.Style3);
                    }
                    // Below a minute only whole seconds show: 42.7 s gives "42s".
                    return $"{ts.Seconds}s";
                case TimeFormat.Style16: return ts.TotalHours < 1 ? FormatInternal(ts, @"mm\:ss") : Format(interval, TimeFormat.Style2);
                // TimeFormat values outside the switch return null.
                default: return null;
            }
        }

        private static string FormatInternal(TimeSpan timeSpan, string format)
        {
            // Invariant culture keeps the output independent of the current locale.
            return timeSpan.ToString(format, CultureInfo.InvariantCulture);
        }
    }
}
