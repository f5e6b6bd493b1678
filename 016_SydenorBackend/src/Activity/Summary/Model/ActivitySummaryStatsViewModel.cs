/*
 * Copies the headline statistics of an activity for the summary screen. Durations pass through the
 * shared rounding helper, cadence and speed come from the activity's timeseries stats, and the
 * other values are taken as they are.
 */
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Activity.Model.Upload;

namespace Sydenor.Backend.Activity.Summary.Model
{
    public class ActivitySummaryStatsViewModel
    {
        public double Distance { get; }
        public double Elevation { get; }
        public double MovingTime { get; }
        public double TotalTime { get; }
        public double TSS { get; }
        public double IF { get; }
        public double AvgCadence { get; }
        public double AvgSpeed { get; }
        public double BurnedKCal { get; }
        public int? RateOfPerceivedExertion { get; }
        public int? SydenorTrainingLoad { get; }

        public ActivitySummaryStatsViewModel(ITrainingActivity activity)
        {
            Distance = activity.ElapsedDistanceInMeters;
            Elevation = activity.ElevationGainInMetres;
            // Moving and total time use the same rounding helper as the lap durations, so totals
            // and lap rows round alike.
            MovingTime = ActivityRoundingHelper.RoundDurationSeconds(activity.MovingTimeInSeconds);
            TotalTime = ActivityRoundingHelper.RoundDurationSeconds(activity.ElapsedTimeInSeconds);
            TSS = activity.TrainingStressScore;
            IF = activity.IntensityFactor;
            // An attribute with no stats entry yields NaN rather than zero, so absent data stays
            // distinct from a real zero average.
            AvgCadence = activity.TimeseriesStats.TryGetValue(SydenorAttribute.Cadence, out var cadenceStats) ? cadenceStats.Avg : double.NaN;
            AvgSpeed = activity.TimeseriesStats.TryGetValue(SydenorAttribute.Speed, out var speedStats) ? speedStats.Avg : double.NaN;
            BurnedKCal = activity.BurnedKCal;
            RateOfPerceivedExertion = activity.RateOfPerceivedExertion;
            SydenorTrainingLoad = activity.SydenorTrainingLoad;
        }
    }
}
