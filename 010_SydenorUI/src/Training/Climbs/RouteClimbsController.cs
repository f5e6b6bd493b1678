/*
 * Tracks the main rider's position against a route's climbs and raises events as a climb is
 * approached, entered, progressed through and left. The constructor precomputes per-climb
 * elevation tables from the route geometry, kept index-aligned with the climb list. Update must be
 * called repeatedly, and it drives a small state machine over approachingClimb and activeClimb.
 * The progress and approach events are throttled by Unity's Time.time. A teleport of the main
 * rider ends any running climb as incomplete and re-evaluates at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using JetBrains.Annotations;
using Sydenor.Backend;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Route.RouteClimbs.Model;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Riders;
using PeldaRia.Logging;
using UnityEngine;

namespace Sydenor.UI.Training.Climbs
{
    public class RouteClimbsController : EventAggregatorSubscriber
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Snapshot passed to climb listeners: Progress is 0..1, distances are meters,
        /// RemainingAverageGrade is a percent, and Eta is seconds or null while too little of the
        /// climb has been ridden to estimate it.
        /// </summary>
        public readonly struct ClimbRemainingData
        {
            public readonly float Progress;
            public readonly float DistanceDone;
            public readonly float RemainingDistance;
            public readonly float RemainingElevation;
            public readonly float RemainingAverageGrade;
            public readonly float? Eta;

            public ClimbRemainingData(float progress, float distanceDone, float remainingDistance, float remainingElevation, float remainingAverageGrade,
                float? eta)
            {
                Progress = progress;
                DistanceDone = distanceDone;
                RemainingDistance = remainingDistance;
                RemainingElevation = remainingElevation;
                RemainingAverageGrade = remainingAverageGrade;
                Eta = eta;
            }
        }

        /// <summary>
        /// Meters before a climb's start within which the rider counts as approaching it.
        /// </summary>
        private const int ClimbApproachDistance = 150;
        /// <summary>
        /// Minimum seconds between climb or approach events; both paths share lastUpdateTime.
        /// </summary>
        private const float UpdateInterval = 0.2f;
        /// <summary>
        /// ETA is recomputed at most this often; in between, the cached lastEtaValue is reported.
        /// </summary>
        private const float EtaUpdateInterval = 3.0f;

        private readonly RouteTraining training;
        private readonly List<RouteClimb> climbs;
        /// <summary>
        /// Same order and count as climbs; an entry is null when its table could not be built.
        /// </summary>
        private readonly List<ClimbSamples> climbSamples;

        private RouteClimb approachingClimb;
        private RouteClimb activeClimb;
        
        private float? lastEtaValue;

        private float lastUpdateTime;
        private float lastEtaUpdateTime;

        public Action<RouteClimb, float> OnClimbApproaching { get; set; }
        public Action<RouteClimb, ClimbRemainingData> OnClimbStarted { get; set; }
        public Action<RouteClimb, ClimbRemainingData> OnClimbUpdate { get; set; }
        /// <summary>
        /// Arguments are completed flag, seconds spent in the climb and average power per kilogram;
        /// the last two are NaN when not completed.
        /// </summary>
        public Action<bool, float, float> OnClimbEnded { get; set; }

        public IReadOnlyList<RouteClimb> Climbs => climbs ?? new List<RouteClimb>();
        public RouteClimb ActiveClimb => activeClimb;
        public RouteClimb ApproachingClimb => approachingClimb;

        /// <summary>
        /// Per-climb table of elevation gain and average grade still ahead from each geometry point
        /// to the climb's end.
        /// </summary>
        private class ClimbSamples
        {
            private readonly List<RouteGeometryPointData> relevantGeometry;
            private readonly List<(float remainingElevation, float remainingAverageGrade)> remainingValues;

            public ClimbSamples(RouteClimb climb, List<RouteGeometryPointData> geometry)
            {
                var startPointIndex = geometry.FindIndex(g => g.Distance >= climb.StartPointDistanceMeters);
                var endPointIndex = geometry.FindIndex(g => g.Distance >= climb.EndPointDistanceMeters);
                // Throws when the climb lies outside the geometry or spans fewer than two points;
                // BuildClimbSamples turns this into a null entry.
                if (startPointIndex == -1 || endPointIndex == -1 || endPointIndex <= startPointIndex)
                    throw new ArgumentException("Climb geometry points could not be determined.");

                relevantGeometry = geometry.Skip(startPointIndex).Take(endPointIndex - startPointIndex + 1).ToList();
                remainingValues = Enumerable.Range(0, relevantGeometry.Count).Select(_ => (0f, 0f)).ToList();
                var totalDistance = 0f;
                var totalElevation = 0f;
                // Walks backwards so running totals hold what lies ahead. Only rises add to
                // elevation. E.g. points at 0/100/200 m with altitudes 10/15/14 give entry 1 = (0,
                // 0) and entry 0 = (5 m, 5/200·100 = 2.5 %). The last entry stays (0, 0).
                for (var i = relevantGeometry.Count - 1; i > 0; i--)
                {
                    var curr = relevantGeometry[i];
                    var prev = relevantGeometry[i - 1];

                    var diffDistance = (float)(curr.Distance - prev.Distance);
                    var diffAlt = (float)(curr.Altitude - prev.Altitude);

                    totalDistance += diffDistance;
                    if (diffAlt > 0)
                    {
                        totalElevation += diffAlt;
                    }

                    var averageGrade = totalDistance > 0 ? (totalElevation / totalDistance) * 100f : 0f;
                    remainingValues[i - 1] = (totalElevation, averageGrade);
                }
            }

            /// <summary>
            /// Returns the entry of the last point at or before the distance. Past the end it
            /// returns the final (0, 0) entry.
            /// </summary>
            public (float remainingElevation, float remainingAverageGrade) GetRemainingData(float distance)
            {
                for (var i = 1; i < relevantGeometry.Count; i++)
                {
                    if (relevantGeometry[i].Distance > distance)
                    {
                        return remainingValues[i - 1];
                    }
                }
                return remainingValues.Last();
            }
        }

        public RouteClimbsController(RouteTraining training, [CanBeNull] List<RouteClimb> climbs, [CanBeNull] IEventAggregator eventAggregator = null,
            [CanBeNull] IRouteManager routeManager = null)
            : base(eventAggregator, true)
        {
            this.training = training;
            this.climbs = climbs;

            // Falls back to the IoC container's aggregator when none is given.
            messenger = eventAggregator ?? IoC.Get<IEventAggregator>();

            if (climbs == null || climbs.Count == 0)
            {
                // With no climbs, climbSamples stays null and no teleport handler is attached;
                // Update and everything it calls return early, so they never touch it.
                return;
            }

            var geometry = training.RouteData.Geometry.ToList();
            climbSamples = BuildClimbSamples(climbs, geometry);

            training.MainRider.RouteDistanceModifiedAction += OnMainRiderTeleported;
        }

        public void Update()
        {
            if (climbs == null || climbs.Count == 0) return;

            var mainRider = training.MainRider;
            var distance = (float)mainRider.LapDistance;

            // Still inside the current climb: only report throttled progress.
            if (activeClimb != null && distance >= activeClimb.StartPointDistanceMeters && distance < activeClimb.EndPointDistanceMeters)
            {
                UpdateCurrentClimbData(ActiveClimb, training);
                return;
            }

            var newActiveClimb = climbs.FirstOrDefault(c => distance >= c.StartPointDistanceMeters && distance < c.EndPointDistanceMeters);
            if (activeClimb == null && newActiveClimb == null)
            {
                // Of several climbs starting within the window, the last in list order is chosen.
                var approachingClimb = climbs.LastOrDefault(c =>
                    distance < c.StartPointDistanceMeters &&
                    distance > c.StartPointDistanceMeters - ClimbApproachDistance);

                if (approachingClimb != null)
                {
                    this.approachingClimb = approachingClimb;
                    UpdateApproachingSegment(approachingClimb, training);
                }
            }
            else
            {
                // Leaving or switching climbs: report the end before any new start, so listeners
                // see end then start.
                if (activeClimb != null)
                {
                    var (isCompleted, time, averagePower) = GetClimbCompletionData();
                    OnClimbEnded?.Invoke(isCompleted, time, averagePower);
                    activeClimb = null;
                    approachingClimb = null;
                }

                if (newActiveClimb != null)
                {
                    activeClimb = newActiveClimb;
                    // Start time and RouteDistance are recorded for completion checks and the
                    // ETA's speed ratio.
                    activeClimbStartTime = training.Time;
                    activeClimbStartDistance = mainRider.RouteDistance;
                    approachingClimb = null;
                    
                    // Forces an ETA computation. Inside the first 20 s it yields null.
                    OnClimbStarted?.Invoke(activeClimb, GetRemainingData(newActiveClimb, training, true));
                }
            }
        }

        private double activeClimbStartTime = double.NaN;

        private double activeClimbStartDistance = double.NaN;

        private (bool climbCompleted, float activeClimbTime, float averagePower) GetClimbCompletionData()
        {
            // A climb entered more than 2 m past its start, for example after joining mid-climb,
            // is reported as not completed.
            if (activeClimbStartDistance > activeClimb.StartPointDistanceMeters + 2 /*offset in case of floating point precisions*/ )
                return (false, float.NaN, float.NaN);

            var activeClimbMovingTime = (float)(training.Time - activeClimbStartTime);
            // Takes as many trailing power samples as elapsed seconds rounded up and ignores
            // zeros. The mean is divided by rider weight. E.g. 300 s at 240 W mean for 80 kg gives
            // 3.0.
            var climbPowerSamples = training.MainRider.GetSamplesBuffer(SydenorAttribute.Power)
                .Samples.TakeLast(Mathf.CeilToInt(activeClimbMovingTime))
                .Where(x => x > 0).ToArray();
            var averagePower = (climbPowerSamples.Length != 0 ? climbPowerSamples.Average() : 0) / training.MainRider.Weight;

            return (true, activeClimbMovingTime, (float)averagePower);
        }

        private void OnMainRiderTeleported(RouteDistanceModifiedData teleportData)
        {
            OnClimbEnded?.Invoke(false, float.NaN, float.NaN);
            activeClimb = null;
            approachingClimb = null;
            // Re-evaluates immediately so a climb at the new position starts without waiting for
            // the next call.
            Update();
        }

        private void UpdateCurrentClimbData(RouteClimb climb, RouteTraining training)
        {
            if (Time.time - lastUpdateTime < UpdateInterval)
                return;

            lastUpdateTime = Time.time;
            var updateEta = Time.time - lastEtaUpdateTime >= EtaUpdateInterval;
            if (updateEta)
                lastEtaUpdateTime = Time.time;

            OnClimbUpdate?.Invoke(climb, GetRemainingData(climb, training, updateEta));
        }

        private void UpdateApproachingSegment(RouteClimb climb, RouteTraining training)
        {
            if (Time.time - lastUpdateTime < UpdateInterval)
                return;

            lastUpdateTime = Time.time;

            var remainingDistance = (float)(climb.StartPointDistanceMeters - training.MainRider.RouteDistance);
            var recentSpeeds = training.MainRider.GetSamplesBuffer(SydenorAttribute.Speed).Samples.TakeLast(10).Where(x => !double.IsNaN(x) && x > 0).ToList();
            var averageSpeed = recentSpeeds.Count > 0 ? (float)recentSpeeds.Average() : 0f;
            // Seconds to the climb start from the mean of up to ten recent positive speeds.
            // Example: 100 m at 5 m/s gives 20. Without usable speed it returns float.MaxValue.
            var eta = averageSpeed > 0 ? remainingDistance / averageSpeed : float.MaxValue;

            OnClimbApproaching?.Invoke(climb, eta);
        }

        private ClimbRemainingData GetRemainingData(RouteClimb climb, RouteTraining training, bool updateEta)
        {
            var climbIndex = climbs.IndexOf(climb);
            var samples = climbSamples[climbIndex];
            var totalDistance = (float)training.MainRider.LapDistance;
            // Example: a climb from 1000 to 2000 m at lap distance 1250 gives DistanceDone 250,
            // RemainingDistance 750 and Progress 0.25. InverseLerp clamps Progress to 0..1.
            var distanceProgress = (float)(totalDistance - climb.StartPointDistanceMeters);
            var remainingDistance = (float)(climb.EndPointDistanceMeters - totalDistance);
            var climbProgress = Mathf.InverseLerp((float)climb.StartPointDistanceMeters,
                (float)climb.EndPointDistanceMeters, totalDistance);
            var (remainingElevation, remainingAverageGrade) = samples?.GetRemainingData(totalDistance) ?? (0f, 0f);
            if (updateEta)
                lastEtaValue = CalculateEta(climb, training);
            return new ClimbRemainingData(climbProgress, distanceProgress, remainingDistance, remainingElevation, remainingAverageGrade, lastEtaValue);
        }

        private float? CalculateEta(RouteClimb climb, RouteTraining training)
        {
            var climbIndex = climbs.IndexOf(climb);
            var samples = climbSamples[climbIndex];

            var totalDistance = (float)training.MainRider.LapDistance;
            var remainingDistance = (float)(climb.EndPointDistanceMeters - totalDistance);
            var (remainingElevation, remainingAverageGrade) = samples?.GetRemainingData(totalDistance) ?? (0f, 0f);
            var distanceInClimb = (float)(training.MainRider.RouteDistance - activeClimbStartDistance);
            var timeInClimb = (float)(training.Time - activeClimbStartTime);

            // Within a meter of the top the ETA is zero.
            if (remainingDistance < 1.0f)
                return 0.0f;

            // Null until 20 s have been spent in the climb, so the observed speed is not taken
            // from a very short stretch.
            if (timeInClimb < 20f)
                return null;

            var avgFtpInRoadCycling = (float)(training.MainRider.Ftp / training.MainRider.Weight) / 2.67f;

            const float avgElevationGainInRoadCycling = 5f;
            const float denominatorElevationGainInGainGrade = 0.28f;

            var avgPowerPerKgInAreaOfInterest = Mathf.Max(1.5f,
                (avgElevationGainInRoadCycling - remainingAverageGrade * denominatorElevationGainInGainGrade) * avgFtpInRoadCycling);

            // Elevation gained since entry, found by subtracting the current remaining elevation
            // from the remaining elevation at the entry distance.
            var climbedElevation = (samples?.GetRemainingData((float)activeClimbStartDistance).remainingElevation ?? 0f) - remainingElevation;
            var avgGradeInAreaOfInterest = distanceInClimb > 0 ? climbedElevation / distanceInClimb * 100 : 0;
            var diffFromFlatPwPerKgInAreaOfInterest = Mathf.Max(1.5f,
                (avgElevationGainInRoadCycling - avgGradeInAreaOfInterest * denominatorElevationGainInGainGrade) * avgFtpInRoadCycling);

            // Observed speed divided by the model's power per kilogram for the grade ridden so
            // far, clamped to 0.5..2. It scales the estimate for the grade still ahead. Example:
            // FTP 267 W at 100 kg gives 1.0. At 5 % both model values are (5 − 1.4)·1 = 3.6.
            // Riding 720 m in 200 s gives 3.6 / 3.6 = 1. So 360 m remaining yields 360 / 3.6 = 100
            // s.
            var multiplierDifference = distanceInClimb / timeInClimb / diffFromFlatPwPerKgInAreaOfInterest;
            multiplierDifference = Mathf.Clamp(multiplierDifference, 0.5f, 2f);

            var avgPowerPerKgInAreaOfInterestForRider = avgPowerPerKgInAreaOfInterest * multiplierDifference;

            return remainingDistance / avgPowerPerKgInAreaOfInterestForRider;
        }

        /// <summary>
        /// Failed climbs get a null placeholder so indices from climbs.IndexOf still line up.
        /// Callers use ?. to treat them as (0, 0).
        /// </summary>
        private List<ClimbSamples> BuildClimbSamples(List<RouteClimb> climbList, List<RouteGeometryPointData> geometry)
        {
            var result = new List<ClimbSamples>();
            if (climbList == null || geometry == null)
                return result;

            for (var i = 0; i < climbList.Count; i++)
            {
                var climb = climbList[i];
                try
                {
                    var climbSample = new ClimbSamples(climb, geometry);
                    result.Add(climbSample);
                }
                catch (Exception)
                {
                    Log.Error("Failed to build climb samples for climb {ClimbName}", climb.Name);
                    result.Add(null);
                }
            }

            return result;
        }
    }
}
