/*
 * Simulates a pace-partner bot on a route in one of two modes. In ride-together mode, a PID
 * controller drives power toward a formation slot offset from the main rider. That power is
 * rate-limited, turned into speed by the physical model and braked to the route limit. Otherwise a
 * RiderBehaviorSimulation built from the route's slopes produces power, speed and distance from a
 * target watts-per-kilogram. Pacing selects normal, crawling or stopped behavior, and TeleportTo
 * or BackToStart reposition the rider and reset controller or simulation state.
 */
using System;
using JetBrains.Annotations;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.Training.Sample;
using Sydenor.Backend.Training.Simulation;
using Sydenor.Backend.User;
using Sydenor.Backend.Utils;
using PeldaRia.GeoMaths;

namespace Sydenor.Backend.Training.Riders
{
    public class PacePartnerRider : SydenorRider, IRouteRider
    {
        private RiderBehaviorSimulation riderSimulation;

        /// <summary>
        /// Ride-together power may move at most this much per second of training time.
        /// </summary>
        private const double RideTogetherMaxPowerChangePerSecond = 200d;
        /// <summary>
        /// Watts per kilogram to follow when the main rider's power is not positive.
        /// </summary>
        private const double DefaultFollowWkg = 2.0;
        private const double CrawlingMaxWkg = 2.0;

        private PacePartnerPacing pacing;
        private float targetWkg;

        private readonly RouteRider mainRider;
        private readonly PidController pidController;
        /// <summary>
        /// Added to the main rider's distance to get this rider's target slot; it may be negative
        /// for riders behind.
        /// </summary>
        private double formationDistanceOffset;

        public int Id
        {
            get => riderId;
            set => riderId = value;
        }

        public Trajectory Route { get; }

        public double RouteDistance { get; private set; }
        private double Power { get; set; }
        private double Cadence { get; set; }

        public double LapDistance => RouteDistance;
        public bool IsAtFinish => RouteDistance >= Route.Length;

        public double FinishTime { get; private set; }

        public override string NameShort => Username;
        public override string NameLong => Username;

        public bool HiddenInRiderListViews { get; set; }
        public UserAvatarSetup AvatarSetup { get; }
        public bool IsPriorityRider { get; set; }
        public double RealityLevel { get; set; } = 1.0;

        /// <summary>
        /// The setter pushes base power into the simulation, e.g. 2.5 × 70 = 175. In ride-together
        /// mode there is no simulation, so only the value is stored.
        /// </summary>
        public float TargetWkg
        {
            get => targetWkg;
            set
            {
                targetWkg = value;
                if (riderSimulation != null)
                {
                    riderSimulation.BasePower = targetWkg * Weight;
                }
            }
        }

        public int PacePartnerId { get; }

        [CanBeNull]
        public Action<(float oldValue, float newValue)> AdjustingTargetPower { get; set; }

        public bool IsRideTogether { get; }
        public int FormationLaneIndex { get; set; }
        public bool InPacePartnerCluster { get; set; }
        /// <summary>
        /// True in ride-together mode or when placed in a pace-partner cluster.
        /// </summary>
        public bool HoldsFormationLane => IsRideTogether || InPacePartnerCluster;

        public PacePartnerRider(PacePartnerRiderSettings settings) : base(settings)
        {
            Route = settings.Route;
            // A synthetic id derived from the username.
            FirebaseUid = $"pace-partner-{settings.UserName}-firebaseUid";
            Ftp = settings.PacePartner.Ftp;

            TargetWkg = settings.PacePartner.Wkg;
            PacePartnerId = settings.PacePartner.Id;
            IsRideTogether = settings.IsRideTogether;
            FormationLaneIndex = settings.FormationLaneIndex;

            RouteMaxSpeed = settings.RouteMaxSpeed;
            mainRider = settings.MainRider;
            formationDistanceOffset = settings.FormationDistanceOffset;

            // Exactly one of pidController and riderSimulation is created, which is why later
            // calls use ?. or branch on IsRideTogether.
            if (IsRideTogether)
            {
                pidController = new PidController(70f, 0.5f, 5f);
            }
            else
            {
                var behaviorData = RiderBehaviorData.Default;
                var physicalModel = PhysicalModel;
                var behavior = new RiderBehavior(behaviorData);
                var (slopes, curvatureRadii, routeMaxSpeeds) = RoutePassSimulation.ExtractSlopes(Route, behavior);

                riderSimulation = new RiderBehaviorSimulation(behavior, TargetWkg * Weight, physicalModel, RouteMaxSpeed, slopes, curvatureRadii, routeMaxSpeeds, Route.Length);
                // The first noise argument is derived from PacePartnerId, so different partners
                // get different noise.
                riderSimulation.SetPowerNoise(PacePartnerId * 13.3467f, 0.01f, 0.05f);
            }

            Username = settings.UserName;
            Gender = settings.Gender;
            AvatarUrl = settings.AvatarUrl;
            AvatarSetup = settings.AvatarSetup;
            Speed = settings.InitialSpeed;
            RouteMaxSpeed = settings.RouteMaxSpeed;

            FinishTime = double.MaxValue;
        }

        /// <summary>
        /// Clearing the controller stops error accumulated for the old offset from jolting power
        /// toward the new slot.
        /// </summary>
        public void UpdateTargetDistanceOffset(double offset)
        {
            formationDistanceOffset = offset;
            pidController?.Reset();
        }

        /// <summary>
        /// Clamps to 0.5–5.5, e.g. 6.0 becomes 5.5. An unchanged value raises no
        /// AdjustingTargetPower callback.
        /// </summary>
        public void AdjustPower(float targetWkg)
        {
            var oldWkg = TargetWkg;

            targetWkg = UnityEngine.Mathf.Clamp(targetWkg, 0.5f, 5.5f);

            if (UnityEngine.Mathf.Approximately(targetWkg, oldWkg))
            {
                return;
            }

            TargetWkg = targetWkg;

            AdjustingTargetPower?.Invoke((oldWkg, TargetWkg));
        }

        /// <summary>
        /// Positive means ahead of the main rider, e.g. 20 ahead at speed 10 gives 2 seconds. At
        /// zero speed only the sign remains, as ±infinity, and a zero gap gives negative infinity.
        /// </summary>
        public double GetTimeGapTo(double mainRiderDistance)
        {
            var gapDistance = RouteDistance - mainRiderDistance;

            if (Speed > 0)
            {
                return gapDistance / Speed;
            }

            if (gapDistance > 0)
            {
                return double.PositiveInfinity;
            }

            return double.NegativeInfinity;
        }

        /// <summary>
        /// The next UpdateCurrentValues recomputes these values, so this only zeroes them until
        /// then.
        /// </summary>
        public void Stop()
        {
            Power = 0;
            Speed = 0;
            Cadence = 0;
        }

        public void BackToStart()
        {
            RouteDistance = 0;
            Speed = 0;
            FinishTime = double.MaxValue;
            pidController?.Reset();
            // NaN join power is passed to the simulation's teleport.
            riderSimulation?.TeleportTo(0, 0, double.NaN);
        }

        public void SetMultiLap(int _, double __)
        {
            throw new NotSupportedException("Pace partner riders are not supported for multi-lap event trainings!");
        }

        public override double GetCurrentValue(SydenorAttribute attribute)
        {
            return attribute switch
            {
                SydenorAttribute.Latitude => Route?.GetLatLon(RouteDistance).x ?? double.NaN,
                SydenorAttribute.Longitude => Route?.GetLatLon(RouteDistance).y ?? double.NaN,
                SydenorAttribute.Distance => RouteDistance,
                SydenorAttribute.Power => Power,
                SydenorAttribute.Speed => Speed,
                SydenorAttribute.Cadence => Cadence,
                _ => double.NaN
            };
        }

        public void SetPacing(PacePartnerPacing value)
        {
            pacing = value;
        }

        /// <summary>
        /// Places the rider at its formation slot, clamped to at least 1 before the route end, e.g.
        /// main 9995 + offset 10 on a 10000 route gives 9999.
        /// </summary>
        public void TeleportTo(double mainRiderDistance, double mainRiderSpeed)
        {
            var routeLimit = Math.Max(0, Route.Length - 1.0);
            var teleportedDistance = Math.Clamp(mainRiderDistance + formationDistanceOffset, 0, routeLimit);

            RouteDistance = teleportedDistance;
            Speed = mainRiderSpeed;

            if (IsRideTogether)
            {
                pidController?.Reset();
                return;
            }

            riderSimulation.TeleportTo(teleportedDistance, mainRiderSpeed, GetJoinPower());
        }

        /// <summary>
        /// Scales the main rider's watts-per-kilogram to this rider's weight, e.g. 300 W at 75 kg
        /// and 60 kg gives 240. It is NaN when the main rider, its weight or its power is missing.
        /// </summary>
        private double GetJoinPower()
        {
            if (mainRider == null || mainRider.Weight <= 0)
            {
                return double.NaN;
            }

            var mainRiderPower = GetMainRiderPower();

            if (double.IsNaN(mainRiderPower))
            {
                return double.NaN;
            }

            return mainRiderPower / mainRider.Weight * Weight;
        }

        /// <summary>
        /// Uses the live power when it is valid and positive, otherwise the last valid sample in
        /// the main rider's power buffer.
        /// </summary>
        private double GetMainRiderPower()
        {
            var currentPower = mainRider.GetCurrentValue(SydenorAttribute.Power);

            if (ActivityValuesBuffer.IsValidSample(currentPower) && currentPower > 0)
            {
                return currentPower;
            }

            return ActivityValuesBuffer.GetLastValid(mainRider.PowerBuffer?.Samples);
        }

        protected override void UpdateCurrentValues(double deltaTime, double deltaTrainingTime)
        {
            // Steps with no time or a second or more of training time are skipped.
            if (deltaTrainingTime <= 0 || deltaTrainingTime >= 1)
            {
                return;
            }

            var previousDistance = RouteDistance;

            var routeLength = Route.Length;
            if (IsRideTogether)
            {
                // Power is updated before movement because the physics step uses this frame's
                // power.
                UpdateRideTogetherPower(deltaTrainingTime);
                UpdateRideTogetherMovement(deltaTrainingTime, routeLength);
            }
            else
            {
                riderSimulation.Paused = pacing == PacePartnerPacing.Stopped;
                if (riderSimulation.IsJoinMatching)
                {
                    riderSimulation.JoinMatchPower = GetJoinPower();
                }

                riderSimulation.Step(deltaTrainingTime, 0);

                Power = riderSimulation.ApparentPower;
                Speed = riderSimulation.CurrentSpeed;
                RouteDistance = riderSimulation.CurrentDistance;
            }

            // Cadence is fixed at 80 while any power is produced.
            Cadence = Power <= 0 ? 0 : 80;

            // Finish time is set only on the step that crosses the route length.
            if (previousDistance < routeLength && RouteDistance >= routeLength)
            {
                FinishTime = TrainingTime + StartTimeOffset;
            }
        }

        private void UpdateRideTogetherPower(double deltaTrainingTime)
        {
            // Stopped resets the controller every step, so no error accumulates while it waits.
            var targetPower = pacing switch
            {
                PacePartnerPacing.Crawling => CalculateFollowPower(
                    deltaTrainingTime,
                    minPower: 0,
                    maxPower: CrawlingMaxWkg * Weight),
                PacePartnerPacing.Stopped => TrySetStopPower(),
                _ => CalculateFollowPower(deltaTrainingTime, minPower: 0, maxPower: 1500)
            };

            // Example: power 150, target 300, step 0.1 gives a limit of 20, so power becomes 170.
            var powerChange = RideTogetherMaxPowerChangePerSecond * deltaTrainingTime;
            Power = Math.Clamp(targetPower, Power - powerChange, Power + powerChange);
        }

        private double TrySetStopPower()
        {
            pidController.Reset();
            return 0;
        }

        /// <summary>
        /// Feed-forward from the main rider's watts-per-kilogram plus a PID term on the slot error
        /// clamped to ±25. Example: 3 W/kg at 70 kg is 210, plus the adjustment, then clamped to
        /// the bounds.
        /// </summary>
        private double CalculateFollowPower(double deltaTrainingTime, double minPower, double maxPower)
        {
            var mainRiderDistance = mainRider.RouteDistance + formationDistanceOffset;
            var distanceError = mainRiderDistance - RouteDistance;
            distanceError = Math.Clamp(distanceError, -25, 25);

            var distanceAdjustment = pidController.Update((float)distanceError, (float)deltaTrainingTime);

            var mainRiderPower = GetMainRiderPower();
            var mainRiderWkg = mainRiderPower > 0 ? mainRiderPower / mainRider.Weight : DefaultFollowWkg;
            var followPower = mainRiderWkg * Weight + distanceAdjustment;

            return Math.Clamp(followPower, minPower, maxPower);
        }

        private void UpdateRideTogetherMovement(double deltaTrainingTime, double routeLength)
        {
            var slope = Route.GetSlope(RouteDistance);

            // Only climbs are scaled by RealityLevel; descents keep the full slope.
            if (slope > 0)
            {
                slope *= RealityLevel;
            }

            var speed = PhysicalModel.CalculateSpeed(Speed, Power, slope, draftingFactor: 0, deltaTrainingTime, frc: 1);
            Speed = TryApplyBraking(speed, RouteDistance);
            // Distance is capped at the route length after braking limits the speed.
            RouteDistance = Math.Min(RouteDistance + Speed * deltaTrainingTime, routeLength);
        }

        public override bool SupportAttribute(SydenorAttribute attribute)
        {
            return attribute == SydenorAttribute.Distance
                   || attribute == SydenorAttribute.Power
                   || attribute == SydenorAttribute.Speed
                   || attribute == SydenorAttribute.Cadence;
        }
    }
}
