/*
 * Runs a route session as a state machine. It builds the main route training for the activity type
 * (online race, group ride or plain route), plus warm-up and cooldown trainings, from the training
 * manager. State moves from Prepared through WarmUp, WarmUpFinished, Training, TrainingFinished,
 * Cooldown and CooldownFinished to Finished. Each Try method checks the current state, asks the
 * matching training to act, and changes state only when the training reports success. Training
 * state events are re-raised. When the settings allow it, the reality level is copied from remote
 * user settings at construction and whenever those settings change.
 */
using System;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Multiplayer;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using PeldaRia.GeoMaths;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers
{
    public class RouteTrainingOrchestratedController : IOrchestratedController, IOrchestratedUpdatable,
        IOrchestratedTrainingController,
        IDisposable,
        IHandle<UserSettingsRemoteChangedMessage>
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        public event Action<ITraining> WarmUpTrainingStateChanged;
        public event Action<ITraining> TrainingStateChanged;
        public event Action<ITraining> CooldownTrainingStateChanged;
        public event Action<OrchestratedTrainingState> StateChanged;
        public event Action RealityLevelChanged;
        public event Action LapCreated;

        public OrchestratedTrainingState State { get; private set; }
        public WarmupTraining WarmUpTraining { get; }
        public RouteTraining RouteTraining { get; }
        public CooldownTraining CooldownTraining { get; }

        /// <summary>
        /// Exposes the route training to controllers that work through IOrchestratedTraining.
        /// </summary>
        public IOrchestratedTraining Training => RouteTraining;

        private readonly TrainingManager trainingManager;
        private readonly TrainingScreenSettings settings;
        private readonly IUserSettingsManager userSettingsManager;
        private readonly IEventAggregator messenger;

        public RouteTrainingOrchestratedController(TrainingManager trainingManager, Trajectory trajectory,
            TrainingScreenSettings settings, IUserSettingsManager userSettingsManager, IEventAggregator messenger)
        {
            this.trainingManager = trainingManager;
            this.settings = settings;
            this.userSettingsManager = userSettingsManager;
            this.messenger = messenger;

            // The race branch uses an as-cast, so EventData that is not an EventRaceDetail is
            // passed as null.
            RouteTraining = settings.ActivityTrainingType switch
            {
                ActivityTrainingType.Race =>
                    trainingManager.CreateOnlineRaceTraining(settings.Route, trajectory,
                        settings.EventData as EventRaceDetail, settings.SessionId),
                ActivityTrainingType.GroupRide =>
                    trainingManager.CreateGroupRideTraining(settings.Route, trajectory, settings.GroupRide, settings.SessionId),
                _ =>
                    trainingManager.CreateRouteTraining(settings.Route, trajectory, settings.ActivityTrainingType, settings.SessionId)
            };

            WarmUpTraining = trainingManager.CreateWarmUpTraining(settings.Route, trajectory, settings.SessionId);
            CooldownTraining = trainingManager.CreateCoolDownTraining(settings.Route, trajectory, settings.SessionId);

            RouteTraining.StateChanged += OnTrainingStateChanged;
            WarmUpTraining.StateChanged += OnWarmupStateChanged;
            CooldownTraining.StateChanged += OnCooldownStateChanged;

            // Nothing can have subscribed yet, so only the log line results.
            ChangeState(OrchestratedTrainingState.Prepared);
            TrySetRealityLevel();

            messenger.Subscribe(this);
        }

        private void OnWarmupStateChanged(ITraining training)
        {
            WarmUpTrainingStateChanged.SafeInvoke(handle => handle.Invoke(training));
        }

        private void OnTrainingStateChanged(ITraining training)
        {
            TrainingStateChanged.SafeInvoke(handle => handle.Invoke(training));
        }

        private void OnCooldownStateChanged(ITraining training)
        {
            CooldownTrainingStateChanged.SafeInvoke(handle => handle.Invoke(training));
        }

        /// <summary>
        /// All three trainings are updated on every tick, whatever the current State.
        /// </summary>
        public void OrchestratedUpdate()
        {
            WarmUpTraining?.Update();
            CooldownTraining?.Update();
            RouteTraining?.Update();
        }

        public bool TryStartWarmupTraining()
        {
            if (State != OrchestratedTrainingState.Prepared)
                return false;

            var result = WarmUpTraining.Start();
            if (result)
                ChangeState(OrchestratedTrainingState.WarmUp);

            return result;
        }

        public bool TryFinishWarmupTraining(bool forceFlywheelStop = false)
        {
            if (State != OrchestratedTrainingState.WarmUp)
                return false;

            var result = WarmUpTraining.Finish(forceFlywheelStop);
            if (result)
                ChangeState(OrchestratedTrainingState.WarmUpFinished);

            return result;
        }

        public bool TryStartTraining()
        {
            // Warm-up is optional, since training may also start straight from Prepared.
            if (State != OrchestratedTrainingState.Prepared && State != OrchestratedTrainingState.WarmUpFinished)
                return false;

            var result = RouteTraining.Start();
            if (result)
                ChangeState(OrchestratedTrainingState.Training);

            return result;
        }

        /// <summary>
        /// Pause and resume do not change State, which stays Training.
        /// </summary>
        public bool TryPauseTraining()
        {
            if (State != OrchestratedTrainingState.Training)
                return false;

            return RouteTraining.Pause();
        }

        public bool TryResumeTraining()
        {
            if (State != OrchestratedTrainingState.Training)
                return false;

            return RouteTraining.Resume();
        }

        public bool TryFinishTraining()
        {
            if (State != OrchestratedTrainingState.Training)
                return false;

            var result = RouteTraining.Finish(true);
            if (result)
                ChangeState(OrchestratedTrainingState.TrainingFinished);

            return result;
        }

        /// <summary>
        /// Unlike the other Try methods, this one logs a warning on a wrong state.
        /// </summary>
        public bool TryStartCooldownTraining()
        {
            if (State != OrchestratedTrainingState.TrainingFinished)
            {
                Log.Warn("Cannot start cooldown training - training controller not in TrainingFinished state. State: {CurrentState}", State);
                return false;
            }

            var result = CooldownTraining.Start();
            if (result)
                ChangeState(OrchestratedTrainingState.Cooldown);

            return result;
        }

        public bool TryFinishCooldownTraining()
        {
            if (State != OrchestratedTrainingState.Cooldown)
                return false;

            var result = CooldownTraining.Finish(true);
            if (result)
                ChangeState(OrchestratedTrainingState.CooldownFinished);

            return result;
        }

        /// <summary>
        /// Sets Finished from any state.
        /// </summary>
        public void SetSessionFinished()
        {
            ChangeState(OrchestratedTrainingState.Finished);
        }

        public Lap TryCreateLap()
        {
            // No lap is made when the route is not running, or in multi-lap or tutorial sessions,
            // and null is returned instead.
            if (RouteTraining?.State != TrainingState.Running || settings.IsMultiLap() || settings.IsTutorial())
                return null;

            var lap = RouteTraining.Lap();
            LapCreated.SafeInvoke(handler => handler.Invoke());
            
            return lap;
        }
        
        /// <summary>
        /// Repeating the current state raises no event and writes no log.
        /// </summary>
        private void ChangeState(OrchestratedTrainingState newState)
        {
            if (State == newState)
                return;

            State = newState;
            Log.Info("Route orchestrated training state changed to {NewState}", newState);
            StateChanged.SafeInvoke(handler => handler.Invoke(State));
        }

        public void Dispose()
        {
            // Unsubscribing first keeps the forced Finish calls below from re-raising through this
            // controller's events.
            WarmUpTraining.StateChanged -= OnWarmupStateChanged;
            RouteTraining.StateChanged -= OnTrainingStateChanged;
            CooldownTraining.StateChanged -= OnCooldownStateChanged;
            messenger.Unsubscribe(this);
            
            WarmUpTraining?.Finish(true);
            CooldownTraining?.Finish(true);
            RouteTraining?.Finish(true);
            WarmUpTraining?.Dispose();
            CooldownTraining?.Dispose();
            RouteTraining?.Dispose();

            WarmUpTrainingStateChanged = null;
            TrainingStateChanged = null;
            CooldownTrainingStateChanged = null;
            StateChanged = null;
            RealityLevelChanged = null;

            // Runs last, after every training has been finished and disposed.
            trainingManager.ClearAllTrainings();
        }

        public void Handle(UserSettingsRemoteChangedMessage message)
        {
            TrySetRealityLevel();
        }

        private void TrySetRealityLevel()
        {
            // If the settings forbid a reality level change, neither the level nor the event is
            // touched.
            if (!settings.CanChangeRealityLevel()) return;
            
            RouteTraining.RealityLevel = userSettingsManager.GetRemoteSettings().RealityLevel;
            RealityLevelChanged.SafeInvoke(handler => handler.Invoke());
        }
    }
}
