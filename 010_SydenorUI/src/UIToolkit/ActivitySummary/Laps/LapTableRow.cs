/*
 * Fills one row of a lap table from a single lap view model. It writes the title, duration,
 * distance and optional averages into labels looked up by name in the cloned template. A metric
 * the lap lacks shows "-" instead of a formatted value. The zone bar takes its tint from the lap's
 * segment zone. The execution cell is shown, hidden or filled with "-" depending on whether the
 * lap has an execution score or is a free-ride segment. All work happens in the constructor, so
 * the row shows the lap as it was at that moment.
 */
using UnityEngine;
using UnityEngine.UIElements;
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.Utils;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Formatters;

namespace Sydenor.UI.UIToolkit.ActivitySummary.Laps
{
    using TimeFormatter = Sydenor.Backend.Utils.TimeFormatter;
    public class LapTableRow : UitkTemplateScript
    {
        /// <summary>
        /// Added to the Background element only for the summary row, so styles can set it apart
        /// from ordinary lap rows.
        /// </summary>
        private const string SummaryClass = "summary-line";

        private const string GreatWorkoutExecutionClass = "great-score";
        private const string PerfectWorkoutExecutionClass = "perfect-score";
        
        /// <summary>
        /// Placeholder for a missing average and for the execution value of free-ride segments.
        /// </summary>
        private const string InvalidValue = "-";
        
        public LapTableRow(VisualElement root, ActivitySummaryLapViewModel lap, bool isSummary = false) : base(root)
        {
            // background
            {
                var background = root.AssertQ("Background");
                background.EnableInClassList(SummaryClass, isSummary);
            }
            
            // title name
            {
                var nameLabel = root.AssertQ<Label>("NameLabel");
                nameLabel.text = lap.Title;
            }
            
            // duration
            {
                var durationLabel = root.AssertQ<Label>("DurationLabel");
                durationLabel.text = TimeFormatter.Format(lap.Duration.TotalSeconds);
            }
            
            // distance
            {
                var distanceLabel = root.AssertQ<Label>("DistanceLabel");
                distanceLabel.text = Units.FormatDistance(lap.DistanceInMeters, UnitSystem);
            }

            // average heart rate
            {
                var avgHrLabel = root.AssertQ<Label>("AvgHRLabel");
                // The Has flag decides between formatted text and the placeholder, so an absent
                // reading is never formatted as a number.
                avgHrLabel.text = lap.HasAvgHeartRate ? Units.FormatHeartRate(lap.AvgHeartRate).ToUpper() : InvalidValue;
            }
            
            // average cadence
            {
                var avgCadenceLabel = root.AssertQ<Label>("AvgCadenceLabel");
                avgCadenceLabel.text = lap.HasAvgCadence ? Units.FormatCadence(lap.AvgCadence).ToUpper() : InvalidValue;
            }
            
            // average power
            {
                var avgPowerLabel = root.AssertQ<Label>("AvgPowerLabel");
                avgPowerLabel.text = lap.HasAvgPower ? Units.FormatPower(lap.AvgPower).ToUpper() : InvalidValue;
            }

            // workout zone color
            {
                var zoneColorBar = root.AssertQ("ZoneColorBar");
                // A lap without a segment zone gets a clear tint, which leaves the bar with no
                // visible colour.
                zoneColorBar.style.unityBackgroundImageTintColor = lap.WorkoutSegmentZone?.Color ?? Color.clear;
            }
            
            // workout execution
            {
                var workoutExecution = root.AssertQ("Execution");
                // The cell is hidden only when the lap has neither an execution score nor a
                // free-ride segment.
                if (!lap.HasWorkoutExecution && !lap.IsFreeRideSegment)
                {
                    workoutExecution.SetDisplay(false);
                }
                else
                {
                    workoutExecution.SetDisplay(true);

                    // Free ride is checked first, so it wins even when an execution score is also
                    // present: the icon is hidden and the value reads "-".
                    if (lap.IsFreeRideSegment)
                    {
                        // don't show icon
                        var icon = workoutExecution.AssertQ("Icon");
                        icon.SetDisplay(false);
                        
                        var executionValue = workoutExecution.AssertQ<Label>("Value");
                        executionValue.text = InvalidValue;
                    }
                    else
                    {
                        var executionValue = workoutExecution.AssertQ<Label>("Value");
                        // The "0" format prints a whole-number percent, so 97.6 appears as "98%".
                        executionValue.text = $"{lap.WorkoutExecution:0}%";
                    
                        // The two flags are applied independently, so a lap flagged both great and
                        // perfect carries both classes.
                        workoutExecution.EnableInClassList(GreatWorkoutExecutionClass, lap.IsGreatExecution);
                        workoutExecution.EnableInClassList(PerfectWorkoutExecutionClass, lap.IsPerfectExecution);
                    }
                }
            }
        }
    }
}
