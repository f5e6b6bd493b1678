using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.User.Model;

namespace Sydenor.Backend.ProgressReport.Model
{
    /// <summary>
    /// Training status, recovery and seven-day load as they stand, with the load change against an
    /// earlier state when one is given.
    /// </summary>
    public class ProgressReportTrainingInsightsViewModel
    {
        /// <summary>
        /// Null when the insights carry no training score.
        /// </summary>
        public TrainingScoreData TrainingStatus { get; }
        /// <summary>
        /// Null when the insights carry no recovery score.
        /// </summary>
        public TrainingScoreData Recovery { get; }
        public int SevenDayLoad { get; }
        /// <summary>
        /// Null without an earlier state to compare with.
        /// </summary>
        public int? SevenDayLoadChange { get; }
        public int OptimalLoadMin { get; }
        public int OptimalLoadMax { get; }

        public bool HasTrainingStatus => TrainingStatus != null;
        /// <summary>
        /// Only a boundary with room between its ends counts, since the load is placed within it.
        /// </summary>
        public bool HasOptimalLoad { get; }
        public bool IsBelowOptimalLoad => HasOptimalLoad && SevenDayLoad < OptimalLoadMin;
        public bool IsAboveOptimalLoad => HasOptimalLoad && SevenDayLoad > OptimalLoadMax;

        /// <summary>
        /// current must not be null; before may be null. Example: a load of 90 before and 120 now
        /// gives a change of +30.
        /// </summary>
        public ProgressReportTrainingInsightsViewModel(TrainingInsightsContractData before,
            TrainingInsightsContractData current)
        {
            TrainingStatus = TrainingScoreData.FromContractData(current.TrainingScore);
            Recovery = TrainingScoreData.FromContractData(current.RecoveryScore);
            SevenDayLoad = current.Last7DaysTrainingLoad;
            SevenDayLoadChange = before != null ? current.Last7DaysTrainingLoad - before.Last7DaysTrainingLoad : null;

            var boundary = current.TrainingLoadBoundary;
            OptimalLoadMin = boundary?.Min ?? 0;
            OptimalLoadMax = boundary?.Max ?? 0;
            HasOptimalLoad = boundary != null && boundary.Max > boundary.Min;
        }
    }
}
