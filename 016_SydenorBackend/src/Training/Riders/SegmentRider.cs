/*
 * Replays a recorded segment effort as a rider running alongside a real rider on the same route.
 * Before the segment it is tethered behind the real rider, closing its initial gap as the real
 * rider nears the segment start. While ControlledBySegment is set, time-indexed splines built from
 * the effort's samples drive distance, speed, power and cadence, and at the segment or route end
 * it coasts to a stop. TotalTime and TotalTimeAtSegmentStart are set from outside and form the
 * replay clock. SetMultiLap makes distances lap-relative on multi-lap routes.
 */
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.User;
using PeldaRia.GeoMaths;
using PeldaRia.Maths.Spline;
using System.Collections.Generic;
using System.Linq;
using System;
using Sydenor.Backend.Training.Sample;

namespace Sydenor.Backend.Training.Riders {

    public class SegmentRider : SydenorRider, IRouteRider {

        /// <summary>
        /// Distance before the segment start over which the tether gap shrinks from the full
        /// initial gap to zero.
        /// </summary>
        public const int SegmentReadySetDistance = 150;

        /// <summary>
        /// Speed lost per second of training time once the finish is reached.
        /// </summary>
        private const double FinishBrakingDeceleration = 2;

        private static readonly Random Rand = new Random();

        private readonly RouteSegmentEffort effort;

        private readonly double currentSegmentEndPointDistance;

        private int lapCount;
        private double lapLength;
        private readonly IRouteRider realRider;
        private readonly double segmentStartDistance;

        private LinearSpline DistanceTimeSpline { get; set; }
        private LinearSpline TimeDistanceSpline { get; set; }
        private LinearSpline TimeSpeedSpline { get; set; }
        private LinearSpline TimePowerSpline { get; set; }
        private LinearSpline TimeCadenceSpline { get; set; }
        private double lastTetherDistance = 0;

        /// <summary>
        /// Fixed per rider while tethered: power from 100 to 299 and cadence from 70 to 89, since
        /// Random.Next excludes the upper bound.
        /// </summary>
        private readonly double tetherPower = Rand.Next(100, 300);
        private readonly double tetherCadence = Rand.Next(70, 90);

        public string SegmentId { get; }

        public bool ControlledBySegment { get; set; }
        public double TotalTimeAtSegmentStart { get; set; }
        public double CurrentSegmentTime { get; private set; }

        public double RealRiderInitialGap { get; private set; }
        public double RouteDistance { get; set; }       

        public double FinishTime { get; private set; }

        public double Cadence { get; private set; }

        public double Power { get; private set; }

        public double TotalTime
        {
            get;
            set;
        }
        /// <summary>
        /// True at or past the segment end, measured within the current lap, or at the end of the
        /// whole route.
        /// </summary>
        public bool IsAtSegmentFinish => this.LapDistance >= this.currentSegmentEndPointDistance || this.IsAtFinish;

        public bool IsAtFinish => RouteDistance >= Route.Length;

        public Trajectory Route { get; }

        public bool ShouldBeTerminated { get; private set; }

        public int Id { 
            get => riderId; 
            set => riderId = value; 
        }

        public override string NameLong => Username;
        public override string NameShort => effort.Type.ToString().ToUpper();

        /// <summary>
        /// With a single lap, the default, this equals RouteDistance; SetMultiLap with more laps
        /// switches it to the lap-relative distance.
        /// </summary>
        public double LapDistance {
            get {
                if (this.lapCount <= 1) {
                    return this.RouteDistance;
                } else {
                    return MultiLapRouteUtils.GetLapDistance(this.RouteDistance, this.lapLength);
                }
            }
        }

        private int CurrentLap
        {
            get
            {
                if (this.lapCount <= 1)
                {
                    return 0;
                }
                return MultiLapRouteUtils.GetCurrentLap(RouteDistance, lapLength);
            }
        }

        public RouteSegmentEffortType EffortType { get; }
        public RouteSegmentType SegmentType { get; }

        public UserAvatarSetup AvatarSetup { get; }

        public bool HiddenInRiderListViews { get; set; } = true;

        public bool IsPriorityRider { get; set; } = false;
        /// <summary>
        /// Splines are built before any update can run. The avatar preset id goes through
        /// int.Parse, which throws when PresetId is not an integer string.
        /// </summary>
        public SegmentRider(SegmentRiderSettings settings) : base(settings) {

            this.Route = settings.Route;
            this.SegmentId = settings.Segment.Id;
            this.currentSegmentEndPointDistance = settings.Segment.EndPointDistanceMeters;
            this.segmentStartDistance = settings.Segment.StartPointDistanceMeters;
            this.realRider = settings.RealRider;
            this.RouteDistance = settings.SpawnDistance;
            this.RealRiderInitialGap = settings.RealRiderDistanceGap;
            this.lastTetherDistance = this.RouteDistance;
            this.effort = settings.Effort;
            this.EffortType = this.effort.Type;
            this.SegmentType = settings.Segment.Type;

            this.InitializeSplines(this.effort, settings.Segment);

            this.FirebaseUid = this.effort.Rider.FirebaseUid;
            this.Username = this.effort.Rider.Name;
            this.Gender = settings.Gender;
            this.AvatarUrl = settings.ProfileImageUrl;

            this.lapCount = 1;
            this.lapLength = settings.Route.Length;
            this.FinishTime = double.MaxValue;
            this.Weight = settings.Weight;
            this.Ftp = settings.Ftp;

            var assetInstance = IoC.Get<IAssetInstanceManager>();
            if (settings.AvatarSetup.PresetId != null)
            {
                this.AvatarSetup = assetInstance.ApplyForcedPreset(settings.AvatarSetup, int.Parse(settings.AvatarSetup.PresetId));
                // Each part given in settings replaces every preset part of the same category. The
                // jersey then takes the effort's colour when one is set.
                foreach (AvatarPart settingsPart in settings.AvatarSetup.Parts)
                {
                    this.AvatarSetup.Parts.RemoveAll(p => p.Category == settingsPart.Category);
                    this.AvatarSetup.Parts.Add(settingsPart);
                }
                var jerseyPart = this.AvatarSetup.Parts.FirstOrDefault(p => p.Category == "jersey");
                if (jerseyPart != null && !string.IsNullOrEmpty(settings.Effort.JerseyColor))
                {
                    jerseyPart.Color = settings.Effort.JerseyColor;
                }
            } else {
                this.AvatarSetup = settings.AvatarSetup;
            }
        }

        public void Terminate() {
            this.ShouldBeTerminated = true;
        }

        public override bool SupportAttribute(SydenorAttribute attribute) {
            // Reports Distance, Speed and Cadence as supported. GetCurrentValue also answers Power
            // and returns NaN for any other attribute.
            return attribute == SydenorAttribute.Distance ||attribute == SydenorAttribute.Speed || attribute == SydenorAttribute.Cadence;
        }

        public override double GetCurrentValue(SydenorAttribute attribute) {
            return attribute switch {
                SydenorAttribute.Distance => this.RouteDistance,
                SydenorAttribute.Speed => this.Speed,
                SydenorAttribute.Cadence => this.Cadence,
                SydenorAttribute.Power => this.Power,
                _ => double.NaN,
            };
        }

        /// <summary>
        /// Positive when currentTime is later than the moment the recorded effort reached
        /// currentDistance: 65 against a recorded 60 gives 5.
        /// </summary>
        public double GetTimeGapAt(double currentTime, double currentDistance) => currentTime - this.DistanceTimeSpline.Y(currentDistance);

        public void BackToStart() { }

        public void SetMultiLap(int newLapCount, double newLapLength) {
            this.lapCount = newLapCount;
            this.lapLength = newLapLength;
        }

        private bool ShouldUpdateCurrentValues(double deltaTrainingTime) => deltaTrainingTime > 0 && deltaTrainingTime < 1;

        protected override void UpdateCurrentValues(double deltaTime, double deltaTrainingTime) {
            // A terminated rider keeps its last values. The finish check comes first, so a rider
            // past the end coasts even while ControlledBySegment is still set. The tether applies
            // only while the segment is not in control.
            if (!ShouldUpdateCurrentValues(deltaTrainingTime) || this.ShouldBeTerminated)
                return;

            if (this.IsAtSegmentFinish) {
                this.UpdateInFinish(deltaTrainingTime);
                return;
            }

            if (this.ControlledBySegment) {
                this.UpdateBySegment();
                return;
            }

            this.UpdateByTether(deltaTrainingTime);
        }

        private void UpdateByTether(double deltaTrainingTime) {
            // The gap shrinks linearly as the real rider nears the segment start. With start 1000,
            // real lap distance 925 and initial gap 20, the multiplier is 75 / 150 = 0.5 and the
            // target sits 10 behind the real rider. Past the start the multiplier is 0, and it
            // exceeds 1 when the real rider is more than 150 before the start.
            double gapMultiplier = Math.Max(0, this.segmentStartDistance - this.realRider.LapDistance) / SegmentReadySetDistance;
            double tetherRouteDistance = this.realRider.RouteDistance - (this.RealRiderInitialGap * gapMultiplier);

            // The rider never moves backwards while tethered.
            if (tetherRouteDistance > this.RouteDistance) {
                this.RouteDistance = tetherRouteDistance;
            }

            double deltaDistance = this.RouteDistance - this.lastTetherDistance;

            // Speed comes from the distance moved since the last tether step, clamped between 0
            // and MaxUnlimitedSpeed.
            this.Speed = Math.Clamp(deltaDistance / deltaTrainingTime, 0, MaxUnlimitedSpeed);
            this.Power = this.tetherPower;
            this.Cadence = this.tetherCadence;

            this.lastTetherDistance = this.RouteDistance;
        }

        private void UpdateBySegment() {
            // Replay time comes from the externally set totals. Speed, power and cadence keep
            // their previous values wherever a spline returns NaN.
            this.CurrentSegmentTime = this.TotalTime - this.TotalTimeAtSegmentStart;

            var timeSpeed = this.TimeSpeedSpline.Y(this.CurrentSegmentTime);
            if (!double.IsNaN(timeSpeed)) {
                this.Speed = timeSpeed;
            }

            var timePower = this.TimePowerSpline.Y(this.CurrentSegmentTime);
            if (!double.IsNaN(timePower)) {
                this.Power = timePower;
            }

            var timeCadence = this.TimeCadenceSpline.Y(this.CurrentSegmentTime);
            if (!double.IsNaN(timeCadence)) {
                this.Cadence = timeCadence;
            }

            // The effort's distance within the segment is shifted by the completed laps;
            // CurrentLap is read from the distance before this assignment.
            this.RouteDistance = this.TimeDistanceSpline.Y(this.CurrentSegmentTime) + (this.CurrentLap * this.lapLength);
        }

        private void UpdateInFinish(double deltaTime) {
            this.Cadence = 0;
            this.Power = 0;
            // Example: speed 10 and delta 0.5 give 10 - 2 * 0.5 = 9, which then adds 4.5 of
            // distance, capped at the route length.
            this.Speed = Math.Max(0, this.Speed - (FinishBrakingDeceleration * deltaTime));

            double deltaDistance = this.Speed * deltaTime;

            this.RouteDistance = Math.Min(this.RouteDistance + deltaDistance, this.Route.Length);
        }

        private void InitializeSplines(RouteSegmentEffort newEffort, RouteSegment segment) {
            Random random = new();

            this.TimeSpeedSpline = new();
            this.TimePowerSpline = new();
            this.TimeDistanceSpline = new();
            this.TimeCadenceSpline = new();
            this.DistanceTimeSpline = new();

            // The distance series must exist; the cadence, power and speed series are optional.
            List<double> distanceSamples = newEffort.Timeseries[SydenorAttribute.RouteDistance];
            newEffort.Timeseries.TryGetValue(SydenorAttribute.Cadence, out List<double> cadenceSamples);
            newEffort.Timeseries.TryGetValue(SydenorAttribute.Power, out List<double> powerSamples);
            newEffort.Timeseries.TryGetValue(SydenorAttribute.Speed, out List<double> speedSamples);

            int sampleCount = distanceSamples.Count;

            // since we don't know the exact polling time of old and new Rides, there can be inconcistenties.
            // -> We just make sure that even distance samples are being available between 0 and RideEnd for Spline purpouses
            // -> So we overwrite the time of the sample with a hopefully better approximation
            if (sampleCount > 0) {

                // Sample times are spread evenly over the effort duration: 61 samples over 300
                // give a tick of 5. A single sample gets a tick of 0, placing its points at time
                // 0.
                double distanceSampleTick = sampleCount > 1 ? (double)newEffort.TimeInSeconds / (sampleCount - 1) : 0;
                for (int i = 0; i < sampleCount; i++) {

                    double time = i * distanceSampleTick;
                    // Missing speed and power become 0, and missing cadence becomes a random value
                    // from 80 to 99.
                    this.TimeSpeedSpline.AddPoint(time, (speedSamples != null && i < speedSamples.Count) ? speedSamples[i] : 0);
                    this.TimePowerSpline.AddPoint(time, (powerSamples != null && i < powerSamples.Count) ? powerSamples[i] : 0);
                    this.TimeCadenceSpline.AddPoint(time, (cadenceSamples != null && i < cadenceSamples.Count) ? cadenceSamples[i] : random.Next(80, 100));

                    // filtering values outside segments defined start and end point and adding unique points in time spline for correct navigation
                    if (distanceSamples[i] > segment.StartPointDistanceMeters && distanceSamples[i] < segment.EndPointDistanceMeters && time < newEffort.TimeInSeconds) {
                        // Only distances strictly inside the segment and times before the end are
                        // used, so the endpoints added below are not repeated. The inverse spline
                        // maps distance back to elapsed time.
                        this.TimeDistanceSpline.AddPoint(time, distanceSamples[i]);
                        this.DistanceTimeSpline.AddPoint(distanceSamples[i], time);
                    }
                }
            }

            // This provides correct start at beginning and end time at end of route, because of offsets in distance sample ticks 
            // sometimes distance spline does not contain beginning and end point of the segment, resulting in NaN values
            this.TimeDistanceSpline.AddPoint(0, segment.StartPointDistanceMeters);
            // Pins the replay to the segment start at time 0 and the segment end at the effort's
            // total time, so TimeDistanceSpline covers the whole effort.
            this.TimeDistanceSpline.AddPoint(newEffort.TimeInSeconds, segment.EndPointDistanceMeters);

            this.DistanceTimeSpline.AddPoint(segment.StartPointDistanceMeters, 0);
            // The inverse spline is pinned the same way, so GetTimeGapAt measures against 0 at the
            // segment start and the full effort time at its end.
            this.DistanceTimeSpline.AddPoint(segment.EndPointDistanceMeters, newEffort.TimeInSeconds);
        }
    }
}
