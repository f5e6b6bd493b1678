namespace Sydenor.Backend.Utils
{
    /// <summary>
    /// Formats a time span given in seconds. TimeFormat names the formats of PeldaRia's time
    /// formatter, member for member in the same order, so this hands the work on to it.
    /// </summary>
    public static class TimeFormatter
    {
        public static string Format(double seconds, TimeFormat format)
        {
            return global::PeldaRia.Utils.Formatters.TimeFormatter.Format(seconds,
                (global::PeldaRia.Utils.Formatters.TimeFormat)(int)format);
        }

        /// <summary>
        /// As hours, minutes and seconds (hh:mm:ss).
        /// </summary>
        public static string Format(double seconds) => Format(seconds, TimeFormat.HoursMinutesSeconds);
    }
}
