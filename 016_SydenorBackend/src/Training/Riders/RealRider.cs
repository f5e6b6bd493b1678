/*
 * Tracks a live rider whose values come from connected devices through a DeviceSetManager, and
 * records them as one sample per whole second of training time into per-attribute buffers. Each
 * Update first runs the base timing step, which here only advances career experience. It then adds
 * buffers for attributes the devices newly report, fills the buffers up to the current second and,
 * at most every 10 seconds, feeds peak-power FTP estimates to the career session. Power metrics,
 * laps and achievements all read the same buffers, and subclasses choose which buffers exist at
 * start and how current values are read.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using NLog;
using Caliburn.Micro;
using Sydenor.Backend.Achievement;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.Device.Extensions;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.Training.Sample;
using Sydenor.Backend.Training.Sample.Power;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.Utils;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Training.Riders {

    public abstract class RealRider : SydenorRider, IRealRider {

        private static readonly ILogger Log = SydenorLogger.GetLogger();

        public int? Age { get; }
        public double Height { get; }
        public bool UsedSimulators { get; private set; }
        public string Firstname { get; }
        public string Lastname { get; }
        public int? MaxHeartRate { get; }
        public FtpSource FtpSource { get; }
        public double Distance { get; protected set; }

        public virtual double ActivityDistance => Distance;

        /// <summary>
        /// Falls back to -1, the same value as CareerLevelIndexInvalid, when no career session is
        /// attached.
        /// </summary>
        public override int CareerLevelIndex => CareerSession?.CurrentLevelIndex ?? -1;

        public CareerTrainingSession CareerSession { get; }
        public double PedallingExperience => CareerSession?.PedallingExperience ?? 0;

        /// <summary>
        /// Every power-derived metric returns NaN unless a Power buffer exists, so on rides without
        /// a power source callers must expect NaN rather than zero.
        /// </summary>
        public double NormalizedPower => this.SupportAttribute(SydenorAttribute.Power) ? this.PowerBuffer.GetNormalizedPower() : double.NaN;
        public double TrainingStressScore => this.SupportAttribute(SydenorAttribute.Power) ? this.PowerBuffer.GetTrainingStressScore(this.Ftp) : double.NaN;
        public double IntensityFactor => this.SupportAttribute(SydenorAttribute.Power) ? this.PowerBuffer.GetIntensityFactor(this.Ftp) : double.NaN;
        public double CareerIntensityFactor { get; private set; }

        public double Work => this.SupportAttribute(SydenorAttribute.Power) ? this.PowerBuffer.GetWork() : double.NaN;
        public double BurnedKCal => this.SupportAttribute(SydenorAttribute.Power) ? this.PowerBuffer.GetBurnedKCal(25): double.NaN;

        public override string NameShort => this.Username;
        public override string NameLong => this.Username;
        public List<Lap> Laps { get; }
        public double EstimatedFtp => CareerSession?.EstimatedFtp ?? 0;
        public double CareerFtp => CareerSession?.CareerFtp ?? 0;

        public Dictionary<SydenorAttribute, ActivityValuesBuffer> SamplesBuffers => samplesBuffers;

        /// <summary>
        /// Null when no Power buffer exists; AddAttributeBuffer always creates the Power entry as
        /// an ActivityPowerBuffer, which this cast relies on.
        /// </summary>
        public ActivityPowerBuffer PowerBuffer => this.GetSamplesBuffer(SydenorAttribute.Power) as ActivityPowerBuffer;
        public ActivityValuesBuffer DistanceBuffer => this.GetSamplesBuffer(SydenorAttribute.Distance);
        public ActivityValuesBuffer SpeedBuffer => this.GetSamplesBuffer(SydenorAttribute.Speed);
        public ActivityValuesBuffer HeartRateBuffer => this.GetSamplesBuffer(SydenorAttribute.HeartRate);
        public ActivityValuesBuffer CadenceBuffer => this.GetSamplesBuffer(SydenorAttribute.Cadence);

        public IUserZoneItemsContainer HrZones { get; }
        public IUserZoneItemsContainer PowerZones { get; }
        public string SelectedFrameId { get; protected set; }
        public string SelectedWheelsId { get; protected set; }

        protected readonly DeviceSetManager deviceSetManager;
        private double lastFtpEstimateTimestamp;
        private readonly FtpEstimator ftpEstimator;
        /// <summary>
        /// Peak-power windows of 1, 5 and 20 minutes, each turned into a separate FTP estimate on
        /// every estimation pass.
        /// </summary>
        private readonly List<ValuesBufferStatsTimeSpan> ftpEstimatePeakPowers = new List<ValuesBufferStatsTimeSpan>{
            ValuesBufferStatsTimeSpan.TimeSpan1Minute,
            ValuesBufferStatsTimeSpan.TimeSpan5Minutes,
            ValuesBufferStatsTimeSpan.TimeSpan20Minutes,
        };

        /// <summary>
        /// Keyed by attribute. Entries are only ever added, never removed, and each fill step
        /// appends one value to every buffer present at that moment.
        /// </summary>
        protected readonly Dictionary<SydenorAttribute, ActivityValuesBuffer> samplesBuffers;

        protected abstract void InitializeSamplesBuffers();

        protected RealRider(RealRiderSettings settings) : base(settings) {
            this.riderId = settings.RiderId;
            this.FirebaseUid = settings.UserData.FirebaseUid;
            this.Username = settings.UserData.Username;
            this.Firstname = settings.UserData.FirstName;
            this.Lastname = settings.UserData.LastName;
            this.Ftp = settings.UserData.Ftp;
            this.FtpSource = settings.UserData.FtpSource;

            this.Gender = settings.UserData.Gender;
            this.Age = settings.UserData.Age;
            this.Height = settings.UserData.Height;
            this.UserColor = ColorUtils.FromHex(settings.UserData.UserColor);
            this.AvatarUrl = settings.UserData.ProfileImageUrl;
            this.CountryCode = settings.UserData.CountryCode;
            this.Team = settings.UserData.Club?.Name;
            this.HrZones = settings.Zones.GetZone(ZoneType.HeartRate);
            this.PowerZones = settings.Zones.GetZone(ZoneType.Power);

            // Uses the manager from settings when one is given, otherwise resolves one from the
            // IoC container.
            this.deviceSetManager = settings.DeviceSetManager ?? IoC.Get<DeviceSetManager>();
            // A missing maximum heart rate stays null instead of being converted.
            this.MaxHeartRate = settings.UserData.MaxHeartRate is { } heartRate ? (int)heartRate : (int?)null;
            this.Laps = new List<Lap>();
            this.samplesBuffers = new Dictionary<SydenorAttribute, ActivityValuesBuffer>();
            // Relies on deviceSetManager and samplesBuffers being assigned above. It creates
            // buffers for whatever the device set supports at construction, except Speed.
            this.CheckAndAddNewAttributesFromDevices();
            this.ftpEstimator = settings.FtpEstimator;

            this.CareerSession = settings.CareerTrainingSession;
        }

        public double GetPeakPower(TimeSpan interval) => this.SupportAttribute(SydenorAttribute.Power) ? this.PowerBuffer.GetPeakPower(interval) : double.NaN;

        /// <summary>
        /// The Distance buffer's length serves as the count of recorded seconds for all buffers;
        /// without a Distance buffer the count is 0.
        /// </summary>
        protected virtual int GetSampleCount()
            => this.samplesBuffers.TryGetValue(SydenorAttribute.Distance, out var buffer) ? buffer.Count : 0;

        /// <summary>
        /// Speed and Distance come from the rider's own integrated state. Every other attribute
        /// comes from the device set and is NaN when the sample is missing or fails validation.
        /// Each call also latches simulator usage.
        /// </summary>
        public override double GetCurrentValue(SydenorAttribute attribute) {
            this.LatchSimulatorUsage();

            switch (attribute) {
                case SydenorAttribute.Speed:
                    return this.Speed;
                case SydenorAttribute.Distance:
                    return this.Distance;
                default:
                    var deviceSample = deviceSetManager.GetSample(attribute);
                    return deviceSample is not null && TrainingSampleValidator.IsValid(deviceSample) ? deviceSample.Value : double.NaN;
            }
        }

        /// <summary>
        /// One-way latch: once a simulator source has been seen, UsedSimulators stays true even if
        /// that source later disappears.
        /// </summary>
        private void LatchSimulatorUsage() {
            if (!this.UsedSimulators && deviceSetManager.DeviceSet.HasSimulatorSource) {
                this.UsedSimulators = true;
            }
        }

        protected virtual double GetCurrentActivityValue(SydenorAttribute attribute) => this.GetCurrentValue(attribute);

        protected override void UpdateCurrentValues(double deltaTime, double deltaTrainingTime) {
            // Skips steps whose training-time delta is not strictly between 0 and 1 second, such
            // as paused time (0) or a jump of 1 s or more.
            if (!ShouldUpdateCurrentValues(deltaTrainingTime))
                return;

            UpdateSydenorExperience(deltaTrainingTime);
        }

        protected virtual void UpdateSydenorExperience(double deltaTrainingTime) {
            // Skipped with a warning when the delta is outside (0, 1] or there is no career
            // session or Power buffer. Otherwise the session computes experience from the power
            // buffer and reports the intensity it used, which is kept in CareerIntensityFactor.
            if (deltaTrainingTime <= 0 || deltaTrainingTime > 1 || CareerSession == null || PowerBuffer == null) {
                Log.Warn("Experience calculation skipped - DeltaTime is <= 0 or > 1, CareerSession null = {Session}, PowerBuffer null = {Buffer}", CareerSession == null, PowerBuffer == null);
                return;
            }

            CareerSession.UpdateInRideExperience(PowerBuffer, deltaTrainingTime, out double intensity);
            this.CareerIntensityFactor = intensity;
        }

        /// <summary>
        /// Unlike GetCurrentValue, returns 0 rather than NaN for a missing or invalid speed sample,
        /// so the result can be used directly as a speed.
        /// </summary>
        protected double CalculateCurrentSpeedRunning()
        {
            var speedSample = deviceSetManager.GetSample(SydenorAttribute.Speed);
            return (speedSample is not null && TrainingSampleValidator.IsValid(speedSample)) ? speedSample.Value : 0;
        }

        private void UpdateEstimatedFtp(double trainingTime) {
            // Throttled to one pass per 10 seconds of training time. Because the timestamp starts
            // at 0, the first pass happens once training time reaches 10.
            if (trainingTime - lastFtpEstimateTimestamp < 10 || ftpEstimator == null || PowerBuffer == null)
                return;

            foreach (var timeSpan in this.ftpEstimatePeakPowers) {
                double newFtpEstimate = ftpEstimator.EstimateFtp(timeSpan, PowerBuffer.GetPeakPower(timeSpan));
                // NaN estimates are dropped, and each valid one goes to the career session in the
                // order 1, 5 and 20 minutes.
                if (!double.IsNaN(newFtpEstimate))
                    CareerSession?.UpdateEstimatedFtp(newFtpEstimate);
            }

            // Advances even when every estimate was NaN, so the next pass is again 10 seconds
            // later.
            lastFtpEstimateTimestamp = trainingTime;
        }


        protected virtual void UpdateAchievements() {
            // Called once per recorded second, so the time achievement gets a sample of 1 each
            // time. KCal receives the current BurnedKCal value, which is NaN without power.
            CareerSession.UpdateAchievements(CareerAchievementSampleAttribute.Time, new() { { "sample", 1 } });
            CareerSession.UpdateAchievements(CareerAchievementSampleAttribute.KCal, new() { { "sample", this.BurnedKCal } });
        }

        public override bool SupportAttribute(SydenorAttribute attribute) => this.samplesBuffers.ContainsKey(attribute);

        public ActivityValuesBuffer GetSamplesBuffer(SydenorAttribute attribute) => this.samplesBuffers.GetValueOrDefault(attribute);

        /// <summary>
        /// Each lap starts where the previous one ended, or at zero for the first, and ends at the
        /// given times and the current Distance. Names come from the lap count: with two laps
        /// stored, the new one is named Lap 3.
        /// </summary>
        public Lap Lap(double movingTime, double totalTime) {
            double startMovingTimeOffset = 0, startElapsedTimeOffset = 0, startDistance = 0;

            if(this.Laps.Count > 0) {
                var lastLap = this.Laps.Last();
                startMovingTimeOffset = lastLap.EndOffsetMovingTime;
                startElapsedTimeOffset = lastLap.EndOffsetElapsedTime;
                startDistance = lastLap.EndDistance;
            }

            Lap newLap = new Sydenor.Backend.Training.Lap($"Lap {this.Laps.Count + 1}", startMovingTimeOffset, startElapsedTimeOffset, movingTime, totalTime, startDistance, this.Distance, this.samplesBuffers);
            this.Laps.Add(newLap);

            return newLap;
        }

        /// <summary>
        /// Appends the current value of every buffered attribute for one second, then updates
        /// achievements if a career session exists. Gap fills from AddInvalidValueToBuffers never
        /// reach achievements.
        /// </summary>
        private void AddCurrentValueToBuffers() {
            foreach (SydenorAttribute attribute in this.samplesBuffers.Keys) {
                double value = this.GetCurrentActivityValue(attribute);
                this.samplesBuffers[attribute].Add(value);
            }

            if (this.CareerSession != null) {
                UpdateAchievements();
            }
        }

        /// <summary>
        /// Fills skipped seconds with invalid values, then adds live values up to the current whole
        /// second. Example: with 5 samples and training time 9.4, the cast gives 9, so indexes 5 to
        /// 7 get invalid values and index 8 gets live values, leaving 9 samples.
        /// </summary>
        private void UpdateSamplesBuffers(double trainingTime) {
            for (int i = this.GetSampleCount(); i < (int)trainingTime - 1; i++) {
                this.AddInvalidValueToBuffers();
            }

            this.TryAddCurrentValueToBuffers((int)trainingTime);
        }

        /// <summary>
        /// For a missing second, heart rate, cadence and power get NaN and speed gets 0; any other
        /// attribute, such as Distance, repeats its current value.
        /// </summary>
        private void AddInvalidValueToBuffers() {
            foreach (var attribute in this.samplesBuffers.Keys) {
                double invalidValue;
                switch (attribute) {
                    case SydenorAttribute.HeartRate:
                    case SydenorAttribute.Cadence:
                    case SydenorAttribute.Power:
                        invalidValue = double.NaN;
                        break;
                    case SydenorAttribute.Speed:
                        invalidValue = 0;
                        break;
                    default:
                        invalidValue = this.GetCurrentActivityValue(attribute);
                        break;
                }

                this.samplesBuffers[attribute].Add(invalidValue);
            }
        }

        /// <summary>
        /// Adds live values until the sample count reaches trainingTime. When the count is already
        /// there it adds nothing, so repeated updates within one second record only once.
        /// </summary>
        protected void TryAddCurrentValueToBuffers(int trainingTime) {
            for (int i = GetSampleCount(); i < trainingTime; i++) {
                this.AddCurrentValueToBuffers();
            }
        }

        /// <summary>
        /// Order matters here. The base step applies the time deltas first, and new device
        /// attributes get buffers before the fill so they receive this second's value. FTP
        /// estimation then reads the updated Power buffer.
        /// </summary>
        public override void Update(double trainingTime, double clockTime) {
            base.Update(trainingTime, clockTime);

            this.CheckAndAddNewAttributesFromDevices();
            this.UpdateSamplesBuffers(trainingTime);
            this.UpdateEstimatedFtp(trainingTime);
        }
        public virtual void Finish(double finalTransitionTime) {
            // Appends one more set of live values regardless of the sample count, so the final
            // state is recorded even partway through a second.
            this.AddCurrentValueToBuffers();
        }
        public void ResetMovingAverageStats(Func<int, bool> filter) {
            this.samplesBuffers.ForEach(b => b.Value.ResetMovingAvgStats(filter));
        }
        public void ResetSpeed() {
            this.Speed = 0;
        }

        /// <summary>
        /// Does nothing for an attribute that already has a buffer. The new buffer's constructor
        /// receives the current sample count, so a buffer added mid-ride is told how many seconds
        /// were already recorded.
        /// </summary>
        public void AddAttributeBuffer(SydenorAttribute attribute) {
            if (this.samplesBuffers.ContainsKey(attribute)) {
                return;
            }

            if (attribute == SydenorAttribute.Power)
            {
                this.samplesBuffers.Add(attribute, new ActivityPowerBuffer(this.GetSampleCount()));
            }
            else
            {
                this.samplesBuffers.Add(attribute, new ActivityValuesBuffer(this.GetSampleCount()));
            }
        }

        private void CheckAndAddNewAttributesFromDevices() {
            List<SydenorAttribute> newAttributes = new List<SydenorAttribute>(this.deviceSetManager.DeviceSet.SupportedAttributes);
            // Speed is never added from the device set; whether a Speed buffer exists is left to
            // subclasses.
            foreach (var attribute in newAttributes.Where(a => a != SydenorAttribute.Speed)) {
                if (this.samplesBuffers.ContainsKey(attribute)) {
                    continue;
                }

                this.AddAttributeBuffer(attribute);
            }
        }

        /// <summary>
        /// Accepts only deltas strictly between 0 and 1: for example 0.5 passes, while 0 and 1.0
        /// are both rejected.
        /// </summary>
        protected static bool ShouldUpdateCurrentValues(double deltaTrainingTime) => deltaTrainingTime > 0 && deltaTrainingTime < 1;
    }
}
