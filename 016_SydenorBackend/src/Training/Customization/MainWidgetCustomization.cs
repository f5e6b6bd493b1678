/*
 * Holds the main widget's large indicator and its list of smaller indicators, with defaults chosen
 * per ride-screen variant. CreateDefault builds an instance from GetDefaultMainType and
 * GetDefaultIndicators. Every call to GetDefaultIndicators builds a new list, so defaults are
 * never shared between instances. Every variant gets Power3SecAvg as its main type; Watch differs
 * only by leaving HeartRate out of the indicators.
 */
using System.Collections.Generic;

namespace Sydenor.Backend.Training.Customization
{
    public class MainWidgetCustomization
    {
        public TrainingStatsMainIndicatorType MainIndicatorType;
        /// <summary>
        /// Null after the parameterless constructor until assigned; CreateDefault always fills it.
        /// </summary>
        public List<TrainingStatsIndicatorType> SelectedIndicators;

        public MainWidgetCustomization()
        {
        }

        /// <summary>
        /// other.SelectedIndicators must not be null, since the List constructor throws on a null
        /// collection; the copy gets its own list.
        /// </summary>
        public MainWidgetCustomization(MainWidgetCustomization other)
        {
            MainIndicatorType = other.MainIndicatorType;
            SelectedIndicators = new List<TrainingStatsIndicatorType>(other.SelectedIndicators);
        }

        public static MainWidgetCustomization CreateDefault(RideScreenVariant variant) =>
            new()
            {
                MainIndicatorType = GetDefaultMainType(variant),
                SelectedIndicators = GetDefaultIndicators(variant)
            };

        public static List<TrainingStatsIndicatorType> GetDefaultIndicators(RideScreenVariant variant)
        {
            // Workout and the fallback give Speed, HeartRate, Cadence; Watch gives only Speed and
            // Cadence.
            return variant switch
            {
                RideScreenVariant.Workout => new List<TrainingStatsIndicatorType>
                {
                    TrainingStatsIndicatorType.Speed,
                    TrainingStatsIndicatorType.HeartRate,
                    TrainingStatsIndicatorType.Cadence,
                },
                RideScreenVariant.Watch => new List<TrainingStatsIndicatorType>
                {
                    TrainingStatsIndicatorType.Speed,
                    TrainingStatsIndicatorType.Cadence,
                },
                _ => new List<TrainingStatsIndicatorType>
                {
                    TrainingStatsIndicatorType.Speed,
                    TrainingStatsIndicatorType.HeartRate,
                    TrainingStatsIndicatorType.Cadence,
                }
            };
        }

        public static TrainingStatsMainIndicatorType GetDefaultMainType(RideScreenVariant variant)
        {
            // All three arms return Power3SecAvg, so the variant does not change the result.
            return variant switch
            {
                RideScreenVariant.Workout => TrainingStatsMainIndicatorType.Power3SecAvg,
                RideScreenVariant.Watch => TrainingStatsMainIndicatorType.Power3SecAvg,
                _ => TrainingStatsMainIndicatorType.Power3SecAvg
            };
        }
    }
}
