/*
 * Tracks a ramp FTP test inside a workout and returns its state on each update. The test starts
 * once the current interval is a test segment. It finishes when the workout moves to a non-test
 * interval, or when the rider's 3-second average power stays at or below 80% of the interval's
 * primary value for 5 seconds. That power check is skipped during the first 5 seconds after the
 * start. While the test runs, segment controls, pausing and resistance buttons are disabled. The
 * result reads the previous interval and, if it was a test segment, takes 75% of its primary
 * value, rounded, as FTP.
 */
using System;
using PeldaRia.Utils.Clocks;
using Sydenor.Backend.Training;
using Sydenor.Backend.Workout.Model;
using Sydenor.Backend.Training.Workout.FtpTest;
using Sydenor.Backend.Training.Sample;

namespace Sydenor.UI.Workout.Training.FtpTest
{
    public class WorkoutRampTestController : BaseWorkoutFtpTestController
    {
        private const int PowerDropCorrectionPeriodSeconds = 5;
        private const float MinimalTargetPowerPercentage = 0.8f;

        /// <summary>
        /// Default (zero) means no power drop is being timed.
        /// </summary>
        private TimeSpan powerDropDetectionTimestamp;
        private TimeSpan testStartedTimestamp;

        public override bool SegmentControlButtonsEnabled => CurrentState != FtpTestState.Running;
        public override bool CanPause => CurrentState != FtpTestState.Running;
        public override bool ResistanceButtonsEnabled => CurrentState != FtpTestState.Running;

        public WorkoutRampTestController(WorkoutTraining workoutTraining) : base(WorkoutType.RampTest, workoutTraining)
        {
        }

        public override FtpTestState UpdateTest()
        {

            if (CurrentState == FtpTestState.NotStarted)
            {
                var currentSegment = training.CurrentInterval;
                if (currentSegment != null && currentSegment.IsTestSegment)
                {
                    OnTestStart();
                    return CurrentState;
                }
            }

            // Any state other than Running, including NotStarted on a non-test interval or
            // Finished, returns here and clears any pending drop timer.
            if (CurrentState != FtpTestState.Running)
            {
                powerDropDetectionTimestamp = default;
                return CurrentState;
            }

            if (CurrentState == FtpTestState.Running)
            {
                var currentSegment = training.CurrentInterval;
                if (currentSegment != null && !currentSegment.IsTestSegment) // test segment is completed, all other are ignored for test purposes - rider can simply ignore them
                {
                    CurrentState = FtpTestState.Finished;
                    OnTestFinish();
                    return CurrentState;
                }
            }

            // Grace period: if the test started at 100 s, every update before 105 s returns
            // without checking power.
            if (Clock.Now - testStartedTimestamp < TimeSpan.FromSeconds(PowerDropCorrectionPeriodSeconds))
            {
                return CurrentState;
            }

            // For a primary value of 250 the minimum is 200, so a 3-second average of 190 starts
            // or continues the drop countdown.
            var minimalTargetPower = training.CurrentInterval.PrimaryValue * MinimalTargetPowerPercentage;
            var averagePower = training.MainRider.PowerBuffer.GetMovingAverage(ValuesBufferStatsTimeSpan.TimeSpan3Seconds);

            // The first low reading only records the time; the countdown is shown from the next
            // update onward.
            if (powerDropDetectionTimestamp == default)
            {
                if (averagePower < minimalTargetPower)
                {
                    powerDropDetectionTimestamp = Clock.Now;
                }

                return CurrentState;
            }

            // The comparison is strict, so an average exactly equal to the minimum keeps the
            // countdown running.
            if (averagePower > minimalTargetPower)
            {
                HideInfoView();
                powerDropDetectionTimestamp = default;
                return CurrentState;
            }

            // If the drop was detected at 200 s and it is now 203.5 s, 1.5 s remains and is shown.
            // From 205 s on, the test finishes.
            var powerDropCorrectionRemainingSeconds = TimeSpan.FromSeconds(PowerDropCorrectionPeriodSeconds) - (Clock.Now - powerDropDetectionTimestamp);
            if (powerDropCorrectionRemainingSeconds <= TimeSpan.Zero)
            {
                CurrentState = FtpTestState.Finished;
                OnTestFinish();
                return CurrentState;
            }

            UpdateInfoView(FtpTestInfoViewType.Violation, powerDropCorrectionRemainingSeconds.TotalSeconds);

            return CurrentState;
        }

        protected override WorkoutFtpTestResult CalculateResult()
        {
            // The previous interval is the last one completed; if it is missing or is not a test
            // segment, the test fails.
            var lastCompletedTestSegment = training.PreviousInterval;
            if (lastCompletedTestSegment == null || !lastCompletedTestSegment.IsTestSegment)
            {
                return new WorkoutFtpTestResult { Success = false };
            }

            // FTP is 75% of the segment's primary value, rounded: 300 gives 225 and 301 gives
            // 225.75, which rounds to 226. The index comes from the workout's interval list.
            return new WorkoutFtpTestResult
            {
                WorkoutType = testType,
                Success = true,
                Ftp = (int)Math.Round(lastCompletedTestSegment.PrimaryValue * 0.75), // ramp test FTP formula
                LastCompletedTestSegmentIndex = training.Workout.Intervals.IndexOf(lastCompletedTestSegment)
            };
        }

        protected override void OnTestStart()
        {
            base.OnTestStart();

            // Set after the base start, and the 5-second grace period in UpdateTest is measured
            // from this time.
            testStartedTimestamp = Clock.Now;
        }
    }
}
