/*
 * Computes how complete a training is, as a percentage from 0 to 100 rounded to two decimals, and
 * logs its inputs at Info level.
 */
namespace Sydenor.Backend.Training.Analytics
{
    using System;
    using global::PeldaRia.Maths;
    using static global::PeldaRia.Logging.SydenorLogger;

    public static class TrainingAnalyticsExtension
    {
        private static readonly NLog.ILogger Log = GetLogger();

        public static double GetCompletePercent(this MainTrainingActivityAnalyticsData data)
        {
            // A null data object or a zero divisor gives 0 instead of an exception or a NaN or
            // infinite result.
            if (data == null) return 0;

            if (data.TrainingType == AnalyticTrainingType.Workout)
            {
                Log.Info("Calculating completion percentage of workout - [Time: {Time}, WorkedTime: {WorkedTime}]", data.Time, data.WorkedTime);
                if (data.WorkedTime != 0)
                {
                    // Workouts compare Time to WorkedTime: 1800 over 2400 gives 75. The clamp caps
                    // any overshoot at 100.
                    return VTMath.Clamp(Math.Round(data.Time / data.WorkedTime * 100, 2), 0, 100);
                }
            }
            else
            {
                Log.Info("Calculating completion percentage of route ride - [Distance: {Distance}, Route Length: {RouteLength}]", data.Distance, data.RouteLength);
                if (data.RouteLength != 0)
                {
                    // Route rides compare Distance to RouteLength: 12.3456 over 20 gives 61.728,
                    // which is rounded to 61.73.
                    return VTMath.Clamp(Math.Round(data.Distance / data.RouteLength * 100, 2), 0, 100);
                }
            }

            return 0;
        }
    }
}
