/*
 * Holds the focus-mode widget choice: exactly three main indicators and five secondary ones, with
 * IsValid checking only those counts. The copy constructor copies a valid source's lists and
 * otherwise falls back to SetDefaultValues, so a copy is always valid. CreateDefault ignores its
 * variant and returns the defaults. The lists are public mutable fields, so a caller can break the
 * counts; RideScreenCustomizationManager resets to defaults after an edit that does.
 */
using System.Collections.Generic;

namespace Sydenor.Backend.Training.Customization
{
    public class FocusModeScreenCustomization
    {
        public const int ExtendedWidgetsCount = 3;
        public List<TrainingStatsMainIndicatorType> ExtendedWidgets = new();
        public const int ReducedWidgetsCount = 5;
        public List<TrainingStatsIndicatorType> ReducedWidgets = new();

        public FocusModeScreenCustomization()
        {
        }

        /// <summary>
        /// New lists are made so later edits to this instance never change the lists of other.
        /// </summary>
        public FocusModeScreenCustomization(FocusModeScreenCustomization other)
        {
            if (other.IsValid)
            {
                ExtendedWidgets = new List<TrainingStatsMainIndicatorType>(other.ExtendedWidgets);
                ReducedWidgets = new List<TrainingStatsIndicatorType>(other.ReducedWidgets);
            }
            else
            {
                SetDefaultValues();
            }
        }

        public void SetDefaultValues()
        {
            ExtendedWidgets = new List<TrainingStatsMainIndicatorType>()
            {
                TrainingStatsMainIndicatorType.Power, 
                TrainingStatsMainIndicatorType.HeartRate, 
                TrainingStatsMainIndicatorType.Speed
            };
            ReducedWidgets = new List<TrainingStatsIndicatorType>()
            {
                TrainingStatsIndicatorType.Cadence, 
                TrainingStatsIndicatorType.PowerPerWeight, 
                TrainingStatsIndicatorType.BurnedKcal,
                TrainingStatsIndicatorType.SpeedMax,
                TrainingStatsIndicatorType.AdvancedGrade
            };
        }
        
        /// <summary>
        /// Only counts are checked, so duplicates pass. Example: three extended and four reduced
        /// entries give false.
        /// </summary>
        public bool IsValid => ExtendedWidgets.Count == ExtendedWidgetsCount
                               && ReducedWidgets.Count == ReducedWidgetsCount;

        /// <summary>
        /// The variant argument is discarded; every variant gets the same defaults.
        /// </summary>
        public static FocusModeScreenCustomization CreateDefault(RideScreenVariant _)
        {
            var widget = new FocusModeScreenCustomization();
            widget.SetDefaultValues();

            return widget;
        }
    }
}
