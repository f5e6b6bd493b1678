/*
 * Simulates a rider moving along a route driven by device power. Each step takes the slope at the
 * current route distance, computes speed through the physics model, applies braking and advances
 * distance and climb. Reality settings soften climbs and add force reductions. The RouteDistance
 * setter detects jumps, capping speed and raising RouteDistanceModifiedAction. On top of the
 * inherited buffers it records RealityLevel and lap-relative RouteDistance, and adds elevation to
 * career achievements.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Achievement;
using Sydenor.Backend.Training.GroupRide;
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.Training.Sample;

namespace Sydenor.Backend.Training.Riders
{
    public sealed class RouteRider : BaseRouteRider
    {
        #region Public
        
        public double MaxSlope { get; private set; } = Double.NaN;
        public const double MaxPostTeleportSpeed = 3.0;

        public RouteRider(BaseRouteRiderSettings settings) : base(settings)
        {
            // Runs after the base constructors, so these buffers join those already created from
            // the device set; AddAttributeBuffer ignores duplicates.
            InitializeSamplesBuffers();
        }
        
        private string nameShort;
        public override string NameShort {
            get {
                if (!UseRealName) return base.NameShort;
                // Formatted once and cached. Toggling UseRealName later switches between this
                // cache and the base name but never refreshes the cache.
                return nameShort ?? (nameShort = RiderNameFormatter.FormatName(RiderDisplayStyle.NameShort, Username,
                    Firstname, Lastname));
            }
        }
        
        private string nameLong;
        public override string NameLong {
            get {
                if (!UseRealName) return base.NameLong;
                return nameLong ?? (nameLong = RiderNameFormatter.FormatName(RiderDisplayStyle.NameLong, Username,
                    Firstname, Lastname));
            }
        }
        #endregion

        public bool UseRealName { get; set; }
        public Double RealityLevel
        {
            get
            {
                return realityLevel;
            }
            set
            {
                // Only a real change counts. It marks the level as modified, records any value
                // below 1 and fires RealityLevelModifiedAction; neither flag is ever reset in this
                // class.
                if (realityLevel != value)
                {
                    realityLevel = value;
                    RealityLevelModified = true;
                    if (value < 1)
                    {
                        HasEverReducedRealityLevel = true;
                    }
                    RealityLevelModifiedAction?.Invoke();
                }
            }
        }

        public GroupRideReality RideReality { get; set; }
        public bool RealityLevelModified { get; private set; }
        public event Action RealityLevelModifiedAction;
        /// <summary>
        /// True once the reality level has been set below 1.
        /// </summary>
        public bool HasEverReducedRealityLevel { get; private set; }
        public bool RouteDistanceModified { get; private set; }
        public event Action<RouteDistanceModifiedData> RouteDistanceModifiedAction;

        #region Sample Attributes

        protected override void InitializeSamplesBuffers()
        {
            base.InitializeSamplesBuffers();
            AddAttributeBuffer(SydenorAttribute.RealityLevel);
            AddAttributeBuffer(SydenorAttribute.RouteDistance);
        }

        /// <summary>
        /// RouteDistance is recorded as distance within the current lap. RealityLevel prefers the
        /// group ride's force reduction coefficient whenever a RideReality is set.
        /// </summary>
        public override double GetCurrentValue(SydenorAttribute attribute) {
            return attribute switch {
                SydenorAttribute.RouteDistance => LapDistance,
                SydenorAttribute.RealityLevel => RideReality?.ForceReductionCoefficient ?? RealityLevel,
                _ => base.GetCurrentValue(attribute)
            };
        }

        #endregion
        
        protected override void UpdateCurrentValues(Double deltaTime, Double deltaTrainingTime)
        {
            // The base step runs first for experience. The delta check is repeated here because
            // the base does not signal whether it skipped.
            base.UpdateCurrentValues(deltaTime, deltaTrainingTime);
            if (!ShouldUpdateCurrentValues(deltaTrainingTime))
                return;

            Double slope = Route.GetSlope(RouteDistance);
            Speed = CalculateCurrentSpeedCycling(deltaTrainingTime, slope);
            UpdateDistanceAndClimb(deltaTrainingTime);
            
            // MaxSlope starts as NaN, so the first computed slope always becomes the maximum.
            if (double.IsNaN(MaxSlope) || MaxSlope < slope)
                MaxSlope = slope;
        }

        public override void BackToStart()
        {
            // Cleared before the base call so that the next RouteDistance assignment, including
            // any made while going back to the start, is only recorded and not checked as a jump.
            lastRouteDistanceUpdate = null;
            base.BackToStart();
        }
        
        #region Retake
        
        private Double CalculateCurrentSpeedCycling(Double deltaTime, Double slope)
        {
            // A missing power reading counts as 0. Only climbs are scaled by RealityLevel: a slope
            // of 0.08 at level 0.5 becomes 0.04, while descents keep their full slope.
            Double power = GetCurrentValue(SydenorAttribute.Power);
            if (Double.IsNaN(power))
                power = 0;
            if (slope > 0)
                slope *= RealityLevel;
            
            var forcedReductionCoefficient = RideReality?.ForceReductionCoefficient ?? 1;
            var speed = PhysicalModel.CalculateSpeed(Speed, power, slope, CurrentDraftingFactor, deltaTime, forcedReductionCoefficient);
            // Braking is checked at the lap-relative distance, not the total route distance.
            return TryApplyBraking(speed, LapDistance);
        }

        /// <summary>
        /// Handles a jump in the route position: caps the speed to MaxPostTeleportSpeed
        /// and notifies the listeners.
        /// </summary>
        private void HandleRouteDistanceModified(Double oldDistance, Double newDistance, Double deltaTrainingTime)
        {
            // Stays true once set; nothing in this class clears it.
            RouteDistanceModified = true;

            // Cap the speed
            if (Speed > MaxPostTeleportSpeed)
            {
                Speed = MaxPostTeleportSpeed;
            }
            
            // Notify the model
            RouteDistanceModifiedAction?.Invoke(new RouteDistanceModifiedData()
            {
                OldDistance = oldDistance,
                NewDistance = newDistance,
                DeltaTime = deltaTrainingTime
            });
        }
        
        protected override void UpdateAchievements()
        {
            base.UpdateAchievements();
            CareerSession.UpdateAchievements(CareerAchievementSampleAttribute.Elevation, new Dictionary<string, double>()
            {
                { "sample", Climb }
            });
        }

        #endregion
        
        #region Fields
        
        private Double? lastRouteDistanceUpdate;
        private Double realityLevel = 1;
        
        private static readonly NLog.ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();
        #endregion
        
        #region Other
        
        public override Double RouteDistance { 
            get => base.RouteDistance;
            set
            {
                // The first assignment after construction or BackToStart has no previous time, so
                // it is only recorded. After that, a move counts as a jump when it goes backwards
                // or exceeds 1.1 * deltaTime * 60. For example, deltaTime 0.5 allows 33, so a step
                // of 40 triggers HandleRouteDistanceModified with the previous distance as
                // OldDistance.
                var deltaTime = (lastRouteDistanceUpdate != null) ? TrainingTime - lastRouteDistanceUpdate : null;
                var deltaDistance = value - base.RouteDistance;
                lastRouteDistanceUpdate = TrainingTime;
                base.RouteDistance = value;
                if (deltaTime == null)
                    return;
                // Check if modification jump is too big and take action if so
                var maxDistanceInDeltaTime = 1.1 * (Double)deltaTime * 60;
                if (deltaDistance < 0 || deltaDistance > maxDistanceInDeltaTime)
                    HandleRouteDistanceModified(value - deltaDistance, value, (Double)deltaTime);
            }
        }
       
        #endregion
    }
    
    public class RouteDistanceModifiedData
    {
        public double OldDistance { get; set; }
        public double NewDistance { get; set; }
        public double DeltaTime { get; set; }
    }
}
