/*
 * Runs a workout on a route. On each update, workout time (training time plus skipped time,
 * clamped to the workout's length) picks the current interval. The interval's target, interpolated
 * for ramps and scaled by the effort multiplier, is written into the rider, and measured power
 * plus target watts are fed to the execution tracker. TrainingCompleted is raised once when
 * workout time reaches the workout's duration. Resistance uses slope mode with a ramp blend for
 * free-ride, sim-mode and slope workouts; otherwise WorkoutTargetPowerController sets the power
 * target. Skips move workout time forward, are logged in EffortData and are charged to the
 * tracker, which decides whether the run counts as completed.
 */
using System;
using Caliburn.Micro;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Device;
using Sydenor.Backend.Multiplayer;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training.Analytics;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Sample;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Workout.Model;
using UnityEngine;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Training.Workout;
using Sydenor.Backend.Training.Workout.FtpTest;
using PeldaRia.Maths;
using Sydenor.Backend.Utils;
using PeldaRia.Utils;
using MPCommon.Messages;
using PeldaRia.Utils.Clocks;

namespace Sydenor.Backend.Training
{
    public class WorkoutTraining : BaseRouteTraining<WorkoutRider>, IMultiplayerTraining<WorkoutRider>
    {
        /// <summary>
        /// Range that SetEffortMultiplicator clamps to.
        /// </summary>
        public const double MinEffortMultiplicator = 0.5;
        public const double MaxEffortMultiplicator = 1.5;

        /// <summary>
        /// Start point of the slope ramp blend, and the slope target for slope workouts while not
        /// running.
        /// </summary>
        private const double PauseTargetSlope = 0.005;
        /// <summary>
        /// Serves as the fixed sim-mode slope, as the per-percent factor for free-ride slopes, and
        /// as the percent factor for FTP targets.
        /// </summary>
        private const double SimModeTargetSlope = 0.01;
        /// <summary>
        /// Pause wattage used when the rider's FTP is not positive.
        /// </summary>
        private const int PauseTargetWatts = 100;

        private WeakEvent<EventHandler> trainingCompleted;
        /// <summary>
        /// IsCompleted stays true on later updates, so this flag keeps the event from firing more
        /// than once.
        /// </summary>
        private bool trainingCompletedInvoked;

        public readonly ValvoLiaAthlete ValvoLiaAthlete;

        /// <summary>
        /// Sum of all skip durations; it is added to training time to get workout time.
        /// </summary>
        private double skippedTime;
        /// <summary>
        /// Workout time at which the current interval began; it drives ramp progress and the
        /// remaining time used by the safe-skip check.
        /// </summary>
        private double currentIntervalStartTimeStamp;
        /// <summary>
        /// Set on an interval change and cleared by the next resistance update, which passes it to
        /// the power controller only on power paths.
        /// </summary>
        private bool intervalChangedThisFrame;
        private double effortMultiplicator = 1;

        public int CurrentIntervalIndex { get; private set; }
        public ResistanceControlMode ClassicWorkoutControlMode { get; set; }

        public WorkoutExecutionTracker ExecutionTracker { get; }
        public WorkoutRunEffortData EffortData { get; }

        public double EffortMultiplicator
        {
            get => effortMultiplicator;
            private set => effortMultiplicator = value;
        }

        private readonly double adaptivePauseWatts;

        private readonly WorkoutTargetPowerController targetPowerController;

        public WorkoutTraining(WorkoutRider rider, RouteDetail route, Guid trainingSessionId, ValvoLiaAthlete ccaAthlete,
            IFeatureFlagManager featureFlagManager = null
        ) : base(route, rider, trainingSessionId, rider.Workout.IsFtpTest ? ActivityTrainingType.WorkoutFtpTest : ActivityTrainingType.Workout)
        {
            adaptivePauseWatts = ComputeAdaptivePauseWatts(rider.Ftp);
            // A rider who has stopped pedalling (0 W) gets the pause wattage, then eases up to the
            // target over the same window as the resume ramp.
            targetPowerController = new WorkoutTargetPowerController(Clock.ClockInstance, lowPower: 0,
                powerSeed: (int)Math.Round(adaptivePauseWatts), rampUpTimespan: RampDurationSeconds);
            ValvoLiaAthlete = ccaAthlete;

            // Receives rider.Ftp after the WorkoutRider constructor may already have replaced it.
            ExecutionTracker = new WorkoutExecutionTracker(rider.Workout, rider.Ftp, rider.PowerZones, featureFlagManager);
            EffortData = new WorkoutRunEffortData(rider);
        }

        public int? CurrentCareerLevelIndex => CareerSession?.CurrentLevelIndex;

        public double RealityLevel => 1;

        public event EventHandler TrainingCompleted
        {
            add => trainingCompleted += value;
            remove => trainingCompleted -= value;
        }

        /// <summary>
        /// Erg switching is unavailable in FTP tests and in free-ride intervals.
        /// </summary>
        public bool IsErgSwitchEnabled =>
            !MainRider.Workout.IsFtpTest && CurrentInterval.IntervalType != IntervalType.FreeRide;

        public WorkoutDetail Workout => MainRider.Workout;
        public double WorkoutTime => GetWorkoutTime(Time);
        public WorkoutSegment CurrentInterval => this.Workout.Intervals[CurrentIntervalIndex];

        public WorkoutSegment PreviousInterval => ListUtils.GetPrevious(Workout.Intervals, CurrentIntervalIndex);
        public WorkoutFtpTestResult FtpTestResult { get; set; }

        /// <summary>
        /// Workout time is clamped at the duration, so completion holds once training time plus
        /// skips reaches it.
        /// </summary>
        private bool IsCompleted => WorkoutTime >= this.Workout.Duration;

        /// <summary>
        /// A completed run also has to stay within the tracker's 20% skip allowance.
        /// </summary>
        public bool CountsAsCompleted => IsCompleted && ExecutionTracker.IsWorkoutEligible;

        public void GetTimes(out double time, out double workoutTime)
        {
            time = Time;
            workoutTime = GetWorkoutTime(time);
        }

        public void Skip(double skipDuration)
        {
            // A non-positive duration is neither logged nor charged to the tracker, but it is
            // still added to skippedTime before the interval is re-evaluated.
            if (skipDuration > 0)
            {
                GetTimes(out double time, out double workoutTime);
                EffortData.Skips.Add(new WorkoutIntervalSkip()
                {
                    TrainingTime = time,
                    WorkoutTime = workoutTime,
                    Duration = skipDuration
                });
                // This runs before skippedTime changes, so the skip is charged to the segment
                // still in progress; UpdateCurrentInterval then moves on.
                ExecutionTracker.SkipCurrentSegment(skipDuration);
            }

            skippedTime += skipDuration;
            UpdateCurrentInterval();
        }

        public bool IsSafeToSkipCurrentSegment()
        {
            // Example: in a 3600 s workout the allowance is 720 s; with 600 s already skipped and
            // 150 s left in this interval, 750 > 720, so skipping is not safe.
            double passedCurrentSegmentDuration = WorkoutTime - currentIntervalStartTimeStamp;
            double remainingIntervalDuration =
                Math.Max(0,
                    CurrentInterval.Duration - passedCurrentSegmentDuration);
            return ExecutionTracker.TotalSkippedDuration + remainingIntervalDuration <=
                   ExecutionTracker.TotalWorkoutDuration * WorkoutExecutionTracker.MaxSafeSkippedPart;
        }

        public bool SetEffortMultiplicator(double value)
        {
            value = VTMath.Clamp(value, MinEffortMultiplicator, MaxEffortMultiplicator);
            // Returns true only when the clamped value actually changes.
            if (value != EffortMultiplicator)
            {
                EffortMultiplicator = value;
                return true;
            }

            return false;
        }

        public override void Update()
        {
            // Done first, so that target watts and the tracker's segment index match this frame.
            UpdateCurrentInterval();

            var currentPower = MainRider.GetCurrentValue(SydenorAttribute.Power);
            var targetPower = GetPowerTargetWatts();

            // Uses Unity's frame delta; the tracker groups frames into slices of about one second
            // and scores paused slices as 0.
            ExecutionTracker.Update(UnityEngine.Time.deltaTime, currentPower, targetPower, IsPaused);

            base.Update();

            if (IsCompleted)
            {
                if (!trainingCompletedInvoked)
                {
                    SafeInvoke(trainingCompleted);
                    trainingCompletedInvoked = true;
                }
            }
        }

        public TrainerType GetTrainerType() => DeviceSet.ToTrainerType();

        public MpRideMode GetRideMode() => MpRideMode.Workout;

        private static double ComputeAdaptivePauseWatts(double ftp)
        {
            // Example: FTP 200 gives 80 W; FTP 100 gives 40, raised to 60; FTP 400 gives 160,
            // capped at 120; FTP 0 falls back to 100.
            if (ftp > 0)
            {
                var percentage = 0.4;
                var calculated = percentage * ftp;
                return Math.Max(60, Math.Min(calculated, 120));
            }

            return PauseTargetWatts;
        }

        /// <summary>
        /// Applies the given slope to the controller. While the ramp is in progress,
        /// the slope is blended from PauseTargetSlope toward the given slope.
        /// </summary>
        /// <param name="requireIsRunningForRamp">When true, the blending is applied only while running.</param>
        private bool ApplySlopeWithRamp(ResistanceController controller, double slope, bool requireIsRunningForRamp = false)
        {
            // Blend example: a target of 0.05 at progress 0.5 gives 0.005 + (0.05 - 0.005) * 0.5 =
            // 0.0275.
            if (RampProgress < 1.0)
            {
                bool allowRamp = !requireIsRunningForRamp || IsRunning;
                if (allowRamp)
                {
                    slope = PauseTargetSlope +
                            (slope - PauseTargetSlope) * RampProgress;
                }
            }

            // Cleared on slope paths as well, so a stale interval change is not passed to the
            // power controller later.
            intervalChangedThisFrame = false;
            return controller.SetTargetSlope(MainRider.PhysicalModel, slope, MainRider.DraftingController?.FactorForResistanceControl ?? 0);
        }

        protected override bool UpdateResistanceCycling(ResistanceController controller)
        {
            double? power = null;
            var powerBufferNow = 0d;
            // Power stays null when there is no sample or the sample is invalid; the controller
            // receives that null.
            if (deviceSetManager.DeviceSet.CurrentValue(SydenorAttribute.Power) is TrainingSample ts &&
                TrainingSampleValidator.IsValid(ts))
            {
                power = deviceSetManager.DeviceSet.CurrentValue(SydenorAttribute.Power).Value;
            }

            // FreeRide: slope mode with the slope of the current segment.
            if (CurrentInterval.IntervalType == IntervalType.FreeRide)
            {
                // Turns a percentage into a fraction, so 3 becomes 0.03.
                double slope = SimModeTargetSlope * CurrentInterval.FreeRideSegmentSlopePercent;
                return ApplySlopeWithRamp(controller, slope);
            }

            // Sim mode overrides every interval that is not free ride with a fixed 1% slope.
            if (ClassicWorkoutControlMode == ResistanceControlMode.SimMode)
            {
                double slope = SimModeTargetSlope;
                return ApplySlopeWithRamp(controller, slope);
            }

            switch (Workout.WorkoutSegmentsType)
            {
                case SegmentType.Power:
                case SegmentType.PowerWeight:
                case SegmentType.Ftp:
                    powerBufferNow = GetPowerTargetWatts();
                    break;
                case SegmentType.Slope:
                    // The rider's TargetValue already includes the effort multiplier; the ramp
                    // blend applies only while running.
                    var targetSlope = IsRunning ? MainRider.TargetValue : PauseTargetSlope;
                    return ApplySlopeWithRamp(controller, targetSlope, requireIsRunningForRamp: true);
                default:
                    break;
            }

            // Erg mode is reported only for power-based workouts.
            bool supportsControlMode = ClassicWorkoutControlMode == ResistanceControlMode.ErgMode &&
                                       (Workout.WorkoutSegmentsType == SegmentType.Power ||
                                        Workout.WorkoutSegmentsType == SegmentType.PowerWeight ||
                                        Workout.WorkoutSegmentsType == SegmentType.Ftp);

            var target = targetPowerController.ComputeTargetPower(
                powerBufferNow,
                power,
                adaptivePauseWatts,
                RampProgress,
                intervalChangedThisFrame,
                IsRunning,
                TotalTime,
                supportsControlMode
            );

            intervalChangedThisFrame = false;

            return controller.SetTargetPower(target);
        }

        private double GetPowerTargetWatts()
        {
            switch (Workout.WorkoutSegmentsType)
            {
                case SegmentType.Power:
                    return MainRider.TargetValue;

                case SegmentType.PowerWeight:
                    // The watts-per-kilogram target is multiplied by the rider's weight.
                    return MainRider.TargetValue * MainRider.Weight;

                case SegmentType.Ftp:
                    // Example: a target of 90 with an FTP of 250 gives 0.01 * 90 * 250 = 225 W.
                    return SimModeTargetSlope * MainRider.TargetValue * MainRider.Ftp;

                default:
                    return 0;
            }
        }

        private void UpdateCurrentInterval()
        {
            var idx = Workout.GetIntervalIndex(WorkoutTime);
            // On a change, the tracker's index is kept in step, the interval start is recorded,
            // and a lap is taken.
            if (idx != CurrentIntervalIndex)
            {
                CurrentIntervalIndex = idx;
                ExecutionTracker.CurrentSegmentIndex = CurrentIntervalIndex;

                // set workout zero timestamp for current interval
                currentIntervalStartTimeStamp = WorkoutTime;

                intervalChangedThisFrame = true;
                this.Lap();
            }

            // Recomputed on every call, so ramp targets move continuously; TargetValueOrig keeps
            // the value before the effort multiplier.
            MainRider.TargetValueOrig = GetIntervalTargetValue();
            MainRider.TargetValue = GetIntervalTargetValue() * EffortMultiplicator;
            MainRider.WorkoutTime = WorkoutTime;
        }

        private double GetIntervalTargetValue()
        {
            if (CurrentInterval.IntervalType == IntervalType.Ramp)
            {
                // Example: a ramp from 100 to 200 over 60 s, 15 s in, gives a progress of 0.25 and
                // a value of 125; Mathf.Lerp clamps progress to [0, 1].
                double progress = (WorkoutTime - currentIntervalStartTimeStamp) / CurrentInterval.Duration;
                return Mathf.Lerp(CurrentInterval.PrimaryStartValue, CurrentInterval.PrimaryEndValue,
                    (float)progress);
            }
            else
            {
                return CurrentInterval.PrimaryValue;
            }
        }

        private double GetWorkoutTime(double trainingTime) =>
            VTMath.Clamp(trainingTime + skippedTime, 0, this.Workout.Duration);

        private void SafeInvoke(WeakEvent<EventHandler> callback)
        {
            callback?.Call(this, EventArgs.Empty);
        }

        public override MainTrainingActivityAnalyticsData GetAnalyticsData()
        {
            MainTrainingActivityAnalyticsData analyticsData = base.GetAnalyticsData();
            analyticsData.RouteId = RouteId;
            // Reports the planned workout duration rather than the time ridden, or 0 when there is
            // no workout.
            analyticsData.WorkedTime = Workout?.Duration ?? 0;
            analyticsData.WorkoutId = Workout?.Id;
            return analyticsData;
        }
    }
}
