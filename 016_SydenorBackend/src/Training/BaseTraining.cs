/*
 * Runs the lifecycle of one training session for a main rider plus any riders added by subclasses,
 * moving through Prepared, Running, Paused and Finished via Start, Pause, Resume and Finish. Each
 * transition also drives the device set manager, the main rider and the optional career session,
 * and each state change is published as a message and through StateChanged. A periodic Update call
 * advances the riders, then throttles writes of trainer resistance, virtual gear and the
 * disable-virtual-shifting retry, all timed against TotalTime. Start and Resume also open a
 * six-second ramp that subclasses read through RampProgress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using JetBrains.Annotations;
using NLog;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.AnalyticsNew;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.Device;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Training.Analytics;
using Sydenor.Backend.Training.Message;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Timer;
using Sydenor.Backend.User;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Utils.DateTimeHelper;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Clocks;

namespace Sydenor.Backend.Training
{
    public abstract class BaseTraining<TMainRider, TRider> : EventAggregatorSubscriber, IRealRiderTraining<TMainRider>, ITraining, IRidersTraining<TRider>
        where TMainRider : TRider, IRealRider
        where TRider : IRider
    {
        /// <summary>
        /// Minimum spacing, in seconds of TotalTime, between resistance writes, between virtual
        /// gear writes, and the gap a gear write must keep after the last resistance write; a
        /// resistance write at 10.0 s allows a gear write no earlier than 10.2 s and the next
        /// resistance write at 11.0 s.
        /// </summary>
        private const double MinResistanceSetInterval       = 1.00;
        private const double MinVirtualGearSetInterval      = 0.25;
        private const double MinTimeOffsetFromResistanceSet = 0.20;

        /// <summary>
        /// Spacing between retries of disabling virtual shifting; a retry must also keep
        /// MinTimeOffsetFromResistanceSet after the last resistance write.
        /// </summary>
        private const double MinDisableVirtualShiftingRetryInterval = 0.25;

        /// <summary>
        /// Starting at double.MinValue makes TotalTime minus the stamp huge, so the first check of
        /// each throttle passes at once.
        /// </summary>
        private double LastResistanceSetAttemptTimeStamp      { get; set; } = double.MinValue;
        private double LastVirtualGearSetAttemptTimeStamp     { get; set; } = double.MinValue;
        private double LastDisableVirtualShiftingRetryTimeStamp { get; set; } = double.MinValue;

        public Guid TrainingSessionId { get; }

        protected readonly DeviceSetManager deviceSetManager;

        private TrainingState state;
        
        private double totalTime;

        protected readonly IServerDateTimeProvider serverTimeSync;
        private readonly IUserSettingsManager userSettingsManager;

        public event Action<ITraining> StateChanged = _ => { };
        public Guid TrainingActivityLocalId { get; }

        /// <summary>
        /// Positive infinity means no ramp has started, which makes SecondsSinceRampStart infinite
        /// and RampProgress 1.
        /// </summary>
        private double                   rampStartTimeStamp = double.PositiveInfinity;
        private readonly List<Pause>     pauses             = new();

        protected double RampDurationSeconds => 6.0;
        private double SecondsSinceRampStart
        {
            get
            {
                if (!double.IsPositiveInfinity(rampStartTimeStamp))
                    return TotalTime - rampStartTimeStamp;
                return double.PositiveInfinity;
            }
        }
        private bool IsInRamp => SecondsSinceRampStart >= 0 && SecondsSinceRampStart < RampDurationSeconds;
        /// <summary>
        /// Fraction of the ramp elapsed: 3 s after Start or Resume it is 3 / 6 = 0.5, and outside
        /// the ramp window it is 1.
        /// </summary>
        protected double RampProgress
        {
            get
            {
                if (!IsInRamp) return 1.00;
                return Math.Clamp(SecondsSinceRampStart / RampDurationSeconds, 0.0, 1.0);
            }
        }

        /// <summary>
        /// The main rider is registered in allRiders under its Id, so AddRider ignores another
        /// rider with that Id and GenerateRiderId works around it.
        /// </summary>
        protected BaseTraining(TMainRider rider, Guid trainingSessionId, ActivityTrainingType type) : base(null, true)
        {
            TrainingSessionId = trainingSessionId;
            Timer = new TrainingTimer();
            State = TrainingState.Prepared;
            TrainingType = type;
            AnalyticTrainingType = type.ToAnalyticTrainingType();
            MainRider = rider;
            allRiders.Add(MainRider.Id, MainRider);
            deviceSetManager = IoC.Get<DeviceSetManager>();
            TrainingActivityLocalId = Guid.NewGuid();
            serverTimeSync = IoC.Get<IServerDateTimeProvider>();
            userSettingsManager = IoC.Get<IUserSettingsManager>();
        }

        public BikeDeviceSet DeviceSet => deviceSetManager?.BikeDeviceSet;
        public bool UsedSimulators => MainRider.UsedSimulators;
        public TMainRider MainRider { get; }

        private readonly Dictionary<int, TRider> allRiders = new Dictionary<int, TRider>();
        public IEnumerable<TRider> AllRiders => allRiders.Values;

        /// <summary>
        /// Once finished, TotalTime comes from the value saved by Finish instead of the
        /// still-existing timer.
        /// </summary>
        public double TotalTime => IsFinished ? totalTime : Timer.TotalTime;
        public double TotalPauseTime => Pauses.Sum(pause => pause.Duration);
        public double MovingTime => MainRider.TrainingTime;

        public IReadOnlyCollection<Pause> Pauses => pauses;

        public CareerTrainingSession CareerSession => MainRider.CareerSession;

        /// <summary>
        /// The setter publishes the message and raises StateChanged only when the value actually
        /// changes, so assigning the current state does nothing.
        /// </summary>
        public TrainingState State
        {
            get => state;
            private set
            {
                if (value != state)
                {
                    state = value;
                    messenger.PublishOnBackgroundThread(new TrainingStateChangedMessage(state));
                    StateChanged(this);
                }
            }
        }

        public DateTime StartTimeUtc { get; protected set; }

        public TrainingTimer Timer { get; }
        public double        Time  => Timer.Time;

        public bool IsPrepared => State == TrainingState.Prepared;
        public bool IsRunning  => State == TrainingState.Running;
        public bool IsPaused   => State == TrainingState.Paused;
        public bool IsFinished => State == TrainingState.Finished;

        public bool InProgress => IsRunning || IsPaused;

        public ActivityTrainingType TrainingType { get; }
        
        public AnalyticTrainingType AnalyticTrainingType { get; }

        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Returns false unless Prepared, so a training starts at most once. The start time comes
        /// from the server time provider, falling back to local UTC if that throws; the ramp is
        /// anchored to TotalTime after the timer has started.
        /// </summary>
        public virtual bool Start()
        {
            if (!IsPrepared)
                return false;

            try
            {
                StartTimeUtc = serverTimeSync.ServerTimeUtc;
            }
            catch (Exception exception)
            {
                Log.Warn(exception, "Training start time by NTP time failed. Falling back to not synced UTC time.");
                StartTimeUtc = DateTimeUtils.Now;
            }

            Timer.Start();
            State = TrainingState.Running;
            deviceSetManager.StartTraining();
            CareerSession?.Start(TrainingActivityLocalId);
            rampStartTimeStamp = TotalTime;
            return true;
        }

        /// <summary>
        /// Only a running training can pause; devices are told to pause before the main rider's
        /// speed is reset.
        /// </summary>
        public bool Pause()
        {
            if (!IsRunning)
                return false;

            Timer.Pause();
            State = TrainingState.Paused;
            deviceSetManager.PauseTraining();
            MainRider.ResetSpeed();
            return true;
        }

        public bool Resume()
        {
            if (!IsPaused)
                return false;

            // The pause is measured and stored before Timer.Resume, from the timer's last-pause
            // values and its total time at the moment of resuming.
            var curr_time = Timer.LastPauseTime;
            var curr_ttime = Timer.LastPauseTotalTime;
            var pause_duration = Timer.TotalTime - Timer.LastPauseTotalTime;
            var p = new Pause(curr_time, curr_ttime, pause_duration);
            pauses.Add(p);

            Timer.Resume();
            State = TrainingState.Running;
            rampStartTimeStamp = TotalTime;
            // Selects moving-average windows shorter than ten times the pause: after a 30 s pause
            // every window size below 300 passes, while 300 itself gives 30 / 300 = 0.1 and does
            // not.
            MainRider.ResetMovingAverageStats(wSize => pause_duration / wSize > 0.1);
            deviceSetManager.ResumeTraining();
            return true;
        }

        public bool Finish(bool forceFlywheelStop = true)
        {
            if (!IsRunning && !IsPaused)
                return false;

            // Must run before State becomes Finished, because TotalTime then switches to reading
            // this field.
            totalTime = Timer.TotalTime;

            Timer.Pause();
            Log.Info("Training will be finished [State: {State}, StartTimeUtc: {StartTimeUtc}, SessionId: {SessionId}, Type: {TrainingType}, StopDevices: {StopDevices}]",
                State, StartTimeUtc, TrainingSessionId, TrainingType, forceFlywheelStop);
            State = TrainingState.Finished;
            deviceSetManager.StopTraining(forceFlywheelStop ? 100 : null);

            MainRider.Finish(Time);
            CareerSession?.Terminate();

            return true;
        }

        /// <summary>
        /// Resistance writes need an in-progress training, a resistance controller, and at least
        /// MinResistanceSetInterval seconds since the last attempt.
        /// </summary>
        private bool ShouldUpdateResistance()
        {
            if (!InProgress || deviceSetManager.BikeDeviceSet?.ResistanceController == null)
                return false;

            return TotalTime - LastResistanceSetAttemptTimeStamp >= MinResistanceSetInterval;
        }

        /// <summary>
        /// Gear writes need an in-progress training and available shifting control, plus both the
        /// gear interval and the offset from the last resistance write.
        /// </summary>
        private bool ShouldUpdateVirtualGear()
       {
            if (!InProgress || deviceSetManager.BikeDeviceSet?.ShiftingAdapter?.ShiftingControlAvailable != true)
                return false;

            var gearTimeOffset = TotalTime - LastVirtualGearSetAttemptTimeStamp;
            var resistanceOffset = TotalTime - LastResistanceSetAttemptTimeStamp;
            return gearTimeOffset >= MinVirtualGearSetInterval
                   && resistanceOffset >= MinTimeOffsetFromResistanceSet;
        }

        /// <summary>
        /// Retries only while a disable request is pending and the resistance controller is
        /// connected in Sim mode.
        /// </summary>
        private bool ShouldRetryDisableVirtualShifting()
        {
            if (!InProgress ||
                deviceSetManager.BikeDeviceSet?.PendingDisableVirtualShiftingRetry != true ||
                deviceSetManager.BikeDeviceSet?.ResistanceController?.IsConnected != true ||
                deviceSetManager.BikeDeviceSet?.ResistanceController?.ResistanceMode != ResistanceMode.Sim)
                return false;

            var retryOffset = TotalTime - LastDisableVirtualShiftingRetryTimeStamp;
            var resistanceOffset = TotalTime - LastResistanceSetAttemptTimeStamp;
            return retryOffset >= MinDisableVirtualShiftingRetryInterval
                   && resistanceOffset >= MinTimeOffsetFromResistanceSet;
        }

        public Lap Lap()
        {
            return MainRider.Lap(Time, TotalTime);
        }

        /// <summary>
        /// Each stamp is set to the attempt time before the call, so a write that returns false is
        /// not retried before its interval passes. The resistance stamp set here makes the
        /// resistance offset zero for the gear and retry checks later in the same call, so neither
        /// goes out in the same Update as a resistance write.
        /// </summary>
        public virtual void Update()
        {
            UpdateRiders(Time, Clock.Now.TotalSeconds);

            var updateTime = TotalTime;
            if (ShouldUpdateResistance())
            {
                LastResistanceSetAttemptTimeStamp = updateTime;
                UpdateResistance();
            }

            if(ShouldUpdateVirtualGear())
            {
                LastVirtualGearSetAttemptTimeStamp = updateTime;
                UpdateVirtualGear();
            }

            if (ShouldRetryDisableVirtualShifting())
            {
                LastDisableVirtualShiftingRetryTimeStamp = updateTime;
                RetryDisableVirtualShifting();
            }
        }

        /// <summary>
        /// Does nothing while Prepared or Finished; otherwise advances only the main rider with
        /// training time and clock seconds.
        /// </summary>
        protected virtual void UpdateRiders(double trainingTime, double clockTime)
        {
            if (!InProgress)
                return;
            MainRider.Update(trainingTime, clockTime);
        }

        /// <summary>
        /// Null riders and duplicate Ids are ignored, and RiderAdded fires only for a rider
        /// actually added.
        /// </summary>
        protected virtual void AddRider(TRider rider)
        {
            if(rider == null || allRiders.ContainsKey(rider.Id))
                return;

            allRiders.Add(rider.Id, rider);
            RiderAdded(rider);
        }

        /// <summary>
        /// RiderRemoved fires only when the Id was present.
        /// </summary>
        protected void RemoveRider(int riderId)
        {
            if (allRiders.ContainsKey(riderId))
            {
                allRiders.Remove(riderId);
                RiderRemoved(riderId);
            }
        }

        public event Action<TRider> RiderAdded   = _ => { };
        public event Action<int>    RiderRemoved = _ => { };

        /// <summary>
        /// Called from Update with a non-null controller, at most once per MinResistanceSetInterval
        /// while the training is in progress.
        /// </summary>
        protected abstract bool UpdateResistanceCycling([NotNull] ResistanceController controller);

        private bool UpdateResistance()
        {
            if (deviceSetManager.BikeDeviceSet?.ResistanceController == null)
                return false;

            return UpdateResistanceCycling(deviceSetManager.BikeDeviceSet.ResistanceController);

        }

        /// <summary>
        /// Returns true only when a shifting controller exists and reports that it sent the current
        /// gear.
        /// </summary>
        private bool UpdateVirtualGear()
        {
            var shiftingController = deviceSetManager.BikeDeviceSet.ShiftingController;
            return shiftingController?.SendCurrentGearToDevice() == true;
        }

        private void RetryDisableVirtualShifting()
        {
            deviceSetManager.BikeDeviceSet?.RetryDisableVirtualShifting();
        }

        /// <summary>
        /// Ids are generated against the keys already in allRiders, which include the main rider.
        /// </summary>
        protected int GenerateRiderId()
        {
            return IdGenerator.GenerateId(allRiders.Keys);
        }

        #region IDisposable implementation

        protected override void DoDisposeManaged()
        {
            StateChanged = null;

            base.DoDisposeManaged();
        }

        #endregion
    }
}
