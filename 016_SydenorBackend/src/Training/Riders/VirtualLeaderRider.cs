using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.VirtualPartner;
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.Training.Simulation;
using PeldaRia.GeoMaths;

namespace Sydenor.Backend.Training.Riders
{
    /// <summary>
    /// Virtual leader rider driven by a behavior-based simulation over the slopes of the route.
    /// </summary>
    public class VirtualLeaderRider : SydenorRider, IRouteRider
    {
        #region Construction & init

        /// <summary>
        /// Settings are applied before RebuildSimulation, which needs Route, RouteMaxSpeed and the
        /// target W/kg.
        /// </summary>
        public VirtualLeaderRider(VirtualLeaderRiderSettings settings) : base(settings)
        {
            Route = settings.Route;
            RouteMaxSpeed = settings.RouteMaxSpeed;
            Ftp = settings.Ftp;
            Username = settings.UserName;
            Gender = settings.Gender;
            AvatarUrl = settings.AvatarUrl;
            AvatarSetup = settings.AvatarSetup;
            FirebaseUid = settings.FirebaseUId;
            // Ride-specific cap when provided; otherwise unlimited.
            MaxTargetWkg = settings.MaxWkg > 0 ? settings.MaxWkg : double.PositiveInfinity;
            // Must follow the MaxTargetWkg assignment, otherwise the cap would not yet be set.
            targetWkg = CapWkg(settings.Wkg);
            lapLength = Route.Length;
            Speed = settings.InitialSpeed;
            FinishTime = Double.MaxValue;

            RebuildSimulation();
        }

        #endregion

        #region IRider, IRouteRider

        public event Action<IRouteRider> FinishLineCrossed = delegate { };

        public int Id
        {
            get => riderId;
            set => riderId = value;
        }

        /// <summary>
        /// Target power/weight (W/kg), capped by <see cref="MaxTargetWkg"/>.
        /// </summary>
        public float TargetWkg
        {
            get => targetWkg;
            set
            {
                targetWkg = CapWkg(value);
                // Also updates the running simulation, so the change takes effect without a
                // restart; power = W/kg × weight.
                if (riderSimulation != null)
                    riderSimulation.BasePower = targetWkg * Weight;
            }
        }

        /// <summary>
        /// Cap on the target power/weight (W/kg); infinite when unlimited.
        /// </summary>
        public double MaxTargetWkg { get; }

        /// <summary>
        /// Estimates a target power/weight (W/kg) from activity data.
        /// A reliable average power is used directly; otherwise 0.8 × FTP is used,
        /// with FTP falling back to 250 W when unknown.
        /// </summary>
        /// <param name="averagePower">Best average power in watts.</param>
        /// <param name="statisticSeconds">Duration in seconds used by activity statistics (e.g. best power sampling duration).</param>
        /// <param name="ftp">Estimated FTP in watts, or NaN when unknown.</param>
        /// <param name="weight">Rider weight in kg. Falls back to 75 kg when not set.</param>
        /// <returns>Target power/weight in W/kg.</returns>
        public static float ComputeTargetWkg(double averagePower, double statisticSeconds, double ftp, double weight)
        {
            // Example: 180 W average over 60 s or more at 0 kg gives 180 / 75 = 2.4 W/kg; with no
            // usable average and no FTP it is 0.8 × 250 / 75 ≈ 2.67 W/kg.
            double resolvedWeight = weight > 0 ? weight : 75;
            if (statisticSeconds >= MinRealStatisticSeconds && !double.IsNaN(averagePower) &&
                !double.IsInfinity(averagePower) && averagePower > 0)
                return (float)(averagePower / resolvedWeight);

            double resolvedFtp = !double.IsNaN(ftp) && !double.IsInfinity(ftp) && ftp > 0
                ? ftp
                : DefaultFtpWatts;
            return (float)(FallbackFtpFraction * resolvedFtp / resolvedWeight);
        }
        
        public Trajectory Route { get; }
        public Double RouteDistance { get; private set; }
        public Double LapDistance
        {
            get
            {
                if (lapCount <= 1)
                    return RouteDistance;
                return MultiLapRouteUtils.GetLapDistance(RouteDistance, lapLength);
            }
        }
        
        public bool IsAtFinish { get { return RouteDistance >= finishDistance; } }
        
        public Double FinishTime { get; private set; }

        public override string NameShort => Username;
        public override string NameLong => Username;
        public bool HiddenInRiderListViews { get; set; }

        #endregion

        #region IBaseRider - Avatar presets

        public UserAvatarSetup AvatarSetup { get; }
        
        #endregion
        
        #region 

        public bool IsPriorityRider { get; set; }
        #endregion

        public void SetMultiLap(int lapCount, Double lapLength)
        {
            this.lapCount = lapCount;
            this.lapLength = lapLength;
            // Lap count changes the slope series and finish distance, so the simulation must be
            // rebuilt.
            RebuildSimulation();
        }

        #region Retake
        
        public void BackToStart()
        {
            RouteDistance = 0;
            Speed = 0;
            FinishTime = double.MaxValue;
            RebuildSimulation();
        }

        /// <summary>
        /// Teleports the leader to a route position (e.g. when the training player seeks).
        /// The simulation is restarted at the new position.
        /// </summary>
        public void TeleportTo(Double routeDistance, Double speed)
        {
            // A fresh simulation is created first so no state from the old position carries over.
            ResetSimulation();
            // Kept at least FinishLineMargin short of the finish so a teleport never counts as
            // finishing.
            double position = Math.Clamp(routeDistance, 0.0, MaxTeleportDistance);
            RouteDistance = position;
            Speed = speed;
            riderSimulation.TeleportTo(position, speed, targetWkg * Weight);
        }

        /// <summary>
        /// Sets the rider weight and reapplies the target power/weight to the simulation.
        /// </summary>
        public void SetRiderWeight(double weight)
        {
            if (weight <= 0)
                return;
            Weight = weight;
            TargetWkg = targetWkg;
        }

        /// <summary>
        /// Simulates the likely progress of the leader over the elapsed time from a start position,
        /// so it appears in a realistic position.
        /// The result is an estimate only: changing conditions during the training session produce different values.
        /// </summary>
        /// <returns>Route distance of the leader after the simulated period.</returns>
        public Double FastForward(Double startDistance, Double startSpeed, Double elapsedSeconds)
        {
            TeleportTo(startDistance, startSpeed);

            // Steps at most 0.2 s each; the last step takes the remainder, so 1.5 s runs seven 0.2
            // s steps and one 0.1 s step.
            for (double remaining = elapsedSeconds; remaining > 0 && !riderSimulation.IsFinished;
                 remaining -= SimulationTickStep)
                riderSimulation.Step(Math.Min(SimulationTickStep, remaining), 0);

            RouteDistance = Math.Min(riderSimulation.CurrentDistance, MaxTeleportDistance);
            Speed = riderSimulation.CurrentSpeed;
            return RouteDistance;
        }

        /// <summary>
        /// Simulates how long the leader takes from the start to reach a route distance
        /// and leaves the leader at the reached position.
        /// The result is an estimate: changing conditions during the training session produce different values.
        /// </summary>
        public Double SimulateTimeToDistance(Double targetDistance, Double maxSeconds)
        {
            TeleportTo(0, 0);

            Double elapsed = 0;
            // Example: 0.2 s ticks, so the returned time is a multiple of 0.2 s and may overshoot
            // the exact reach time by up to one tick.
            while (riderSimulation.CurrentDistance < targetDistance && elapsed < maxSeconds &&
                   !riderSimulation.IsFinished)
            {
                riderSimulation.Step(SimulationTickStep, 0);
                elapsed += SimulationTickStep;
            }

            // Like FastForward, the result is kept short of the finish line so it does not
            // register as a finish.
            RouteDistance = Math.Min(riderSimulation.CurrentDistance, MaxTeleportDistance);
            Speed = riderSimulation.CurrentSpeed;
            return elapsed;
        }

        #endregion

        public override Double GetCurrentValue(SydenorAttribute attribute)
        {
            return attribute switch
            {
                SydenorAttribute.Latitude => Route?.GetLatLon(LapDistance).x ?? Double.NaN,
                SydenorAttribute.Longitude => Route?.GetLatLon(LapDistance).y ?? Double.NaN,
                SydenorAttribute.Distance => RouteDistance,
                SydenorAttribute.Power => Power,
                SydenorAttribute.Speed => Speed,
                SydenorAttribute.Cadence => Cadence,
                _ => Double.NaN
            };
        }

        public override Boolean SupportAttribute(SydenorAttribute attribute)
        {
            return attribute == SydenorAttribute.Latitude
                   || attribute == SydenorAttribute.Longitude
                   || attribute == SydenorAttribute.Distance
                   || attribute == SydenorAttribute.Power
                   || attribute == SydenorAttribute.Speed
                   || attribute == SydenorAttribute.Cadence;
        }

        protected override void UpdateCurrentValues(Double deltaTime, Double deltaTrainingTime)
        {
            // Unlike the other riders, a step of exactly one second is also skipped.
            if (deltaTrainingTime <= 0 || deltaTrainingTime >= 1)
                return;

            Double oldRouteDistance = RouteDistance;

            riderSimulation.Step(deltaTrainingTime, 0);

            Power = riderSimulation.ApparentPower;
            Speed = riderSimulation.CurrentSpeed;
            RouteDistance = riderSimulation.CurrentDistance;
            // Fixed 80 rpm while producing power, 0 otherwise.
            Cadence = Power <= 0 ? 0 : 80;

            // The finish line is the total distance of all laps, not the single route length.
            if (oldRouteDistance < finishDistance && RouteDistance >= finishDistance)
            {
                FinishTime = TrainingTime + StartTimeOffset;
                FinishLineCrossed?.Invoke(this);
            }
        }

        /// <summary>
        /// (Re)builds the simulation from the slopes of the route, repeated for each lap,
        /// and restarts it from the beginning of the route.
        /// </summary>
        private void RebuildSimulation()
        {
            // A new behaviour is created each time, so any earlier behaviour state is discarded.
            riderBehavior = new RiderBehavior(RiderBehaviorData.Default);
            (slopes, slopesBehind, slopesAhead) =
                RoutePassSimulation.ExtractSlopes(Route, riderBehavior);

            if (lapCount > 1)
            {
                // The three slope series are repeated together so they stay the same length.
                slopes = Repeat(slopes, lapCount);
                slopesBehind = Repeat(slopesBehind, lapCount);
                slopesAhead = Repeat(slopesAhead, lapCount);
                // Example: 3 laps of 10000 m give a finish distance of 30000 m.
                finishDistance = lapLength * lapCount;
            }
            else
            {
                finishDistance = Route.Length;
            }

            ResetSimulation();
        }

        /// <summary>
        /// Tick of the rider simulation (seconds).
        /// </summary>
        private const double SimulationTickStep = 0.2;

        /// <summary>
        /// Teleport position cap: keeps RouteDistance strictly below the finish-line distance.
        /// </summary>
        private double MaxTeleportDistance => Math.Max(0, finishDistance - FinishLineMargin);

        /// <summary>
        /// Restarts the simulation keeping the route and lap count.
        /// </summary>
        private void ResetSimulation()
        {
            // Power is recomputed from the current target W/kg and weight, so later weight changes
            // need TargetWkg reapplied.
            riderSimulation = new RiderBehaviorSimulation(riderBehavior, targetWkg * Weight, PhysicalModel,
                RouteMaxSpeed, slopes, slopesBehind, slopesAhead, finishDistance);
        }

        private float CapWkg(float wkg)
        {
            // MaxTargetWkg is infinity when there is no limit, so then the value passes through
            // unchanged.
            return (float)Math.Min(wkg, MaxTargetWkg);
        }

        private static List<float> Repeat(List<float> source, int times)
        {
            var result = new List<float>(source.Count * times);
            for (int i = 0; i < times; i++)
                result.AddRange(source);
            return result;
        }

        #region Constants

        /// <summary>
        /// Shortest real ride data duration (seconds) considered reliable enough
        /// to estimate the target power/weight from it.
        /// </summary>
        public const double MinRealStatisticSeconds = 60;
        
        /// <summary>
        /// Fallback FTP, as a fraction of <see cref="DefaultFtpWatts"/>, used when no FTP is available.
        /// </summary>
        public const double FallbackFtpFraction = 0.8;

        /// <summary>
        /// Fallback reference power (watts) for <see cref="FallbackFtpFraction"/>.
        /// </summary>
        public const double DefaultFtpWatts = 250;

        /// <summary>
        /// Reference maximum for the target power/weight (W/kg).
        /// </summary>
        public const double DefaultMaxTargetWkg = 4.0;
        
        private const double FinishLineMargin = 1.0;

        #endregion
        
        #region Fields

        private RiderBehaviorSimulation riderSimulation;
        private RiderBehavior riderBehavior;
        private List<float> slopes;
        private List<float> slopesBehind;
        private List<float> slopesAhead;
        private float targetWkg;

        private int lapCount = 1;
        private double lapLength;
        private double finishDistance;
        
        private double Power;
        private double Cadence;
        
        #endregion
    }
}
