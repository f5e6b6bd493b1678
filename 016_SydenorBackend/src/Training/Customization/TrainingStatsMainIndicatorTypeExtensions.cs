/*
 * Classifies main-widget indicator types and maps them to the general indicator enum. Is3SecAvg
 * picks the three 3-second-average types; HasAvgValue is false only for calories, kJ, distance and
 * elevation; HasColoredIcon is true only for the six power, power-per-weight and FTP types.
 * ToBaseIndicatorType maps each main type to its TrainingStatsIndicatorType counterpart, and
 * unlisted values give None.
 */
namespace Sydenor.Backend.Training.Customization
{
    public static class TrainingStatsMainIndicatorTypeExtensions
    {
        public static bool Is3SecAvg(this TrainingStatsMainIndicatorType type)
        {
            // Exactly the 3-second variants of power, power per weight and FTP; their plain
            // variants give false.
            return type == TrainingStatsMainIndicatorType.Power3SecAvg ||
                   type == TrainingStatsMainIndicatorType.PowerPerWeight3SecAvg ||
                   type == TrainingStatsMainIndicatorType.Ftp3SecAvg;
        }

        /// <summary>
        /// The default arm is true, so any value not listed, including one added later, reports an
        /// average value.
        /// </summary>
        public static bool HasAvgValue(this TrainingStatsMainIndicatorType type) =>
            type switch
            {
                TrainingStatsMainIndicatorType.Calories => false,
                TrainingStatsMainIndicatorType.KJ => false,
                TrainingStatsMainIndicatorType.Distance => false,
                TrainingStatsMainIndicatorType.Elevation => false,
                _ => true
            };

        /// <summary>
        /// The default arm is false, so only these six power-family types get a colored icon.
        /// </summary>
        public static bool HasColoredIcon(this TrainingStatsMainIndicatorType type) =>
            type switch
            {
                TrainingStatsMainIndicatorType.Power => true,
                TrainingStatsMainIndicatorType.Power3SecAvg => true,
                TrainingStatsMainIndicatorType.PowerPerWeight => true,
                TrainingStatsMainIndicatorType.PowerPerWeight3SecAvg => true,
                TrainingStatsMainIndicatorType.Ftp => true,
                TrainingStatsMainIndicatorType.Ftp3SecAvg => true,
                _ => false
            };

        /// <summary>
        /// Not one-to-one: Power3SecAvg keeps its own 3-second base type, but PowerPerWeight3SecAvg
        /// and Ftp3SecAvg collapse to PowerPerWeight and Ftp. Some names change too: Calories
        /// becomes BurnedKcal, KJ becomes Energy and Elevation becomes Climb.
        /// </summary>
        public static TrainingStatsIndicatorType ToBaseIndicatorType(this TrainingStatsMainIndicatorType type) =>
            type switch
            {
                TrainingStatsMainIndicatorType.Power => TrainingStatsIndicatorType.Power,
                TrainingStatsMainIndicatorType.PowerPerWeight => TrainingStatsIndicatorType.PowerPerWeight,
                TrainingStatsMainIndicatorType.Power3SecAvg => TrainingStatsIndicatorType.Power3SecAvg,
                TrainingStatsMainIndicatorType.PowerPerWeight3SecAvg => TrainingStatsIndicatorType.PowerPerWeight,
                TrainingStatsMainIndicatorType.Ftp => TrainingStatsIndicatorType.Ftp,
                TrainingStatsMainIndicatorType.Ftp3SecAvg => TrainingStatsIndicatorType.Ftp,
                TrainingStatsMainIndicatorType.Speed => TrainingStatsIndicatorType.Speed,
                TrainingStatsMainIndicatorType.HeartRate => TrainingStatsIndicatorType.HeartRate,
                TrainingStatsMainIndicatorType.Cadence => TrainingStatsIndicatorType.Cadence,
                TrainingStatsMainIndicatorType.Calories => TrainingStatsIndicatorType.BurnedKcal,
                TrainingStatsMainIndicatorType.KJ => TrainingStatsIndicatorType.Energy,
                TrainingStatsMainIndicatorType.Distance => TrainingStatsIndicatorType.Distance,
                TrainingStatsMainIndicatorType.Elevation => TrainingStatsIndicatorType.Climb,
                _ => TrainingStatsIndicatorType.None
            };
    }
}
