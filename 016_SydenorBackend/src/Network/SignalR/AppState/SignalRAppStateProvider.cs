/*
 * Keeps one current app state and publishes it through AppStateChanged, while ride data and
 * one-off actions go out through RideDataChanged and SendActionEvent. State edits follow a copy,
 * edit, replace path: a public setter hands a lambda to ChangeTrainingSessionData or
 * ChangeAppStateData, which clone the current state, apply the lambda to the copy and pass it to
 * SetAppStateData, which stores it and raises the event only if it differs or a send is forced.
 * Session setters do nothing until StartTrainingSessionState installs session data, and
 * EndTrainingSessionState returns to a plain NoRide state. One shared timestamp throttles ride
 * data.
 */
#nullable enable
namespace Sydenor.Backend.Network.SignalR.AppState
{
    using System;
    using System.Collections.Generic;
    using JetBrains.Annotations;
    using Models;
    using Models.Action;
    using Models.Dialog;
    using Models.Training;
    using NLog;
    using Sydenor.Backend.Network.SignalR.Hubs.Chat;
    using Sydenor.Backend.Route.Detail;
    using Sydenor.Backend.Training;
    using Sydenor.Backend.Training.Riders;
    using Sydenor.Backend.Training.Route;
    using Sydenor.Backend.Utils.DateTimeHelper;
    using Sydenor.Backend.Utils.Training;
    using Sydenor.Backend.Workout.ControlWorkout;
    using global::PeldaRia.Logging;
    using Sydenor.PeldaRia.ThirdParty.SystemTextJson;
    using UnityEngine;
    using Training.FreeRide;

    [UsedImplicitly]
    public class SignalRAppStateProvider : ISignalRAppStateProvider
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Gives the output field name for each of the four sensor attributes; it is handed to the
        /// ride data factory at construction.
        /// </summary>
        private readonly Dictionary<SydenorAttribute, string> sensorDataMapper = new()
        {
            [SydenorAttribute.Speed] = "speed",
            [SydenorAttribute.Power] = "power",
            [SydenorAttribute.HeartRate] = "heartRate",
            [SydenorAttribute.Cadence] = "cadence",
        };

        private readonly AppTrainingDataFactory trainingDataFactory;
        private readonly ICurrentDateTimeProvider currentDateTimeProvider;

        /// <summary>
        /// Minimum gap between two ride data events; both UpdateTrainingRideData overloads check it
        /// against lastSendState.
        /// </summary>
        private readonly TimeSpan delay = TimeSpan.FromMilliseconds(500);
        /// <summary>
        /// Time of the last ride data event actually raised. It starts at DateTime.MinValue, so the
        /// first eligible call is never throttled.
        /// </summary>
        private DateTime lastSendState;
        /// <summary>
        /// Time to start as last given to SetCountdown, read by SetDataForPhase; -1, or any value
        /// at or below zero, means no countdown.
        /// </summary>
        private float countdownTimeToStart = -1;

        /// <summary>
        /// Starts in a plain NoRide state rather than a session, so every session setter is a no-op
        /// until a session is started.
        /// </summary>
        public SignalRAppStateProvider(ICurrentDateTimeProvider currentDateTimeProvider)
        {
            this.currentDateTimeProvider = currentDateTimeProvider ?? throw new ArgumentNullException(nameof(currentDateTimeProvider));

            this.AppState = new AppStateData
            {
                State = AppStateType.NoRide,
            };

            this.trainingDataFactory = new AppTrainingDataFactory(this.sensorDataMapper);
            // Read once from Unity's SystemInfo at construction.
            this.DeviceName = SystemInfo.deviceName;
        }

        public event EventHandler<AppStateEventArgs>? AppStateChanged;

        public event EventHandler<RideDataEventArgs>? RideDataChanged;

        public event EventHandler<SendActionEventArgs>? SendActionEvent;

        public IAppState AppState { get; private set; }

        public string DeviceName { get; }

        /// <summary>
        /// Stores the time even when it is zero or negative, but only a positive time moves the
        /// session into the Countdown phase; with no session in place, only the stored value
        /// changes. Example: 3.25 gives a Countdown of 3250.
        /// </summary>
        public void SetCountdown(float timeToStart)
        {
            this.countdownTimeToStart = timeToStart;

            if (this.countdownTimeToStart > 0)
            {
                this.SetTrainingSessionPhase(AppTrainingSessionPhaseType.Countdown);
            }
        }

        /// <summary>
        /// Clears the countdown and forces a send, even when the new state compares equal to the
        /// current one.
        /// </summary>
        public void EndTrainingSessionState()
        {
            this.countdownTimeToStart = -1;

            this.SetAppStateData(
                new AppStateData
                {
                    State = AppStateType.NoRide,
                },
                true
            );
        }

        /// <summary>
        /// Switch arms are tried top to bottom, so a positive WorkoutId wins over an event session
        /// id, and both win over the control workout and watch mode flags. Example: WorkoutId 12
        /// with EventSessionId set gives Workout with item id "12". With no workout, event, control
        /// type or watch mode, the session is Training with the route id as text. Any exception is
        /// logged, not rethrown.
        /// </summary>
        public void StartTrainingSessionState(TrainingPrepareSettingsData trainingPrepareSettings)
        {
            try
            {
                int routeId = trainingPrepareSettings.RouteId;

                (AppTrainingSessionType type, string itemId) = trainingPrepareSettings switch
                {
                    { WorkoutId: > 0 } => (AppTrainingSessionType.Workout, trainingPrepareSettings.WorkoutId.ToString()),
                    { EventSessionId: not (null or "") } => (AppTrainingSessionType.Event, trainingPrepareSettings.EventSessionId),
                    { ControlWorkoutType: ControlWorkoutType.Power } => (AppTrainingSessionType.PowerControlWorkout, routeId.ToString()),
                    { ControlWorkoutType: ControlWorkoutType.Slope } => (AppTrainingSessionType.SlopeControlWorkout, routeId.ToString()),
                    { WatchMode: true } => (AppTrainingSessionType.WatchMode, routeId.ToString()),
                    _ => (AppTrainingSessionType.Training, routeId.ToString()),
                };

                this.StartTrainingSessionState(type, itemId, routeId, trainingPrepareSettings.SessionId);
            }
            catch (Exception exception)
            {
                Log.Error(exception, "SignalR app state provider that starts training session state throws an exception: {Message}", exception.Message);
            }
        }

        /// <summary>
        /// TrainingState is set first. SetDataForPhase keeps it for Warmup, Cooldown and Active,
        /// and also clears Countdown to -1 and drops any summary.
        /// </summary>
        public void SetTrainingSessionState(ITraining training)
        {
            this.ChangeTrainingSessionData(
                nameof(this.SetTrainingSessionState),
                sessionData =>
                {
                    sessionData.TrainingState = training.State.ToAppTrainingState();

                    var phase = training switch
                    {
                        WarmupTraining => AppTrainingSessionPhaseType.Warmup,
                        CooldownTraining => AppTrainingSessionPhaseType.Cooldown,
                        _ => AppTrainingSessionPhaseType.Active,
                    };

                    this.SetDataForPhase(sessionData, phase);
                }
            );
        }

        /// <summary>
        /// Summary and session id are set before the phase change; the Summary phase keeps the
        /// summary and resets TrainingState to None.
        /// </summary>
        public void SetTrainingSessionSummary(AppTrainingSessionSummaryData summaryData, Guid sessionId)
        {
            this.ChangeTrainingSessionData(
                nameof(this.SetTrainingSessionSummary),
                sessionData =>
                {
                    sessionData.Summary = summaryData;
                    sessionData.SessionId = sessionId;
                    this.SetDataForPhase(sessionData, AppTrainingSessionPhaseType.Summary);
                }
            );
        }

        /// <summary>
        /// Edits a clone, so the current state stays untouched until SetAppStateData compares the
        /// two. Returns silently when no session is in place. An exception thrown by the update is
        /// logged under actionName and leaves the state as it was.
        /// </summary>
        public void ChangeTrainingSessionData(string actionName, Action<AppTrainingSessionData> dataUpdate)
        {
            try
            {
                AppTrainingSessionData? stateData = this.CloneAppTrainingSessionData();

                if (stateData == null)
                {
                    return;
                }

                dataUpdate(stateData);

                this.SetAppStateData(stateData);
            }
            catch (Exception exception)
            {
                Log.Error(exception, "SignalR app state provider training data session action '{ActionName}' throws an exception: {Message}", actionName, exception.Message);
            }
        }

        public void SetTrainingSessionTrainingState(TrainingState state)
        {
            this.ChangeTrainingSessionData(
                nameof(this.SetTrainingSessionTrainingState),
                sessionData => { sessionData.TrainingState = state.ToAppTrainingState(); }
            );
        }

        /// <summary>
        /// Countdown only gets a value here when SetCountdown has already stored a positive time.
        /// </summary>
        public void SetTrainingSessionPhase(AppTrainingSessionPhaseType phase)
        {
            this.ChangeTrainingSessionData(
                nameof(this.SetTrainingSessionPhase),
                sessionData => { this.SetDataForPhase(sessionData, phase); }
            );
        }

        /// <summary>
        /// Sends at most one ride data event per delay, and only while the state is Ride and the
        /// training is running; lastSendState moves only when an event is actually raised. Example:
        /// with the last send at 12.0 s, a call at 12.4 s returns, and one at 12.5 s passes because
        /// the check is strictly greater.
        /// </summary>
        public void UpdateTrainingRideData(ITraining training, IReadOnlyList<IRouteRider>? sortedRiders)
        {
            if (training == null)
            {
                return;
            }

            DateTime now = this.currentDateTimeProvider.GetNow();
            
            if (this.lastSendState + this.delay > now 
                || this.AppState.State != AppStateType.Ride
                || !training.IsRunning)
            {
                return;
            }

            // Only route, workout and free ride trainings have a factory method; any other
            // training type yields null, and nothing is sent.
            AppTrainingData? data = training switch
            {
                RouteTraining train => this.trainingDataFactory.CreateRideData(train, sortedRiders),
                WorkoutTraining train => this.trainingDataFactory.CreateRideData(train),
                FreeRideTraining train => this.trainingDataFactory.CreateRideData(train),
                _ => null,
            };

            if (data == null)
            {
                return;
            }

            this.RideDataChanged?.Invoke(this, new RideDataEventArgs(data));
            this.lastSendState = now;
        }

        /// <summary>
        /// Uses the same throttle and Ride check as the other overload and shares lastSendState
        /// with it, but has no running check.
        /// </summary>
        public void UpdateTrainingRideData(IRouteRider main, IReadOnlyList<IRouteRider> all)
        {
            DateTime now = this.currentDateTimeProvider.GetNow();
            
            if (this.lastSendState + this.delay > now || this.AppState.State != AppStateType.Ride)
            {
                return;
            }

            AppTrainingRouteData? data = this.trainingDataFactory.CreateRideData(main, all);

            if (data == null)
            {
                return;
            }

            this.RideDataChanged?.Invoke(this, new RideDataEventArgs(data));
            this.lastSendState = now;
        }

        public void SetGuiState(bool guiVisible)
        {
            this.ChangeTrainingSessionData(nameof(this.SetGuiState), sessionData => { sessionData.GuiVisible = guiVisible; });
        }

        /// <summary>
        /// Raised immediately, with no throttle and no state check.
        /// </summary>
        public void SendAction(SendActionType type, ISendActionData data)
        {
            this.SendActionEvent?.Invoke(this, new SendActionEventArgs(type, data));
        }

        public void SendFlashMessage(string message)
        {
            this.SendAction(SendActionType.FlashMessage, new FlashMessageSendActionData(message));
        }

        /// <summary>
        /// Builds a new session in Loading and hands it to SetAppStateData after clearing any
        /// countdown left from an earlier session; fields not set here take the model defaults.
        /// </summary>
        private void StartTrainingSessionState(AppTrainingSessionType type, string itemId, int routeId, Guid sessionId)
        {
            this.countdownTimeToStart = -1;
            
            this.SetAppStateData(
                new AppTrainingSessionData
                {
                    Phase = AppTrainingSessionPhaseType.Loading,
                    Type = type,
                    ItemId = itemId,
                    RouteId = routeId,
                    SessionId = sessionId,
                }
            );
        }

        /// <summary>
        /// Only allowed while the state is Ride; SetAppDialog then replaces the dialog and its data
        /// outright.
        /// </summary>
        public void SetTrainingSessionDialog(AppTrainingSessionDialogType type, IDialogData? data = null)
        {
            if (!this.RequireRideFor(nameof(this.SetTrainingSessionDialog), type))
            {
                return;
            }

            this.SetAppDialog(type, data);
        }

        /// <summary>
        /// Unlike the non-generic overload, keeps the existing dialog data and creates a new T only
        /// when there is none. If the existing data is of a different type, the cast throws, and
        /// ChangeAppStateData logs it instead of sending.
        /// </summary>
        public void SetTrainingSessionDialog<T>(AppTrainingSessionDialogType type, Action<T>? updateFunc = null)
            where T : IDialogData, new()
        {
            if (!this.RequireRideFor(nameof(this.SetTrainingSessionDialog), type))
            {
                return;
            }

            this.ChangeAppStateData(
                nameof(this.SetTrainingSessionDialog),
                stateData =>
                {
                    stateData.Dialog ??= new AppTrainingSessionDialogData();
                    stateData.Dialog.Type = type;

                    if (updateFunc == null)
                    {
                        return;
                    }

                    AppTrainingSessionDialogData dialog = stateData.Dialog;
                    dialog.Data ??= new T();
                    updateFunc((T)stateData.Dialog.Data);
                }
            );
        }

        /// <summary>
        /// Also requires Ride; the default None closes whatever dialog is open.
        /// </summary>
        public void CloseTrainingSessionDialog(AppTrainingSessionDialogType type = AppTrainingSessionDialogType.None)
        {
            if (!this.RequireRideFor(nameof(this.CloseTrainingSessionDialog), type))
            {
                return;
            }

            this.CloseAppDialog(type);
        }

        /// <summary>
        /// Logs a warning and returns false outside a Ride state, so callers in other states must
        /// use SetAppDialog or CloseAppDialog.
        /// </summary>
        private bool RequireRideFor(string actionName, AppTrainingSessionDialogType type)
        {
            if (this.AppState.State == AppStateType.Ride)
            {
                return true;
            }

            Log.Warn("Ignoring a training session dialog action outside of a ride, use the app state dialog API instead [Action: {ActionName}, Type: {Type}]", actionName, type);
            return false;
        }

        /// <summary>
        /// Works in any state, session or not, and drops any previous dialog data.
        /// </summary>
        public void SetAppDialog(AppTrainingSessionDialogType type, IDialogData? data = null)
        {
            this.ChangeAppStateData(
                nameof(this.SetAppDialog),
                stateData => { stateData.Dialog = new AppTrainingSessionDialogData { Type = type, Data = data }; }
            );
        }

        public void CloseAppDialog(AppTrainingSessionDialogType type = AppTrainingSessionDialogType.None)
        {
            this.ChangeAppStateData(
                nameof(this.CloseAppDialog),
                stateData =>
                {
                    stateData.Dialog ??= new AppTrainingSessionDialogData();

                    // Closes only when the open dialog matches the requested type or None was
                    // requested; asking to close a different type leaves the open dialog in place.
                    if (stateData.Dialog.Type == type || type == AppTrainingSessionDialogType.None)
                    {
                        stateData.Dialog = new AppTrainingSessionDialogData { Type = AppTrainingSessionDialogType.None, Data = null };
                    }
                }
            );
        }

        /// <summary>
        /// Follows the same copy, edit, replace path as ChangeTrainingSessionData but also accepts
        /// the base state, so dialog changes work outside a session.
        /// </summary>
        private void ChangeAppStateData(string actionName, Action<AppStateData> dataUpdate)
        {
            try
            {
                AppStateData? stateData = this.CloneAppStateData();

                if (stateData == null)
                {
                    return;
                }

                dataUpdate(stateData);

                this.SetAppStateData(stateData);
            }
            catch (Exception exception)
            {
                Log.Error(exception, "SignalR app state provider app state action '{ActionName}' throws an exception: {Message}", actionName, exception.Message);
            }
        }
    
        public void SetCanTakeSnapshot(bool canTakeSnapshot)
        {
            this.ChangeTrainingSessionData(nameof(this.SetCanTakeSnapshot), sessionData =>
                {
                    sessionData.CanTakeSnapshot = canTakeSnapshot;
                });
        }
    
        /// <summary>
        /// Replaces the indicator with a new object rather than editing the cloned one.
        /// </summary>
        public void SetCurrentVirtualGear(int currentGearIndex, int maxGearIndex)
        {
            this.ChangeTrainingSessionData(nameof(this.SetCurrentVirtualGear),
                sessionData =>
                {
                    sessionData.VirtualGearIndicator = new AppVirtualGearData
                    {
                        CurrentGearIndex = currentGearIndex,
                        MaxGearIndex = maxGearIndex,
                    };
                });
        }
        
        /// <summary>
        /// A null value removes the indicator from the session state.
        /// </summary>
        public void DisableVirtualGear()
        {
            this.ChangeTrainingSessionData(nameof(this.DisableVirtualGear),
                sessionData => { sessionData.VirtualGearIndicator = null; });
        }

        public void SetAreKudosAllowed(bool areKudosAllowd)
        {
            this.ChangeTrainingSessionData(nameof(this.SetAreKudosAllowed), sessionData =>
            {
                sessionData.AreKudosAllowed = areKudosAllowd;
            });
        }

        public void SetCanSendKudos(bool canSendKudos)
        {
            this.ChangeTrainingSessionData(nameof(this.SetCanSendKudos), sessionData =>
            {
                sessionData.CanSendKudos = canSendKudos;
            });
        }

        /// <summary>
        /// Stores the caller's sequence itself; a later Clone copies its items into a list.
        /// </summary>
        public void UpdateSnapshotsSelection(IEnumerable<string> snapshots)
        {
            this.ChangeTrainingSessionData(nameof(this.UpdateSnapshotsSelection),
                sessionData => { sessionData.SelectedSnapshots = snapshots; });
        }

        public void UpdateSnapshots(IEnumerable<string> snapshots, IEnumerable<string> selectedSnapshots)
        {
            this.ChangeTrainingSessionData(nameof(this.UpdateSnapshots), sessionData =>
            {
                sessionData.Snapshots = snapshots;
                sessionData.SelectedSnapshots = selectedSnapshots;
            });
        }
        
        /// <summary>
        /// Multiplies the stored time by 1000 and rounds halves away from zero, but only for a
        /// positive time in the Countdown phase; for example, 3.25 becomes 3250. Every other call
        /// writes -1.
        /// </summary>
        private void SetDataForPhase(AppTrainingSessionData trainingSessionDataContext, AppTrainingSessionPhaseType phase)
        {
            if (this.countdownTimeToStart > 0 && phase == AppTrainingSessionPhaseType.Countdown)
            {
                trainingSessionDataContext.Countdown = Convert.ToInt32(Math.Round(this.countdownTimeToStart * 1000, MidpointRounding.AwayFromZero));
            }
            else
            {
                trainingSessionDataContext.Countdown = -1;
            }

            trainingSessionDataContext.Phase = phase;

            if (trainingSessionDataContext.Phase
                is AppTrainingSessionPhaseType.Loading
                or AppTrainingSessionPhaseType.Countdown
                or AppTrainingSessionPhaseType.Summary)
            {
                // Phases without riding carry no training state.
                trainingSessionDataContext.TrainingState = AppStateTrainingState.None;
            }

            // A summary survives only while the phase is Summary.
            if (phase != AppTrainingSessionPhaseType.Summary)
            {
                trainingSessionDataContext.Summary = null;
            }
        }

        /// <summary>
        /// Stores the new state only when it differs from the current one, and raises
        /// AppStateChanged when it differs or forceSend is set; a forced send of an equal state
        /// carries the existing object.
        /// </summary>
        private void SetAppStateData(IAppState newAppState, bool forceSend = false)
        {
            if (newAppState == null)
            {
                throw new ArgumentNullException(nameof(newAppState));
            }

            bool isStateSame = this.AppState.Equals(newAppState);
            
            if (!isStateSame)
            {
                this.AppState = newAppState;
            }
            
            if (!forceSend && isStateSame)
            {
                return;
            }
            
            this.AppStateChanged?.Invoke(this, new AppStateEventArgs(this.AppState));
        }

        /// <summary>
        /// Returns null when the current state is not a session, which makes every session setter a
        /// no-op.
        /// </summary>
        private AppTrainingSessionData? CloneAppTrainingSessionData()
        {
            return (this.AppState as AppTrainingSessionData)?.Clone();
        }

        /// <summary>
        /// The session arm must come first because a session is also an AppStateData; a plain state
        /// is copied by a JSON round trip.
        /// </summary>
        private AppStateData? CloneAppStateData()
        {
            return this.AppState switch
            {
                AppTrainingSessionData data => data.Clone(),
                AppStateData data => data.ToJSON().ToObject<AppStateData>(),
                _ => null,
            };
        }

        /// <summary>
        /// Wraps the user's own result and all results in one object for the session state.
        /// </summary>
        public void SetEventResult(List<UserEventFinishResult> allResults, UserEventFinishResult userResult)
        {
            this.ChangeTrainingSessionData(nameof(this.SetEventResult), sessionData =>
            {
                sessionData.EventResult = new AppTrainingSessionEventResult(userResult, allResults);
            });
        }

        public void SwitchWorkoutControlMode(ResistanceControlMode mode)
        {
            this.ChangeTrainingSessionData(nameof(this.SwitchWorkoutControlMode), sessionData => { sessionData.WorkoutControlMode = mode; });
        }

        public void SetPacePartners(IList<PacePartnerRider> riders)
        {
            this.ChangeTrainingSessionData(nameof(this.SetPacePartners), sessionData => { sessionData.PacePartners = new AppTrainingSessionPacePartners(riders); });
        }

        public void SetChat(string roomId, RideChatMode userRideMode)
        {
            this.ChangeTrainingSessionData(nameof(this.SetChat), sessionData =>
            {
                sessionData.Chat = new AppTrainingSessionChatData(roomId, userRideMode);
            });
        }
    }
}
