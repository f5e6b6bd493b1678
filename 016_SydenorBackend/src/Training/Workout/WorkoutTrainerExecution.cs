/*
 * Holds the star-threshold settings read from a feature flag, and the per-segment scoring state.
 * Each WorkoutSegmentExecution builds a time-weighted mean score from AddExecution slices and Skip
 * calls; skipped time counts as score 0. The mean is then mapped to a star state using the
 * tracker's percentage constants. Coins earned scale with that mean and with the segment's total
 * duration.
 */
using System;
using Sydenor.Backend.Workout.Model;

namespace Sydenor.Backend.Training.Workout
{
    /// <summary>
    /// Relative tolerances on target power, used by WorkoutExecutionTracker.CalculateScore in place
    /// of its defaults.
    /// </summary>
    [Serializable]
    public class WorkoutScoringConfig
    {
        public float FullStarThreshold { get; set; }
        public float HalfStarThreshold { get; set; }
    }

    public class WorkoutSegmentExecution
    {
        public WorkoutSegment Definition { get; }
        private float CoinsPerMinute { get; }

        public double TotalDuration { get; private set; }
        public double AverageScore { get; private set; }
        private double AccumulatedTargetPower { get; set; }
        public double SkippedDuration { get; private set; }
        public SegmentScoreState LastInstantState { get; private set; }

        public WorkoutSegmentExecution(WorkoutSegment definition, float coinsPerMinute)
        {
            Definition = definition;
            CoinsPerMinute = coinsPerMinute;
            TotalDuration = 0;
            AverageScore = 0;
            LastInstantState = SegmentScoreState.NoStar;
            // Until data arrives, a segment counts as fully skipped, so GetAverageTargetPower
            // returns 0 for it.
            SkippedDuration = definition.Duration; // Assume fully skipped until execution data arrives
        }

        public void AddExecution(float deltaTime, double scoreValue, double targetPower)
        {
            // The first slice drops the assumed skip, so later skips count only time that was
            // actually skipped.
            if (TotalDuration == 0)
            {
                SkippedDuration = 0;
            }
            TotalDuration += deltaTime;
            
            // Example: a mean of 100 over 2 s, then 1 s scored 0, gives a total of 3 s and a mean
            // of 100 + (0 - 100) * 1/3 = 66.7.
            if (TotalDuration > 0)
            {
                // Time-weighted running mean
                AverageScore = AverageScore + (scoreValue - AverageScore) * (deltaTime / TotalDuration);
            }

            // Target power is summed over time here and divided by the executed time in
            // GetAverageTargetPower.
            AccumulatedTargetPower += targetPower * deltaTime;

            UpdateState();
        }

        public void Skip(double remainingDuration)
        {
            if (TotalDuration == 0)
            {
                SkippedDuration = 0;
            }
            // A skip adds to both totals, which dilutes the mean. Example: a mean of 90 over 8 s
            // plus a 2 s skip gives 90 * 8 / 10 = 72.
            SkippedDuration += remainingDuration;
            TotalDuration += remainingDuration;

            double scoreDuringSkip = 0; // No power is effectively 0 score

            if (TotalDuration > 0 && remainingDuration > 0)
            {
                AverageScore = AverageScore + (scoreDuringSkip - AverageScore) * (remainingDuration / TotalDuration);
            }
            
            UpdateState();
        }

        private void UpdateState()
        {
            // A mean of 88 or more earns a full star, 70 or more a half star; anything lower earns
            // none.
            LastInstantState = AverageScore >= WorkoutExecutionTracker.FullStarMinPercentage ? SegmentScoreState.FullStar :
                AverageScore >= WorkoutExecutionTracker.HalfStarMinPercentage ? SegmentScoreState.HalfStar : SegmentScoreState.NoStar;
        }

        /// <summary>
        /// Returns target power averaged only over actually executed (non-skipped) time.
        /// Returns 0 if the entire segment was skipped.
        /// </summary>
        public double GetAverageTargetPower()
        {
            // Skipped time is counted in TotalDuration, so it is taken back out here.
            double actualExecutedTime = TotalDuration - SkippedDuration;
            if (actualExecutedTime <= 0)
                return 0;            
            return AccumulatedTargetPower / actualExecutedTime;
        }

        public SegmentScoreState SegmentScoreState => LastInstantState;

        public int GetEarnedCoins()
        {
            // Example: 10 coins per minute, a mean of 75 and 120 s give 10 * 0.75 * 120 / 60 = 15;
            // any fraction is truncated.
            return (int)(CoinsPerMinute * (AverageScore / 100.0) * TotalDuration / 60.0);
        }
    }
}
