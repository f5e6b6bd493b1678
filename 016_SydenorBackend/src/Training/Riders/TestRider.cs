/*
 * Replays prerecorded power, speed and cadence samples as a rider moving along a route. Each
 * update picks a speed from the chosen source and brakes it by lap position. The source is the
 * physical model fed by recorded power, the recorded speed itself, or a custom function. It then
 * advances RouteDistance from that speed or from a custom function, capped at the route length,
 * and raises FinishLineCrossed on the step that first reaches the cap. Samples are looked up at
 * training time minus timeOffset, so BackToStart restarts the replay from its first sample. Lap
 * settings change only LapDistance; the finish is always the full route length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.TestRider;
using Sydenor.Backend.Route.VirtualPartner;
using Sydenor.Backend.Training.Riders.Settings;
using PeldaRia.GeoMaths;
using PeldaRia.Maths;

namespace Sydenor.Backend.Training.Riders
{
    public class TestRider : SydenorRider, IRouteRider
    {
        #region Construction & init

        public TestRider(TestRiderSettings settings) : base(settings)
        {
            // Identity and display values are copied from settings; Ftp, RealityLevel and
            // DraftingParameter are fixed here instead.
            FirebaseUid = settings.FirebaseUid;
            Username = settings.UserName;
            Gender = settings.Gender;
            CountryCode = settings.CountryCode;
            AvatarUrl = settings.AvatarUrl;
            CareerLevelIndex = settings.CareerLevelIndex;

            Ftp = 200;

            Route = settings.Route;
            RouteMaxSpeed = settings.RouteMaxSpeed;
            // With RealityLevel 1, uphill slopes reach the physical model unscaled, and
            // DraftingParameter 0 means no drafting is applied.
            RealityLevel = 1;
            DraftingParameter = 0;
            lapCount = 1;
            // Starts as a single lap covering the whole route until SetMultiLap changes it.
            lapLength = settings.Route.Length;
            // Double.MaxValue marks the rider as not yet finished.
            FinishTime = Double.MaxValue;
            AvatarSetup = settings.AvatarSetup;
            SpeedSource = TestRiderSpeedSource.Power;
            RouteDistanceSource = TestRiderRouteDistanceSource.Speed;
            
            // Must run in the constructor: SupportAttribute and GetCurrentValue both read
            // allSamples.
            PrepareSamples(settings);
        }

        #endregion
        
        #region IRider IRouteRider
        
        public event Action<IRouteRider> FinishLineCrossed = delegate { };

        public int Id
        {
            get => riderId;
            set => riderId = value;
        }
        
        /// <summary>
        /// Represents a function that calculates the current speed value. 
        /// Can be used for dynamic speed control based on system state, run some logic or route analysis.
        /// </summary>
        public Func<Double> SpeedFunc { get; set; } 
        
        /// <summary>
        /// Represents a function that calculates the distance along a route.  
        /// </summary>
        public Func<Double> RouteDistanceFunc { get; set; }

        public Trajectory Route { get; }
        public Double RouteDistance { get; private set; }
        public Double LapDistance
        {
            get
            {
                // A single lap needs no wrapping; otherwise the total distance is mapped into the
                // current lap of length lapLength.
                if (lapCount <= 1)
                    return RouteDistance;
                return MultiLapRouteUtils.GetLapDistance(RouteDistance, lapLength);
            }
        }

        public bool IsAtFinish
        {
            get { return (RouteDistance >= Route.Length); }
        }
        
        public Double FinishTime { get; private set; }

        public override string NameShort =>  Username;
        public override string NameLong => Username;
        public bool HiddenInRiderListViews { get; set; }

        public double RealityLevel { get; }
        public double DraftingParameter { get; }
        
        public TestRiderSpeedSource SpeedSource { get; set; }
        public TestRiderRouteDistanceSource RouteDistanceSource { get; set; }

        #endregion

        #region IBaseRider - Avatar presets

        public UserAvatarSetup AvatarSetup { get; }
        
        #endregion
        
        #region 

        public bool IsPriorityRider { get; set; }
        #endregion
        
        #region Retake
        
        public void BackToStart()
        {
            // Moving timeOffset to the current training time makes the sample offset 0 again, so
            // the replay starts over from its first sample.
            RouteDistance = 0;
            Speed = 0;
            timeOffset = TrainingTime;
            FinishTime = double.MaxValue;
        }
        
        public void SetRouteDistance(Double value)
        {
            // Sets the position directly, with no cap at the route length and no finish check.
            RouteDistance = value;
        }

        #endregion
        
        public void SetMultiLap(int lapCount, Double lapLength)
        {
            this.lapCount = lapCount;
            this.lapLength = lapLength;
        }
        
        public override Double GetCurrentValue(SydenorAttribute attribute)
        {
            if (attribute == SydenorAttribute.Latitude)
                return Route?.GetLatLon(RouteDistance).x ?? Double.NaN;
            if (attribute == SydenorAttribute.Longitude)
                return Route?.GetLatLon(RouteDistance).y ?? Double.NaN;
            if (!SupportAttribute(attribute))
                return Double.NaN;
            
            // Elapsed time since the last BackToStart, e.g. training time 130 s with timeOffset
            // 100 s reads the samples at 30 s.
            var offset = TrainingTime - timeOffset;
            return allSamples[attribute].GetValue(offset);
        }
        
        protected override void UpdateCurrentValues(Double deltaTime, Double deltaTrainingTime)
        {
            // Steps of 0 or below, or longer than 1 s, are skipped, so neither speed nor distance
            // change on that tick.
            if (deltaTrainingTime <= 0 || deltaTrainingTime > 1)
                return;
            
            // Speed must be updated first, because the Speed distance source integrates the new
            // Speed.
            UpdateSpeed(deltaTrainingTime);
            UpdateRouteDistance(deltaTrainingTime);
        }
        
        public override bool SupportAttribute(SydenorAttribute attribute)
        {
            return allSamples.ContainsKey(attribute);
        }

        public TestRiderSamples GetSamples(SydenorAttribute attribute)
        {
            return allSamples.GetValueOrDefault(attribute);
        }
        
        #region Data processing
        
        private void UpdateSpeed(Double deltaTime)
        {
            Double speed;
            switch (SpeedSource)
            {
                case TestRiderSpeedSource.Power:
                    speed = GetSpeedFromPhysicalModel(deltaTime);
                    break;
                case TestRiderSpeedSource.Speed:
                    speed = GetCurrentValue(SydenorAttribute.Speed);
                    break;
                case TestRiderSpeedSource.Custom:
                    // A custom source without a function gives 0.
                    speed = SpeedFunc?.Invoke() ?? 0;
                    break;
                default:
                    speed = 0;
                    break;
            }
            Speed = TryApplyBraking(speed, LapDistance);
        }
        
        private void UpdateRouteDistance(Double deltaTime)
        {
            Double oldRouteDistance = RouteDistance;
            Double newRouteDistance;
            switch (RouteDistanceSource)
            {
                case TestRiderRouteDistanceSource.Speed:
                    // For example Speed 8 m/s over 0.5 s adds 4 m.
                    newRouteDistance = oldRouteDistance + Speed * deltaTime;
                    break;
                case TestRiderRouteDistanceSource.Custom:
                    // A custom source without a function keeps the rider in place.
                    newRouteDistance = RouteDistanceFunc?.Invoke() ?? oldRouteDistance;
                    break;
                default:
                    newRouteDistance = oldRouteDistance;
                    break;
            }

            Double trajectoryLength = Route.Length;
            // Only the upper end is capped: from 998 m with a new value of 1002 m on a 1000 m
            // route, RouteDistance becomes 1000. On later steps the old distance is no longer
            // below 1000, so the finish fires once per run.
            RouteDistance = Math.Min(newRouteDistance, trajectoryLength);
            if (oldRouteDistance < trajectoryLength && RouteDistance >= trajectoryLength)
            {
                // FinishTime includes the start offset, so riders with staggered starts share one
                // time base.
                FinishTime = TrainingTime + StartTimeOffset;
                FinishLineCrossed?.Invoke(this);
            }
        }
        
        private Double GetSpeedFromPhysicalModel(Double deltaTime)
        {
            var power = GetCurrentValue(SydenorAttribute.Power);
            // With no power samples the lookup gives NaN, which is treated as 0 W.
            if (double.IsNaN(power))
                power = 0;
            
            var slope = Route.GetSlope(RouteDistance);
            // Only climbs are scaled by RealityLevel; descents pass through unchanged.
            if (slope > 0)
                slope *= RealityLevel;

            // The new speed is derived from the current Speed, so the model accelerates or
            // decelerates gradually across ticks.
            return PhysicalModel.CalculateSpeed(Speed, power, slope, DraftingParameter, deltaTime, 1);
        }
        
        private void PrepareSamples(TestRiderSettings settings)
        {
            allSamples = new Dictionary<SydenorAttribute, TestRiderSamples>();
            // Only provided sample sets are registered; any attribute left out reports as
            // unsupported and reads as NaN.
            if (settings.PowerSamples != null)
                allSamples.Add(SydenorAttribute.Power, settings.PowerSamples);
            if (settings.SpeedSamples != null)
                allSamples.Add(SydenorAttribute.Speed, settings.SpeedSamples);
            if (settings.CadenceSamples != null)
                allSamples.Add(SydenorAttribute.Cadence, settings.CadenceSamples);
        }
        
        #endregion

        #region Fields
        
        /// <summary>
        /// Training time at the last BackToStart, 0 before the first one.
        /// </summary>
        private Double timeOffset;
        private Dictionary<SydenorAttribute, TestRiderSamples> allSamples;

        private int lapCount;
        private Double lapLength;
        
        #endregion
    }
}
