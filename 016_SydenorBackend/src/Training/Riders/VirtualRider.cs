/*
 * Replays a recorded activity's time series as a rider on a route. The constructor copies each
 * series and prepends a sample for time zero: zeros for speed and distance, and a copy of the
 * first value for the rest. It raises the last distance to the route length and then rebuilds the
 * speed series from consecutive distance differences. Each update reads speed and distance at the
 * elapsed time through ActivityValuesBuffer, caps distance at the route length and raises
 * FinishLineCrossed on first reaching it. BackToStart moves the time origin so the replay
 * restarts. Static presets map a gender to an avatar preset string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.VirtualPartner;
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.Training.Sample;
using Sydenor.Backend.User;
using PeldaRia.GeoMaths;
using PeldaRia.Maths;
using UnityEngine;

namespace Sydenor.Backend.Training.Riders
{
    public class VirtualRider : SydenorRider, IRouteRider
    {
        #region Construction & init
        
        public VirtualRider(VirtualRiderSettings settings) : base(settings)
        {
           Username = settings.UserName;
           RiderType = settings.RiderType;
           Gender = settings.Gender;
           AvatarUrl = settings.AvatarUrl;
           Ftp = settings.Ftp;
           Route = settings.Route;
           FirebaseUid = settings.FirebaseUId;
           

           lapCount = 1;
           lapLength = settings.Route.Length;
           FinishTime = Double.MaxValue;

           // Needs Route already set, because PrepareSamples stretches the distance series to the
           // route length.
           PrepareSamples(settings.TimeSeries);
           AvatarSetup = settings.AvatarSetup;
        }

        public static string GetAvatarPreset(UserGender gender)
        {
            // Genders without an entry give null.
            if (Presets.TryGetValue(gender, out string preset))
                return preset;
            
            return null;
        }

        public static IEnumerable<string> GetAllPresets()
        {
            // Exposes the dictionary's values directly, one per mapped gender.
            return Presets.Values;
        }

        #endregion

        #region IRider IRouteRider
        
        public event Action<IRouteRider> FinishLineCrossed = delegate { };

        public int Id
        {
            get => riderId;
            set => riderId = value;
        }
        
        public VirtualRiderType RiderType { get; private set; }

        public Trajectory Route { get; private set; }
        public Double RouteDistance { get; set; }

        public Double LapDistance
        {
            get
            {
                if (lapCount <= 1)
                    return RouteDistance;
                return MultiLapRouteUtils.GetLapDistance(RouteDistance, lapLength);
            }
        }

        public bool IsAtFinish
        {
            // The finish is the full route length even when laps are set; laps affect only
            // LapDistance.
            get { return (RouteDistance >= Route.Length); }
        }
        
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

        #region Riders Management
        public void BackToStart()
        {
            RouteDistance = 0;
            Speed = 0;
            // Resetting the time origin restarts the replay, as the offset in GetCurrentValue
            // becomes StartTimeOffset again.
            timeOffset = TrainingTime;
            FinishTime = double.MaxValue;
        }

        public void SetMultiLap(int lapCount, Double lapLength)
        {
            this.lapCount = lapCount;
            this.lapLength = lapLength;
        }

        public void SetUserColor(Color userColor)
        {
            UserColor = userColor;
        }

        #endregion

        public override Double GetCurrentValue(SydenorAttribute attribute)
        {
            if (attribute == SydenorAttribute.Latitude)
                return Route?.GetLatLon(RouteDistance).x ?? Double.NaN;
            if (attribute == SydenorAttribute.Longitude)
                return Route?.GetLatLon(RouteDistance).y ?? Double.NaN;
            if (!SupportAttribute(attribute))
                return Double.NaN;
            
            // Unlike speed and distance integration, position here depends only on time, e.g.
            // training time 50 s, timeOffset 20 s and StartTimeOffset 5 s read the series at 35 s.
            var offset = TrainingTime - timeOffset + StartTimeOffset;
            return ActivityValuesBuffer.GetValue(allSamples[attribute], offset);
        }
        
        protected override void UpdateCurrentValues(Double deltaTime, Double deltaTrainingTime)
        {
            // A NaN reading, when the series is absent, keeps the previous Speed.
            var speed = GetCurrentValue(SydenorAttribute.Speed);
            if (!double.IsNaN(speed))
                Speed = speed;
            
            Double oldRouteDistance = RouteDistance;
            // Distance is read from the series rather than integrated, so large time steps jump
            // straight to the recorded position.
            var distance = GetCurrentValue(SydenorAttribute.Distance);
            if (!Double.IsNaN(distance)) 
                RouteDistance = Math.Min(distance, Route.Length);
            
            // After the cap, the old distance is no longer below the route length, so the finish
            // fires once per run.
            if (oldRouteDistance < Route.Length && RouteDistance >= Route.Length)
            {
                FinishTime = TrainingTime + StartTimeOffset;
                FinishLineCrossed?.Invoke(this);
            }
        }
        
        public override bool SupportAttribute(SydenorAttribute attribute)
        {
            return allSamples.ContainsKey(attribute);
        }

        #region Data processing
        
        private void PrepareSamples(Dictionary<SydenorAttribute, List<Double>> timeseries)
        {
            // copy all the sample lists
            allSamples = new Dictionary<SydenorAttribute, List<Double>>();
            foreach (var attribute in timeseries.Keys)
            {
                // The lists are copied, so the inserts below do not change the caller's series.
                var sampleList = new List<Double>(timeseries[attribute]);
                allSamples.Add(attribute, sampleList);
            }

            // make sure Distance and Speed attributes start from zero and Distance ends at least at the route length
            foreach (var attribute in allSamples.Keys)
            {
                List<Double> sampleList = allSamples[attribute];
                if (sampleList == null || sampleList.Count == 0)
                    continue;

                if (attribute == SydenorAttribute.Speed)
                {
                    // Speed gets a leading 0; the whole series is replaced later when a distance
                    // series exists.
                    sampleList.Insert(0, 0);
                    continue;
                }
                if (attribute == SydenorAttribute.Distance)
                {
                    sampleList.Insert(0, 0);
                    // Raising only the last value makes the replay end exactly at the finish, e.g.
                    // recorded [0, 400, 980] on a 1000 m route becomes [0, 0, 400, 1000].
                    if (sampleList.Last() < Route.Length)
                        sampleList[sampleList.Count - 1] = Route.Length;
                    continue;
                }
                
                // replicate the first value for other attributes (Power, etc)
                sampleList.Insert(0, sampleList[0]);
            }
            
            // calculate speeds from distances
            CalculateSpeedsFromDistances();
        }
        
        private void CalculateSpeedsFromDistances()
        {
            // Without a distance series the recorded speeds, with their leading zero, are kept.
            if (!allSamples.TryGetValue(SydenorAttribute.Distance, out var distanceSamples))
                return;
            var res = new List<Double>();
            // Index 0 is 0 to line up with the prepended distance sample.
            res.Add(0);
            const double maxSpeed = 60;
            for (var i = 1; i < distanceSamples.Count; ++i) {
                var s = distanceSamples[i] - distanceSamples[i - 1];
                // Each speed is the distance gained since the previous sample. Drops become 0 and
                // jumps are cut to 60, e.g. [0, 5, 12, 10, 90] gives [0, 5, 7, 0, 60].
                s = VTMath.Clamp(s, 0, maxSpeed);
                res.Add(s);
            }
            
            // Overwrites or adds the Speed series, so SupportAttribute reports Speed whenever
            // distance exists.
            allSamples[SydenorAttribute.Speed] = res;
        }
        #endregion

        #region Fields
        
        /// <summary>
        /// Training time at the last BackToStart, 0 before the first one.
        /// </summary>
        private Double timeOffset;
        private Dictionary<SydenorAttribute, List<Double>> allSamples;

        private int lapCount;
        private Double lapLength;

        #endregion

        /// <summary>
        /// Only Male and Female have presets; GetAvatarPreset returns null for any other gender.
        /// </summary>
        private static readonly Dictionary<UserGender, string> Presets = new()
        {
            { UserGender.Male, "5" },
            { UserGender.Female, "6" }
        };
    }
}
