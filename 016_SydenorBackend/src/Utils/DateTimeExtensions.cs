/*
 * Subtracts a TimeSpan from a date but returns DateTime.MinValue instead of throwing when the
 * result would fall at or below MinValue.
 */
using System;

namespace Sydenor.Backend.Utils
{
    public static class DateTimeExtensions
    {
        public static DateTime SafeSubtract(this DateTime dateTime, TimeSpan timeSpan)
        {
            var minValue = DateTime.MinValue;

            if (minValue.Ticks < dateTime.Ticks - timeSpan.Ticks)
            {
                return dateTime - timeSpan;
            }

            return DateTime.MinValue;
        }
    }
}
