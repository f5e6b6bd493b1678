/*
 * Simulates a remote rider whose position is rebuilt each frame from sparse network samples.
 * Samples arrive through UpdateWithNetworkData for free rides or UpdateWithNetworkEventData for
 * online races, and each stores the sample, its local arrival time and its age in seconds.
 * UpdateCurrentValues then extrapolates an estimated distance from that sample. It steers
 * RouteDistance toward the estimate with a speed correction, or jumps to it when the gap exceeds
 * 25. Crossing the route length raises FinishLineCrossed once, and UpdateWithFinishTime can mark
 * an online racer finished from a finish split.
 */
using System;
using Caliburn.Micro;
using MPCommon.Messages;
using NLog;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Http;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Multiplayer;
using Sydenor.Backend.Route;
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.Training.Sample;
using Sydenor.Backend.User;
using PeldaRia.GeoMaths;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Clocks;
using UnityEngine;

namespace Sydenor.Backend.Training.Riders
{
    public class NetRider : SydenorRider, IRouteRider
    {
        /// <summary>
        /// Distance gaps larger than this make UpdateCurrentValues jump straight to the estimate
        /// instead of correcting speed.
        /// </summary>
        private const double MaximalDistanceError = 25f;
        /// <summary>
        /// The distance error is divided by this to get a speed correction, so a gap is closed over
        /// roughly 2.5 seconds.
        /// </summary>
        private const double MinimizingDistanceErrorInterval = 2.5f;
        /// <summary>
        /// Once the latest sample is at least this many seconds old, speed comes from the physical
        /// model instead of the reported speed.
        /// </summary>
        private const double SpeedExtrapolationThreshold = 4.0;

        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private MPCommon.Messages.RiderRuntimeData riderData;
        /// <summary>
        /// Starts at construction time, so TimeSinceLastNetworkUpdate counts from creation until
        /// the first update.
        /// </summary>
        private TimeSpan networkUpdateTimestamp = Clock.Now;
        /// <summary>
        /// riderDataTimestamp is the local time the sample arrived, and riderDataDeltaTime is how
        /// old the sample already was then, in seconds.
        /// </summary>
        private TimeSpan riderDataTimestamp;
        private double riderDataDeltaTime;
        /// <summary>
        /// True after event data (online race) and false after plain network data; this changes how
        /// the Prepared state and distance snapping behave.
        /// </summary>
        private bool onlineRace;
        private double timeSinceOnlineRaceStart;

        /// <summary>
        /// -1 means no career level; UpdateWithNetworkInfo maps the wire value 0xff to it.
        /// </summary>
        private int careerLevelIndex = -1;

        private string nameShort;
        private string nameLong;

        private int lapCount;
        private double lapLength;

        public int? ForceMalePresetId { get; set; }
        public int? ForceFemalePresetId { get; set; }

        // Distance estimation
        private double estimatedDeltaDistance;
        /// <summary>
        /// Frame time gathered while ShouldUpdateSpeed is false, so the next speed estimate covers
        /// the whole skipped span.
        /// </summary>
        private double deltaTimeForSpeedEstimate;

        public NetRider(NetRiderSettings settings) : base(settings)
        {
            PeerId = settings.PeerId;
            FirebaseUid = settings.FirebaseUid;

            Route = settings.Route;
            RouteMaxSpeed = settings.RouteMaxSpeed;

            // A single lap makes LapDistance equal RouteDistance until SetMultiLap changes it.
            lapCount = 1;
            lapLength = settings.Route.Length;

            // double.MaxValue marks a rider that has not finished.
            FinishTime = double.MaxValue;

            Gender = settings.RiderGender;

            ForceMalePresetId = settings.ForceMalePresetId;
            ForceFemalePresetId = settings.ForceFemalePresetId;

            // A supplied avatar gets both gender presets applied. Without one, a setup is built
            // from an empty one only when a preset is forced for this rider's gender.
            if (!settings.AvatarSetup.IsNullOrEmpty())
            {
                var avatarManager = IoC.Get<IAssetInstanceManager>();
                AvatarSetup = avatarManager.ApplyForcedPreset(settings.AvatarSetup, ForceMalePresetId, ForceFemalePresetId);
            }
            else
            {
                var forcedPresetId = Gender == UserGender.Male ? ForceMalePresetId : ForceFemalePresetId;

                if (forcedPresetId.HasValue)
                {
                    var avatarManager = IoC.Get<IAssetInstanceManager>();
                    AvatarSetup = avatarManager.ApplyForcedPreset(new UserAvatarSetup(), forcedPresetId.Value);
                }
            }

            RealityLevel = settings.RealityLevel;
            TrainerType = settings.TrainerType;
            RideMode = settings.RideMode;
        }

        public event Action<IRouteRider> FinishLineCrossed = _ => { };

        public int PeerId { get; private set; }

        public int Id
        {
            get => riderId;
            set => riderId = value;
        }

        public Trajectory Route { get; }
        public double RouteDistance { get; set; }

        public double LapDistance => lapCount <= 1 ? RouteDistance : MultiLapRouteUtils.GetLapDistance(RouteDistance, lapLength);

        public bool ShouldUpdateSpeed { get; set; } = true;

        /// <summary>
        /// A rider counts as finished either by reaching the route length locally or by a reported
        /// Finished status.
        /// </summary>
        public bool IsAtFinish => RouteDistance >= Route.Length || Status == RiderStatus.Finished;

        public double FinishTime { get; private set; }

        public override string NameLong => nameLong;
        public override string NameShort => nameShort;

        public bool ReceivedRuntimeData => riderData != null;
        /// <summary>
        /// Prepared is the status until the first sample arrives.
        /// </summary>
        public RiderStatus Status => riderData?.Status ?? RiderStatus.Prepared;

        public TimeSpan TimeSinceLastNetworkUpdate => Clock.Since(networkUpdateTimestamp);

        /// <summary>
        /// Age of the latest sample now: its age on arrival plus local seconds since then, or 0
        /// with no sample.
        /// </summary>
        public double CurrentRiderDataDeltaTime => riderData is null
            ? 0
            : riderDataDeltaTime + Clock.SecondsSince(riderDataTimestamp);

        /// <summary>
        /// Only a Running rider has speed. The reported value is clamped to the range 0..60.
        /// </summary>
        private double RiderDataSpeed => riderData is null || riderData.Status != RiderStatus.Running ? 0 : Math.Clamp(riderData.Speed, 0f, 60f);
        /// <summary>
        /// Paused riders and riders with no data report NaN power, so callers treat the value as
        /// missing rather than zero.
        /// </summary>
        private double Power => riderData is null ? double.NaN : Status == RiderStatus.Paused ? double.NaN : riderData.Power;
        /// <summary>
        /// A cadence byte of 0xff means no reading; for example, 0xff gives NaN while 85 gives 85.
        /// </summary>
        private double Cadence => riderData is null
            ? double.NaN
            : Status == RiderStatus.Paused
                ? double.NaN
                : riderData.CadenceInner == 0xff
                    ? double.NaN
                    : riderData.CadenceInner;

        public override int CareerLevelIndex => careerLevelIndex;

        public bool HiddenInRiderListViews { get; set; }
        public NetRiderTrainerType TrainerType { get; private set; }
        public NetRiderRideMode RideMode { get; set; }
        public double RealityLevel { get; private set; }

        /// <summary>
        /// Leaves all state untouched.
        /// </summary>
        public void BackToStart()
        {
        }

        public void SetMultiLap(int lapCount, double lapLength)
        {
            this.lapCount = lapCount;
            this.lapLength = lapLength;
        }

        /// <summary>
        /// Refreshes profile fields from rider info and counts as a network update for
        /// TimeSinceLastNetworkUpdate.
        /// </summary>
        public void UpdateWithNetworkInfo(RiderInfo info, bool showRealName)
        {
            networkUpdateTimestamp = Clock.Now;

            AvatarUrl = info.AvatarUrl;
            UserColor = GetColorFromMPColor(info.Color);

            Ftp = info.Ftp;
            Weight = info.Weight;
            Username = info.Username;
            // Any gender other than Male maps to Female.
            Gender = info.Gender == RiderGender.Male ? UserGender.Male : UserGender.Female;
            CountryCode = info.CountryCode;
            Team = info.Team;

            careerLevelIndex = info.CareerLevelIndex == 0xff ? -1 : info.CareerLevelIndex;

            // Without showRealName, both display names fall back to the username.
            if (showRealName)
            {
                nameShort = RiderNameFormatter.FormatName(RiderDisplayStyle.NameShort, info.Username, info.Firstname, info.Lastname);
                nameLong = RiderNameFormatter.FormatName(RiderDisplayStyle.NameLong, info.Username, info.Firstname, info.Lastname);
            }
            else
            {
                nameShort = info.Username;
                nameLong = info.Username;
            }

            var avatarSetup = info.AvatarInfo.ToAvatarSetup();

            // An empty avatar in the info keeps the current AvatarSetup.
            if (!avatarSetup.IsNullOrEmpty())
            {
                var avatarManager = IoC.Get<IAssetInstanceManager>();
                AvatarSetup = avatarManager.ApplyForcedPreset(avatarSetup, ForceMalePresetId, ForceFemalePresetId);
            }

            TrainerType = info.TrainerType.ToNetRiderTrainerType();
            RideMode = info.RideMode.ToNetRiderRideMode();
            RealityLevel = info.ToRealityLevel();
        }

        /// <summary>
        /// Splits for another peer or with a zero time are logged and ignored. A valid split only
        /// marks the rider Finished in an online race once RouteDistance has reached the route
        /// length.
        /// </summary>
        public void UpdateWithFinishTime(SplitResult finishSplit)
        {
            if (PeerId != finishSplit.PeerId || finishSplit.Time <= 0u)
            {
                Backend.Logging.LogOnceExtension.WarnOncePerUserOrDebug(Log, null, false, () => $"Invalid finish split. PeerId mismatch or finish time is less than or equal to 0. PeerId: {finishSplit.PeerId}, Time: {finishSplit.Time}", finishSplit.PeerId);

                return;
            }

            networkUpdateTimestamp = Clock.Now;

            // A split can arrive before any runtime sample, so an empty sample is created to hold
            // the time.
            if (riderData == null)
            {
                Backend.Logging.LogOnceExtension.WarnOncePerUserOrDebug(Log, null, false, () => $"Rider data was null and is being initialized.", finishSplit.PeerId);

                riderData = new RiderRuntimeData();
            }

            // Clamps the unsigned split time so the cast to int cannot wrap negative.
            riderData.Time = (int)Math.Min(int.MaxValue, finishSplit.Time);

            if (onlineRace && riderData.Status != RiderStatus.Finished && RouteDistance >= Route.Length)
            {
                Log.Debug("Rider status updated to 'Finished'. Finish time: {FinishSplitTime}, Route distance: {RouteLength}.", finishSplit.Time, Route.Length);

                riderData.Status = RiderStatus.Finished;
                // Split time is converted with 0.001, e.g. 3600500 becomes 3600.5 seconds.
                FinishTime = 0.001 * finishSplit.Time;
                RouteDistance = Route.Length;
            }
        }

        /// <summary>
        /// Non-race update. The sample's Time, scaled by 0.001, is taken as its age in seconds.
        /// </summary>
        public void UpdateWithNetworkData(RiderRuntimeData data)
        {
            // A Finished report more than 0.001 short of the route end is dropped, e.g. Finished
            // at 9990 on a 10000 route, so the rider is not finished early.
            if (data.Status == RiderStatus.Finished && data.Distance < Route.Length - 0.001)
            {
                return;
            }

            networkUpdateTimestamp = Clock.Now;
            onlineRace = false;

            // hasSameDistance is true when there is no earlier sample or the reported distance
            // changed; only then is the extrapolated delta recomputed.
            var hasSameDistance = riderData == null || riderData.Distance != data.Distance;

            riderData = data;
            riderDataTimestamp = Clock.Now;
            riderDataDeltaTime = .001 * data.Time;

            if (hasSameDistance)
            {
                // Extrapolated distance beyond the sample is speed times age, e.g. 10 × 1.5 = 15.
                estimatedDeltaDistance = riderDataDeltaTime > 0 ? RiderDataSpeed * riderDataDeltaTime : 0;
            }
        }

        public void SetNetworkUpdateTimestampManually(TimeSpan newUpdateTimeSpan)
        {
            networkUpdateTimestamp = newUpdateTimeSpan;
        }

        /// <summary>
        /// Race update. The sample's age is race time minus the rider's reported time, e.g. 120 −
        /// 0.001 × 118500 = 1.5 seconds.
        /// </summary>
        public void UpdateWithNetworkEventData(RiderRuntimeData data, double timeSinceStart)
        {
            networkUpdateTimestamp = Clock.Now;
            onlineRace = true;
            timeSinceOnlineRaceStart = timeSinceStart;

            // Stale or duplicate Running samples are skipped, but status changes with an older time
            // still get through.
            if (riderData is not null && data.Time <= riderData.Time && data.Status == RiderStatus.Running)
            {
                return;
            }

            // The first sample places the rider directly, so it does not glide up from zero.
            if (riderData is null)
            {
                RouteDistance = data.Distance;
            }

            var hasSameDistance = riderData == null || riderData.Distance != data.Distance;

            riderData = data;
            riderDataTimestamp = Clock.Now;
            riderDataDeltaTime = timeSinceStart - .001 * riderData.Time;

            if (hasSameDistance)
            {
                estimatedDeltaDistance = riderDataDeltaTime > 0 ? RiderDataSpeed * riderDataDeltaTime : 0;
            }

            // Finish time comes from the rider's own reported race time, not the local clock.
            if (IsAtFinish)
            {
                FinishTime = 0.001 * riderData.Time;
            }
        }

        public override bool SupportAttribute(SydenorAttribute attribute)
        {
            return attribute == SydenorAttribute.Speed
                   || attribute == SydenorAttribute.Power
                   || attribute == SydenorAttribute.Cadence;
        }

        public override double GetCurrentValue(SydenorAttribute attribute)
        {
            return attribute switch
            {
                SydenorAttribute.Cadence => Cadence,
                SydenorAttribute.Speed => Speed,
                SydenorAttribute.Power => Power,
                SydenorAttribute.Distance => RouteDistance,
                SydenorAttribute.Latitude => Route?.GetLatLon(RouteDistance).x ?? double.NaN,
                SydenorAttribute.Longitude => Route?.GetLatLon(RouteDistance).y ?? double.NaN,
                _ => double.NaN
            };
        }

        public UserAvatarSetup AvatarSetup { get; protected set; }
        public bool IsPriorityRider { get; set; }

        /// <summary>
        /// Runs each frame. It first picks a speed: reported speed for fresh samples, the physical
        /// model for stale ones, or for Prepared in an online race once its time is past zero. It
        /// then corrects the distance toward GetEstimatedDistance.
        /// </summary>
        protected override void UpdateCurrentValues(double deltaTime, double deltaTrainingTime)
        {
            // Frames with no elapsed time or longer than one second are skipped, so a stall does
            // not cause a large jump.
            if (deltaTime is <= 0 or > 1)
            {
                return;
            }

            if (riderData is null)
            {
                return;
            }

            var trainingTime = lastUpdateTime;
            // Max speed at the lap position limits the corrected speed; without a profile the
            // limit is 60.
            var routeMaxSpeed = RouteMaxSpeed?.GetMaxSpeedAtDistance(LapDistance) ?? 60f;

            // Age of the latest sample at this frame, in seconds.
            var currentTimeTotalSeconds = riderDataDeltaTime + (trainingTime - riderDataTimestamp.TotalSeconds);

            if (riderData.Status == RiderStatus.Prepared)
            {
                // Outside online races a Prepared rider stays put.
                if (!onlineRace)
                {
                    return;
                }

                var currentOnlineTime = timeSinceOnlineRaceStart + (trainingTime - riderDataTimestamp.TotalSeconds);

                if (currentOnlineTime <= 0)
                {
                    return;
                }

                Speed = CalculateSpeed(deltaTime);
            }
            else
            {
                var shouldExtrapolateSpeed = currentTimeTotalSeconds >= SpeedExtrapolationThreshold;

                if (!shouldExtrapolateSpeed)
                {
                    Speed = RiderDataSpeed;

                    // Fresh Running samples recompute the delta from scratch as speed × age, never
                    // from a negative age.
                    if (riderData.Status == RiderStatus.Running)
                    {
                        estimatedDeltaDistance = Speed * Math.Max(0, currentTimeTotalSeconds);
                    }

                    deltaTimeForSpeedEstimate = 0;
                }
                else
                {
                    deltaTimeForSpeedEstimate += deltaTime;

                    // When speed updates are held back, frame time keeps accumulating and the next
                    // estimate spans it all before braking to the route limit.
                    if (ShouldUpdateSpeed)
                    {
                        var newSpeed = CalculateSpeed(deltaTimeForSpeedEstimate);
                        Speed = TryApplyBraking(newSpeed, LapDistance, routeMaxSpeed);
                        deltaTimeForSpeedEstimate = 0;
                    }

                    if (riderData.Status == RiderStatus.Running)
                    {
                        estimatedDeltaDistance += Speed * deltaTime;
                    }
                }
            }

            var estimatedDistance = GetEstimatedDistance();
            // Worked example: estimate 1005, RouteDistance 1000, speed 10, frame 0.1. The error is
            // 1005 − 1001 = 4, giving a correction of 1.6, a speed of 11.6 and a new distance of
            // 1001.16.
            var distanceError = estimatedDistance - (RouteDistance + Speed * deltaTime);

            var positionError = distanceError / MinimizingDistanceErrorInterval;

            var extrapolatedSpeed = Math.Clamp(Speed + positionError, 0, routeMaxSpeed);

            // In online races only an estimate that is far ahead triggers a jump; being far ahead
            // of the estimate is corrected gradually instead.
            var errorIsTooBig = onlineRace ? distanceError > MaximalDistanceError : Math.Abs(distanceError) > MaximalDistanceError;
            var previousDistance = RouteDistance;
            var newRouteDistance = errorIsTooBig ? estimatedDistance : RouteDistance + extrapolatedSpeed * deltaTime;

            // Distance is capped at the route length, so the crossing check below fires once.
            RouteDistance = Math.Min(newRouteDistance, Route.Length);

            if (previousDistance < Route.Length && RouteDistance >= Route.Length)
            {
                if (onlineRace)
                {
                    // Online racers get a local finish time from training time plus start offset.
                    FinishTime = TrainingTime + StartTimeOffset;
                }

                FinishLineCrossed(this);
            }
        }

        /// <summary>
        /// Prepared or missing data gives 0, Paused gives the reported distance, and Finished gives
        /// the route length. Running gives the reported distance plus the extrapolated delta.
        /// </summary>
        private double GetEstimatedDistance()
        {
            if (riderData == null || riderData.Status == RiderStatus.Prepared)
            {
                return 0;
            }

            if (riderData.Status == RiderStatus.Paused)
            {
                return riderData.Distance;
            }

            if (riderData.Status == RiderStatus.Finished)
            {
                return Route.Length;
            }

            if (riderData.Status == RiderStatus.Running)
            {
                // The extrapolated delta is never negative, so a Running rider is never estimated
                // behind its last report.
                return riderData.Distance + Math.Max(0.0, estimatedDeltaDistance);
            }

            return riderData.Distance;
        }

        /// <summary>
        /// Speed from the physical model with the current speed, the power, the slope at the
        /// current distance and the time step; there is no model, the result is 0.
        /// </summary>
        private double CalculateSpeed(double deltaTime)
        {
            if (PhysicalModel == null)
            {
                return 0;
            }

            var p = Power;

            // Missing or negative power is treated as zero so the model still coasts the rider.
            if (double.IsNaN(p) || p < 0)
            {
                p = 0.0;
            }

            var slope = Route.GetSlopeFast(RouteDistance);

            var speed = PhysicalModel.CalculateSpeedNetRider(
                Speed,
                p,
                slope,
                deltaTime
            );

            return speed;
        }

        /// <summary>
        /// Maps 0–255 channel bytes to Unity's 0–1 color range.
        /// </summary>
        private static Color GetColorFromMPColor(MPColor c)
        {
            var v = new Color(c.R / 255f, c.G / 255f, c.B / 255f);

            return v;
        }

        /// <summary>
        /// UpdateWithFinishTime compares splits against PeerId, so splits for the previous id are
        /// rejected after this.
        /// </summary>
        public void UpdatePeerId(int newPeerId)
        {
            PeerId = newPeerId;
        }
    }
}
