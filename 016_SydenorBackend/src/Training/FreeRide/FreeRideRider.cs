/*
 * Simulates a rider riding a route under a target power, a target slope, or no control type, which
 * marks a warmup or cooldown rider. The constructor picks the attribute whose buffer records the
 * target, and GetCurrentValue answers that attribute with TargetValue. Each update converts
 * current power into speed through the physical model, using the target grade in slope mode and
 * the route grade otherwise, then advances distance and climb. In slope mode, climb and descent
 * follow the target grade instead of the route.
 */
using System;
using Sydenor.Backend.Workout.ControlWorkout;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Riders.Settings;

namespace Sydenor.Backend.Training.FreeRide
{
    public sealed class FreeRideRider : BaseRouteRider
    {
        /// <summary>
        /// Floor applied to each computed speed after braking; the zero-power path returns 0 before
        /// reaching it.
        /// </summary>
        private const double MinSpeed = 2;
        private const double DefaultSlope = 0;
        
        private readonly bool accumulatesCareerExperience;
        
        private SydenorAttribute TargetResistanceControlModeAttribute { get; set; }
        
        public double Descend { get; private set; }
        
        public double TargetValue { get; set; }
        public ControlWorkoutType? ControlWorkoutType { get; }
        public bool IsWarmupOrCooldownRider => ControlWorkoutType == null;

        /// <summary>
        /// Warmup or cooldown riders report a flat 0, slope mode reports the target value as the
        /// grade, and power mode uses the base route slope.
        /// </summary>
        public override float Slope => IsWarmupOrCooldownRider
            ? (float)DefaultSlope
            : ControlWorkoutType == Backend.Workout.ControlWorkout.ControlWorkoutType.Slope
                ? (float)TargetValue
                : base.Slope;

        public FreeRideRider(FreeRideRiderSettings settings) : base(settings)
        {
            TargetValue = settings.TargetValue;
            ControlWorkoutType = settings.ControlWorkoutType;
            accumulatesCareerExperience = settings.ShouldAccumulateCareerExperience;
            
            SydenorAttribute targetResistanceControlModeAtr;
            // A null type records target power just like power mode; any other enum value throws,
            // so a new control type needs a case here.
            switch (ControlWorkoutType)
            {
                case null:
                case Backend.Workout.ControlWorkout.ControlWorkoutType.Power:
                    targetResistanceControlModeAtr = SydenorAttribute.TargetPower;
                    break;
                case Backend.Workout.ControlWorkout.ControlWorkoutType.Slope:
                    targetResistanceControlModeAtr = SydenorAttribute.TargetSlope;
                    break;
                default:
                    throw new Exception($"Unknown {nameof(ControlWorkoutType)}: {ControlWorkoutType}");
            }
            
            TargetResistanceControlModeAttribute = targetResistanceControlModeAtr;

            // Runs last because the override adds a buffer for
            // TargetResistanceControlModeAttribute, which is only known after the switch.
            InitializeSamplesBuffers();
        }

        protected override void InitializeSamplesBuffers()
        {
            base.InitializeSamplesBuffers();
            AddAttributeBuffer(TargetResistanceControlModeAttribute);
            AddAttributeBuffer(SydenorAttribute.Speed);
            AddAttributeBuffer(SydenorAttribute.Distance);
        }

        public override double GetCurrentValue(SydenorAttribute attribute)
        {
            if (attribute == TargetResistanceControlModeAttribute)
                return TargetValue;
            
            return base.GetCurrentValue(attribute);
        }

        protected override void UpdateCurrentValues(double deltaTime, double deltaTrainingTime)
        {
            base.UpdateCurrentValues(deltaTime, deltaTrainingTime);
            
            if (!ShouldUpdateCurrentValues(deltaTrainingTime))
                return;

            Speed = CalculateCurrentSpeedCycling(deltaTrainingTime);
            UpdateDistanceAndClimb(deltaTrainingTime);
        }

        protected override void UpdateSydenorExperience(double deltaTrainingTime)
        {
            // Only riders without a control type can opt out; controlled rides always reach the
            // base.
            if(IsWarmupOrCooldownRider && !accumulatesCareerExperience)
                return;

            base.UpdateSydenorExperience(deltaTrainingTime);
        }
        protected override double CalculateDeltaClimb(double oldDistance, double newDistance)
        {
            if (ControlWorkoutType == Backend.Workout.ControlWorkout.ControlWorkoutType.Slope)
            {
                // Climb is distance times the target grade: a distance of 100 with TargetValue
                // 0.05 gives 5. With TargetValue -0.03 it adds 3 to Descend and returns 0 climb.
                var climpFromLastSample = (newDistance - oldDistance) * TargetValue;
                Descend += Math.Abs(Math.Min(climpFromLastSample, 0));
                return Math.Max(climpFromLastSample, 0);
            }

            return base.CalculateDeltaClimb(oldDistance, newDistance);
        }
        
        private double CalculateCurrentSpeedCycling(double deltaTime)
        {
            var power = GetCurrentValue(SydenorAttribute.Power);

            double ret;
            // In slope mode any non-NaN power, even zero or negative, goes to the physical model,
            // so the zero-power early return applies only outside slope mode.
            if (ControlWorkoutType == Backend.Workout.ControlWorkout.ControlWorkoutType.Slope && !double.IsNaN(power))
            {
                ret = PhysicalModel.CalculateSpeed(Speed, power, TargetValue, CurrentDraftingFactor, deltaTime);
            }
            else if (double.IsNaN(power) || power <= 0)
            {
                //If power is NaN or power == 0, we ride in Free Ride without any incentive to go faster
                return 0;
            }
            else
            {
                var slope = Route?.GetSlope(RouteDistance) ?? 0;
                ret = PhysicalModel.CalculateSpeed(Speed, power, slope, CurrentDraftingFactor, deltaTime);
            }

            ret = TryApplyBraking(ret, LapDistance);
            
            return Math.Max(ret, MinSpeed);
        }

        public override void BackToStart()
        {
            // Only the route distance is reset; speed and accumulated values are kept.
            RouteDistance = 0;
        }

        public override void Finish(double trainingTime)
        {
            // Writes one last sample at the training time truncated by the cast, so 125.8 becomes
            // 125.
            TryAddCurrentValueToBuffers((int)trainingTime);
        }

        protected override int GetSampleCount()
        {
            // Counts samples using the target attribute's buffer, and returns 0 if that buffer was
            // never added.
            return !this.samplesBuffers.TryGetValue(TargetResistanceControlModeAttribute, out var buffer) ? 0 : buffer.Count;
        }
    }
}
