/*
 * Extension methods that turn a raw statistic value into display text according to its statistic
 * type and unit system, and that test whether fetched statistics hold any real data. Format
 * chooses a formatter per type, and energy is first converted from kilocalories to joules.
 * UserStatisticsManager uses CheckStatisticsCalculated to decide whether a cached result is
 * returned or dropped.
 */
using System.Linq;
using SoldeTia.Bff.Model.Response.UserStatistics;
using Sydenor.Backend.Utils;
using PeldaRia.Utils.Units;

namespace Sydenor.Backend.User.Statistics
{
    public static class UserStatisticsExtensions
    {
        public static string Format(this StatisticType type, float value, UnitSystem unitSystem)
        {
            switch (type)
            {
                case StatisticType.Distance:
                    return Utils.Units.FormatDistance(value, unitSystem);
                case StatisticType.Climb:
                    return Utils.Units.FormatClimb(value, unitSystem);
                case StatisticType.Duration:
                    return TimeFormatter.Format(value, TimeFormat.VerboseHoursMinutesSpaced);
                case StatisticType.Energy:
                    return FormatEnergy(value);
                case StatisticType.AveragePower:
                    return Utils.Units.FormatPower(value, UnitsFormatter.SpacingFormat.Space);
                case StatisticType.AverageSpeed:
                    return Utils.Units.FormatSpeed(value, unitSystem);
                case StatisticType.Activities:
                    // The activity count is a float, and "F0" prints it with no decimals, rounding
                    // it: 12.6 gives "13".
                    return $"{value:F0}";
                case StatisticType.Calories:
                    return Utils.Units.FormatCalories(value);
                default:
                    // Any type without its own case falls back to the float's default
                    // culture-dependent text.
                    return value.ToString();
            }
        }

        public static bool CheckStatisticsCalculated(this UserStatisticsContractData data)
        {
            var last7Days = data.Last7Days.FirstOrDefault(d => d.Type == StatisticType.Distance);
            var last30Days = data.Last30Days.FirstOrDefault(d => d.Type == StatisticType.Distance);
            var lifetime = data.Lifetime.FirstOrDefault(d => d.Type == StatisticType.Distance);

            // A missing Distance entry gives a null Value, and null > 0 is false, so the result is
            // false only when none of the three periods has a Distance entry above zero.
            if (last7Days?.Value > 0 || last30Days?.Value > 0 || lifetime?.Value > 0)
                return true;

            return false;
        }

        private static string FormatEnergy(float value)
        {
            // The incoming value is treated as kilocalories and converted to joules, because the
            // energy formatter is given joules.
            value = (float)UnitConverter.ConvertEnergy(value, Unit.KCal, Unit.Joule);
            return Utils.Units.FormatEnergy(value);
        }
    }
}
