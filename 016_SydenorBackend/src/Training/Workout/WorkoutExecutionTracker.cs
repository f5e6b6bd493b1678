using System;
using System.Collections.Generic;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Workout.Model;
using System.Linq;
using Sydenor.Backend.FeatureFlags;
using UnityEngine;

namespace Sydenor.Backend.Training.Workout
{
    /// <summary>
    /// Scores each segment from sampled power against target, tracks skipped time, and decides
    /// whether the workout is still eligible to count as completed.
    /// </summary>
    public class WorkoutExecutionTracker
    {
        public const double MaxSafeSkippedPart = 0.2;

        private readonly float fullStarThreshold = DefaultFullStarThreshold;
        private readonly float halfStarThreshold = DefaultHalfStarThreshold;
        
        private const float DefaultFullStarThreshold = 0.12f;
        private const float DefaultHalfStarThreshold = 0.3f;

        /// <summary>Minimum average segment score for a full star.</summary>
        public const float FullStarMinPercentage = 88f;

        /// <summary>Minimum average segment score for a half star.</summary>
        public const float HalfStarMinPercentage = 70f;

        private readonly double powerZone7Threshold;
        private readonly double powerZone1Threshold;
        
        // Cache for displayed score updates
        private float timeSinceLastUpdate;
        private const float ScoreUpdateInterval = 1f; // Calculate score every second

        private float CoinsPerMinute { get; }

        public double TotalWorkoutDuration { get; }
        public int CurrentSegmentIndex { get; set; }

        public readonly List<WorkoutSegmentExecution> SegmentExecutions = new List<WorkoutSegmentExecution>();
        public double TotalSkippedDuration { get; private set; }

        public bool IsWorkoutEligible { get; private set; } = true;

        public WorkoutExecutionTracker(WorkoutDetail workout, double userFtp, IUserZoneItemsContainer powerZones, IFeatureFlagManager featureFlagManager = null)
        {
            if (workout.Duration > 0)
            {
                // Coins per minute spread the completion reward over the workout; 60 coins over
                // 1800 s is 2 per minute. With zero duration it stays 0.
                CoinsPerMinute = workout.CoinsForCompletion / (workout.Duration / 60f);
            }

            // Read star thresholds from feature flags; use defaults if provider is unavailable or flag not set.
            if (featureFlagManager != null)
            {
                var cfg = featureFlagManager.GetJson<Sydenor.Backend.Training.Workout.WorkoutScoringConfig>(
                    Sydenor.Backend.FeatureFlags.FeatureFlag.WorkoutScoring);
                if (cfg != null)
                {
                    fullStarThreshold = cfg.FullStarThreshold;
                    halfStarThreshold = cfg.HalfStarThreshold;
                }
            }

            SegmentExecutions.Clear();

            // Default zone limits when no zone list applies: 150% and 55% of FTP.
            powerZone7Threshold = userFtp * 1.5;
            powerZone1Threshold = userFtp * 0.55f;
            // Dynamic zone thresholds from user's zone settings if available
            if (userFtp > 0)
            {
                var items = powerZones?.Items;
                // The highest zone's lower bound and the lowest zone's upper bound replace the
                // defaults when zones exist.
                if (items != null && items.Length > 0)
                {
                    // Last zone → its lower bound marks high-intensity targets
                    var zone7 = powerZones.Items[powerZones.Items.Length - 1];
                    powerZone7Threshold = zone7.AbsMin;

                    // First zone → its upper bound marks low-intensity targets
                    var zone1 = powerZones.Items[0];
                    powerZone1Threshold = zone1.AbsMax;
                }
            }
            
            timeSinceLastUpdate = 0f;
            
            // One execution record per interval, in the same order, so CurrentSegmentIndex indexes
            // both lists.
            SegmentExecutions = workout.Intervals.ConvertAll(segment => 
                new WorkoutSegmentExecution(segment, CoinsPerMinute));
                
            TotalWorkoutDuration = workout.Intervals.Sum(s => s.Duration);
            CurrentSegmentIndex = 0;
        }

        public void Update(float deltaTime, double currentPower, double targetPower, bool isPaused)
        {
            if (CurrentSegmentIndex < 0 || CurrentSegmentIndex >= SegmentExecutions.Count)
                return;

            timeSinceLastUpdate += deltaTime;
            // Scoring runs about once a second with the accumulated delta, so each sample carries
            // its full elapsed time.
            if (timeSinceLastUpdate < ScoreUpdateInterval)
                return;

            float trackedDelta = timeSinceLastUpdate;
            timeSinceLastUpdate = 0f;

            var currentSegment = SegmentExecutions[CurrentSegmentIndex];
            ProcessExecution(currentSegment, trackedDelta, currentPower, targetPower, isPaused);
        }

        public void SkipCurrentSegment(double remainingDuration)
        {
            if (CurrentSegmentIndex < 0 || CurrentSegmentIndex >= SegmentExecutions.Count)
                return;
                
            var currentSegment = SegmentExecutions[CurrentSegmentIndex];
            
            // Reset the timer so we don't accidentally close out the next chunk early
            timeSinceLastUpdate = 0f; 

            currentSegment.Skip(remainingDuration);
            TotalSkippedDuration += remainingDuration;
            CheckEligibility();
        }

        /// <summary>
        /// Returns an average score 0-100 across segments. 
        /// </summary>
        public double GetTotalExecutionScore()
        {
            if (SegmentExecutions.Count == 0) return 0;
            var executedSegments = SegmentExecutions.Where(seg => seg.TotalDuration > 0).ToList();
            // Segments with zero recorded duration are left out; if none have any, the score is
            // 100.
            if (executedSegments.Count == 0) return 100;
            return executedSegments.Sum(seg => seg.AverageScore) / executedSegments.Count; 
        }

        /// <summary>
        /// Charges the unplayed rest of the current segment and every later segment as skipped,
        /// which can clear eligibility.
        /// </summary>
        public void FinalizeExecution()
        {
            // Complete any partial remaining duration for the current segment
            if (CurrentSegmentIndex >= 0 && CurrentSegmentIndex < SegmentExecutions.Count)
            {
                var currentSegment = SegmentExecutions[CurrentSegmentIndex];
                double remaining = currentSegment.Definition.Duration - currentSegment.TotalDuration;
                // The 0.001 tolerance avoids recording floating point leftovers as skips.
                if (remaining > 0.001f)
                {
                    currentSegment.Skip(remaining);
                    TotalSkippedDuration += remaining;
                }
            }

            // Skip all remaining unexecuted segments
            for (int i = CurrentSegmentIndex + 1; i < SegmentExecutions.Count; i++)
            {
                var laterSegment = SegmentExecutions[i];
                laterSegment.Skip(laterSegment.Definition.Duration);
                TotalSkippedDuration += laterSegment.Definition.Duration;
            }

            CheckEligibility();
        }

        private void ProcessExecution(WorkoutSegmentExecution currentSegment, float deltaTime, double currentPower, double targetPower, bool isPaused)
        {
            double scoreValue = 0;

            if (!isPaused)
            {
                // Paused time is still added to the segment, but it scores 0.
                scoreValue = CalculateScore(currentPower, targetPower, currentSegment.Definition);
            }

            currentSegment.AddExecution(deltaTime, scoreValue, targetPower);
            
            CheckEligibility();
        }

        private double CalculateScore(double currentPower, double targetPower, WorkoutSegment definition)
        {
            // FreeRide always scores full, and a non-positive target always scores 0, which also
            // prevents dividing by zero.
            if (definition.IntervalType == IntervalType.FreeRide)
                return 100.0;
            if (targetPower <= 0) return 0;

            // Above the top zone only undershoot is penalised and below the bottom zone only
            // overshoot; with a 0.12 threshold a 400 W high target scores full from 352 W.
            bool isHighTarget = targetPower >= powerZone7Threshold;
            bool isLowTarget = targetPower <= powerZone1Threshold;
            
            // |current - target| / target
            double relativeDifference = Math.Abs(currentPower - targetPower) / targetPower;

            // Full Star Match
            // Middle zones: within the full star threshold of target
            // Top zone: at least (1 - full star threshold) of target
            if (!isHighTarget && !isLowTarget && relativeDifference <= fullStarThreshold)
                return 100.0;
                
            if (isHighTarget && currentPower >= targetPower * (1 - fullStarThreshold))
                return 100.0;

            // Bottom zone: at most (1 + full star threshold) of target
            if (isLowTarget && currentPower <= targetPower * (1 + fullStarThreshold))
                return 100.0;

            // Half Star Match
            // Middle zones: within the half star threshold of target
            // Top zone: at least (1 - half star threshold) of target
            if (!isHighTarget && !isLowTarget && relativeDifference <= halfStarThreshold)
                return 75.0;
                
            if (isHighTarget && currentPower >= targetPower * (1 - halfStarThreshold))
                return 75.0;
                
            // Bottom zone: at most (1 + half star threshold) of target
            if (isLowTarget && currentPower <= targetPower * (1 + halfStarThreshold))
                return 75.0;
                
            // No Star Match
            return 0.0;
        }

        private void CheckEligibility()
        {
            if (TotalWorkoutDuration <= 0) return;
        
            double skippedPart = TotalSkippedDuration / TotalWorkoutDuration;

            // Eligibility is recomputed each time, so it can become true again only if skipped
            // time goes down, which shown code never does.
            IsWorkoutEligible = skippedPart <= MaxSafeSkippedPart;
        }
    }
}
