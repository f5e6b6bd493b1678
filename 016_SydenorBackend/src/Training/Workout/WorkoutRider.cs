/*
 * A route rider driven by a workout. The constructor may replace the rider's FTP with the one from
 * IWorkoutManager, picks the one target attribute that matches the workout's segment type, and
 * registers sample buffers for that attribute and for heart rate. TargetValue is written from
 * outside (WorkoutTraining sets it on every update), and GetCurrentValue reports it for all four
 * target attributes. Speed comes from measured power, the route slope and the physical model.
 */
using Caliburn.Micro;
using Sydenor.Backend.Device;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.Training.Sample;
using Sydenor.Backend.User;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Workout.Model;
using System;

namespace Sydenor.Backend.Training.Workout
{
    public sealed class WorkoutRider : BaseRouteRider
    {
        /// <summary>
        /// Chosen once in the constructor; it keys both the extra sample buffer and the count
        /// returned by GetSampleCount.
        /// </summary>
        private readonly SydenorAttribute workoutTargetAttribute;
        /// <summary>
        /// Floor on the computed speed, applied only when power is non-zero and not NaN; its units
        /// follow PhysicalModel.CalculateSpeed.
        /// </summary>
        private const double MinSpeed = 2;

        public WorkoutRider(WorkoutRiderSettings settings) : base(settings)
        {
            Workout = settings.WorkoutData;

            var workoutManager = IoC.Get<IWorkoutManager>();
            // FTP is replaced only when the manager resolves and its value passes the MmdFtp
            // check; otherwise the FTP set by the base constructor stays.
            if (workoutManager != null)
            {
                var ftpTest = workoutManager.GetTargetFtp(Workout?.FtpOverride);
                if (UserConstants.MmdFtp.IsValid(ftpTest))
                    Ftp = ftpTest;
            }

            // An unrecognised segment type throws, so the rider cannot be built for it.
            workoutTargetAttribute = Workout.WorkoutSegmentsType switch
            {
                SegmentType.Power => SydenorAttribute.TargetPower,
                SegmentType.PowerWeight => SydenorAttribute.TargetPowerPerKg,
                SegmentType.Ftp => SydenorAttribute.TargetFtp,
                SegmentType.Slope => SydenorAttribute.TargetSlope,
                _ => throw new Exception($"Unknown {nameof(WorkoutType)}: {Workout.WorkoutSegmentsType}")
            };

            // Runs after workoutTargetAttribute is assigned, because the override adds a buffer
            // keyed by it.
            InitializeSamplesBuffers();
        }

        public WorkoutDetail Workout { get; }
        public double TargetValue { get; set; }
        public double TargetValueOrig { get; set; }
        public double WorkoutTime { get; set; }

        public override double GetCurrentValue(SydenorAttribute attribute)
        {
            switch (attribute)
            {
                case SydenorAttribute.TargetPower or SydenorAttribute.TargetPowerPerKg
                    or SydenorAttribute.TargetFtp or SydenorAttribute.TargetSlope:
                    return TargetValue;
                default:
                    return base.GetCurrentValue(attribute);
            }
        }

        protected override void UpdateCurrentValues(double deltaTime, double deltaTrainingTime)
        {
            base.UpdateCurrentValues(deltaTime, deltaTrainingTime);
            // Speed and distance only advance on ticks that the base class allows.
            if (!ShouldUpdateCurrentValues(deltaTrainingTime))
            {
                return;
            }

            Speed = CalculateCurrentSpeedCycling(deltaTrainingTime);
            UpdateDistanceAndClimb(deltaTrainingTime);
        }

        private double CalculateCurrentSpeedCycling(double deltaTime)
        {
            var power = GetCurrentValue(SydenorAttribute.Power);

            // Zero or NaN power stops the rider at 0 without applying MinSpeed.
            if (double.IsNaN(power) || power == 0)
            {
                return 0;
            }

            var slope = Route.GetSlope(RouteDistance);
            // The previous Speed is the model's starting state; braking at the lap distance is
            // applied before the MinSpeed floor.
            var speed = PhysicalModel.CalculateSpeed(Speed, power, slope, CurrentDraftingFactor, deltaTime);
            speed = TryApplyBraking(speed, LapDistance);
            return Math.Max(speed, MinSpeed);
        }

        public override void BackToStart()
        {
            RouteDistance = 0;
        }

        public override void Finish(double trainingTime)
        {
            // The final sample is written at the training time truncated to whole seconds.
            TryAddCurrentValueToBuffers((int)trainingTime);
        }

        protected override void InitializeSamplesBuffers()
        {
            base.InitializeSamplesBuffers();
            AddAttributeBuffer(workoutTargetAttribute);
            AddAttributeBuffer(SydenorAttribute.HeartRate);
        }

        protected override int GetSampleCount()
        {
            if (samplesBuffers.TryGetValue(workoutTargetAttribute, out var buffer))
            {
                return buffer.Count;
            }

            return 0;
        }
    }

    public class WorkoutRiderSettings : BaseRouteRiderSettings
    {
        public WorkoutDetail WorkoutData;
    }
}
