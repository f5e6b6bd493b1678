/*
 * Abstract Unity screen controller that runs a route-based workout for a subclass-chosen main
 * rider type, and can add multiplayer riders over a network connection. Awake resolves services.
 * Initialize stores the session id, runs base setup, optionally builds the network controller and
 * shows the start dialog. Starting runs a three-second countdown whose callback starts or resumes
 * the training at zero. Each frame ticks the training, the rider resolver, auto-pause and the
 * network controller. Finishing detaches rider and finish-line handlers and sends analytics.
 * Closing may wait on a new-FTP dialog before disposing the network connection and completing the
 * activity.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using UnityEngine.CrashReportHandler;
using MPCommon.Loggers;
using MPCommon.Messages;
using MPCommon.Model;
using PeldaRia.Utils.Threading;
using Sydenor.Backend;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Network;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.PlatformSpecific;
using Sydenor.Backend.Snapshots.Model;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Analytics;
using Sydenor.Backend.Training.Monitoring;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Riders.Checkers;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.ReverseTrial;
using Sydenor.UI.Sys.Video;
using Sydenor.UI.Training;
using Sydenor.UI.Training.TestRiders;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Composers;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.UI.UIToolkit.Training;
using Sydenor.UI.Utils;
using UnityEngine;
using CareerLevelChange = Sydenor.Backend.Career.Session.CareerLevelChange;

namespace Sydenor.UI.Workout.Training
{
    /// <summary>
    /// Generic over the main rider type so the Training property exposes a typed MainRider; also
    /// receives companion-app action messages through IHandle.
    /// </summary>
    public abstract class BaseNewTrainingScreenController<TMainRider> : BaseTrainingScreenController,
        IHandle<CompAppActionMessage>
        where TMainRider : BaseRouteRider
    {
        /// <summary>
        /// Used both as the crash handler screen name in Awake and as a user-metadata key, set to
        /// "YES" once a training really starts and "NO" when it finishes.
        /// </summary>
        private const string CrashReportWorkoutTrainingKey = "workout_training";

        /// <summary>
        /// Length of the start and resume countdown passed to screen.StartCountDown in
        /// DoStartTraining.
        /// </summary>
        private const int CountdownTimeSeconds = 3;

        protected DeviceSetManager deviceSetManager;
        private ITrainingAnalyticsManager trainingAnalyticsManager;
        private ITrainingNetworkMonitoring trainingNetworkMonitoring;

        protected NetworkControllerWatch networkController;
        private IMetricManager metricManager;
        private IMpLogger mpLogger;
        /// <summary>
        /// Starting at MinValue makes the first network disconnect always pass the 30-second
        /// throttle in NetworkController_ConnectionStateChanged.
        /// </summary>
        private DateTime lastNetworkDisconnectedTime = DateTime.MinValue;

        /// <summary>
        /// startTime is taken in Start and powerAvailableTime grows by each frame's delta while
        /// power is readable; DoFinishTraining divides them, e.g. 540 s with power over 600 s gives
        /// 0.9.
        /// </summary>
        private float startTime;
        private float powerAvailableTime;
        private int snapshotCounter;

        protected abstract BaseRouteTraining<TMainRider> CreateTraining();

        /// <summary>
        /// Typed view of the base training field, null if that field holds a different training
        /// type.
        /// </summary>
        private BaseRouteTraining<TMainRider> Training => training as BaseRouteTraining<TMainRider>;

        protected override bool AllowsTrainingAutoStart => true;

        /// <summary>
        /// Auto-pause is skipped while training time is below this value; DoResumeTraining sets it.
        /// </summary>
        protected double DoNotPauseUntilTrainingTime { get; set; }

        protected Guid TrainingSessionId { get; set; }

        /// <summary>
        /// Tuple order is estimated FTP, career FTP, career intensity factor, all read from the
        /// main rider.
        /// </summary>
        public (double, double, double) CareerInfoDebugValues =>
            (Training.MainRider.EstimatedFtp, Training.MainRider.CareerFtp, Training.MainRider.CareerIntensityFactor);

        /// <summary>
        /// Services are resolved from the IoC container here, before Start or Initialize use them.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            SetCrashHandlerScreenName(CrashReportWorkoutTrainingKey);
            deviceSetManager = IoC.Get<DeviceSetManager>();
            trainingAnalyticsManager = IoC.Get<ITrainingAnalyticsManager>();
            mpLogger = IoC.Get<IMpLogger>();
            metricManager = IoC.Get<IMetricManager>();
        }

        /// <summary>
        /// The elapsed time used for the power ratio is measured from this Unity Start call.
        /// </summary>
        private void Start()
        {
            startTime = Time.time;

            if (trainingARController != null)
            {
                trainingARController.LockIdleAnimations = true;
            }
        }

        /// <summary>
        /// The training is ticked after base.Update and before the network controller, which is
        /// only present in multiplayer.
        /// </summary>
        protected override void Update()
        {
            base.Update();
            UpdateTraining();
            networkController?.Update();
        }

        /// <summary>
        /// SetMultiplayer runs after base.Initialize because it reads the trajectory, braking
        /// controller, route data and Training; the possibly null network controller is then handed
        /// to kudosManager.
        /// </summary>
        public override void Initialize(TrainingScreenSettings screenSettings, System.Threading.CancellationToken ct, Action<TrainingPreparedResult, TrainingScreen> prepareFinished)
        {
            TrainingSessionId = screenSettings.SessionId;

            base.Initialize(screenSettings, ct, prepareFinished);

            SetMultiplayer(screenSettings);

            kudosManager.SetNewSession(networkController);

            playbackHelper = new TrainingPlaybackHelper(trainingARController);

            screen.ShowStartTrainingDialog();
        }

        /// <summary>
        /// FinishTraining runs first; if TryShowNewFtpDialog returns true, the rest of closing is
        /// deferred to FinishClosing as the dialog's callback, otherwise it runs immediately.
        /// </summary>
        public override void Close()
        {
            Log.Info("Closing workout training screen");
            FinishTraining();

            if (TryShowNewFtpDialog(FinishClosing))
            {
                return;
            }

            FinishClosing();
            
            void FinishClosing()
            {
                base.Close();
                EndNetworkConnection();
                // The training session state is ended only when CompleteActivityProcess reports
                // the session as ended.
                CompleteActivityProcess(training, rideNextStarted, out bool isEndSession);
                if (isEndSession)
                {
                    signalRAppStateProvider?.EndTrainingSessionState();
                }
            }
        }

        /// <summary>
        /// Returns false for actions it does not map, so overrides can tell whether this base
        /// handled the message; the IHandle entry point ignores the result.
        /// </summary>
        protected virtual bool HandleCompAppActionMessage(CompAppActionMessage message)
        {
            bool result = true;

            switch (message.Action)
            {
                case CompAppIncomingActionType.Start:
                    StartTraining();
                    break;
                case CompAppIncomingActionType.Pause:
                    PauseTraining();
                    break;
                case CompAppIncomingActionType.Resume:
                    screen.ResumeRideWithCountDown();
                    break;
                case CompAppIncomingActionType.TakeSnapshot:
                    // Started without awaiting, so the message handler returns at once.
                    takeSnapshotManager.TakeManualSnapshotAsync().AsyncCall();
                    break;
                case CompAppIncomingActionType.Stop:
                    Close();
                    break;
                default:
                    result = false;
                    break;
            }

            return result;
        }

        void IHandle<CompAppActionMessage>.Handle(CompAppActionMessage message)
        {
            HandleCompAppActionMessage(message);
        }

        /// <summary>
        /// Reached when the countdown ends on a prepared training; if training.Start() fails, no
        /// career session, playback, crash metadata or finish-line handler is set up.
        /// </summary>
        protected virtual void StartTrainingInternal()
        {
            if (!training.Start())
            {
                return;
            }

            AddCareerSession(training);

            playbackHelper?.Resume();

            CrashReportHandler.SetUserMetadata(CrashReportWorkoutTrainingKey, "YES");
            Training.MainRider.FinishLineCrossed += MainRiderFinishLineCrossed;
            screen.SetNewTraining(Training);
        }

        /// <summary>
        /// The training itself is started only when the countdown reaches zero, through
        /// HandleCountdownUpdate; here the countdown begins and the start dialog is hidden.
        /// </summary>
        protected override void DoStartTraining()
        {
            base.DoStartTraining();
            screen.StartCountDown(Training, CountdownTimeSeconds, HandleCountdownUpdate);
            screen.HideStartTrainingDialog();
        }

        protected override void DoFinishTraining()
        {
            CrashReportHandler.SetUserMetadata(CrashReportWorkoutTrainingKey, "NO");
            float totalTime = Time.time - startTime;
            // When no time has passed since Start, the ratio is -1 instead of a division by zero.
            float powerRation = totalTime > 0 ? powerAvailableTime / totalTime : -1;

            // Detaches the handlers attached in StartTrainingInternal and InitTraining, so the
            // finished training no longer drives the screen or the ridersUpdateResolver.
            Training.MainRider.FinishLineCrossed -= MainRiderFinishLineCrossed;
            Training.RiderAdded -= TrainingRiderAdded;
            Training.RiderRemoved -= TrainingRiderRemoved;
            screen.SetNewTraining(null);
            EndFrameRateMonitoring();

            // Analytics are sent without awaiting so finishing is not delayed.
            SendTrainingAndPerformanceAnalyticsAsync(powerRation).AsyncCall();

            loggingManager.FinishActivity();
            reverseTrialManager.FinishTraining(Training.MainRider.Distance);

            base.DoFinishTraining();
        }

        /// <summary>
        /// A forced end, or a training still in the prepared state, closes the screen; a running
        /// training is paused instead.
        /// </summary>
        public virtual void EndRide(bool forceEnd = false)
        {
            if (forceEnd)
            {
                Close();
            }
            else
            {
                if (training.State == TrainingState.Prepared)
                {
                    Close();
                }
                else
                {
                    PauseTraining();
                }
            }
        }

        protected override void DoResumeTraining()
        {
            base.DoResumeTraining();
            // Gives a 5-second grace window, e.g. resuming at training time 100 blocks auto-pause
            // until 105.
            DoNotPauseUntilTrainingTime = Training.Time + 5.0;
        }

        protected override void InitTraining()
        {
            // The training is created from the subclass, then its rider events are attached, and
            // then ridersUpdateResolver are added for riders that already exist.
            training = CreateTraining();
            Training.RiderAdded += TrainingRiderAdded;
            Training.RiderRemoved += TrainingRiderRemoved;

            foreach (var rider in Training.AllRiders)
            {
                ridersUpdateResolver.AddRider(rider);
            }
        }

        protected override void InitMovingChecker()
        {
            // The checker watches the main rider with a two-second window and reports changes to
            // OnMovingChanged.
            motionChecker = new MovingChecker(Training.MainRider, deviceSetManager, TimeSpan.FromSeconds(2)) {
                ActivityChangedAction = OnMovingChanged
            };
        }

        protected override void InitVideo()
        {
            base.InitVideo();
            
            if (video != null)
            {
                // Null-safe because the typed Training may not exist yet.
                video.Rider = Training?.MainRider;
            }
        }

        /// <summary>
        /// Test riders are created at most once, only when the feature flag allows them and an AR
        /// controller exists.
        /// </summary>
        protected override void InitTestRidersController()
        {
            if (!featureFlagManager.CanUseTestRiders())
            {
                return;
            }

            if (testRidersController != null)
            {
                return;
            }

            if (trainingARController == null)
            {
                return;
            }

            testRidersController = new WorkoutTestRidersController(training, userSettingsLocal);
        }

        protected virtual void UpdateTraining()
        {
            Training.Update();

            // The AR controller's rider keys are passed when one exists, otherwise null.
            ridersUpdateResolver.Update(Training.MainRider.Id, -1, false, trainingARController != null ? trainingARController.ArRiders.Keys : null);

            CheckAndPerformAutoPause();
        }

        /// <summary>
        /// A second exceeded signal while the reverse-trial screen exists does nothing; otherwise
        /// the training is paused and the screen's end button closes this screen.
        /// </summary>
        protected override void OnReverseTrialExceeded()
        {
            if (reverseTrialScreen != null)
            {
                return;
            }
            
            PauseTraining();
            
            reverseTrialScreen = ReverseTrialScreenBase.Create();
            reverseTrialScreen.Controller.SetAsStartUpScreen();
            reverseTrialScreen.EndTrainingClicked += Close;
            Screens.Push(reverseTrialScreen);
        }

        /// <summary>
        /// Within the post-resume window the base auto-pause check is not run at all.
        /// </summary>
        protected override void CheckAndPerformAutoPause()
        {
            if (Training.Time < DoNotPauseUntilTrainingTime)
            {
                return;
            }
            
            base.CheckAndPerformAutoPause();
        }

        /// <summary>
        /// Only the start of movement is handled: it clears the auto-paused flag and, if paused
        /// with auto-resume on, resumes through a countdown; stopping is ignored here.
        /// </summary>
        protected override void OnMovingChanged(bool moving)
        {
            if (!moving)
            {
                return;
            }

            autoPaused = false;

            if (training is { IsPaused: true } && autoResume)
            {
                screen.ResumeRideWithCountDown();
            }
        }

        protected override void UpdateTelemetry()
        {
            base.UpdateTelemetry();
            
            // A NaN power value means no reading, so that frame's time is not counted.
            if (!double.IsNaN(Training.MainRider.GetCurrentValue(SydenorAttribute.Power)))
            {
                powerAvailableTime += Time.deltaTime;
            }
        }

        /// <summary>
        /// Each missing piece ends the method quietly: no level change, no AR controller, no
        /// screenshot, or no composed image.
        /// </summary>
        protected override async Task TriggerLevelUpSnapshot(CareerLevelChange levelChangedInfo)
        {
            if (levelChangedInfo == null)
            {
                return;
            }

            if (trainingARController == null)
            {
                return;
            }

            var screenshot = screenshotMaker.TakeScreenshot(trainingARController);
            if (screenshot == null)
            {
                return;
            }

            var levelViewModel = careerManager.GetLeveViewModelByIndex(levelChangedInfo.NewLevelIndex);
            var image = await UitkScreensManager.Instance.InstantiateComposer<LevelUpComposer>()
                .CreateImage(screenshot, levelViewModel);
            if (image == null)
            {
                return;
            }

            // The level-up snapshot is built from the screenshot and the training's session id,
            // then uploaded without awaiting.
            var snapshotImageInfo = await SnapshotImageInfo.CreateLevelUpImageAsync(screenshot, training.TrainingSessionId);

            snapshotManager.UploadAccomplishmentImage(snapshotImageInfo).AsyncCall();
        }

        /// <summary>
        /// Sending the rider back to start on the finish line makes the route repeat rather than
        /// end the workout.
        /// </summary>
        private void MainRiderFinishLineCrossed(IRouteRider rider)
        {
            rider.BackToStart();
        }

        /// <summary>
        /// Keeps ridersUpdateResolver in step with riders removed from the training after
        /// InitTraining.
        /// </summary>
        private void TrainingRiderRemoved(int riderId)
        {
            ridersUpdateResolver.RemoveRider(riderId);
        }

        private void TrainingRiderAdded(IRouteRider rider)
        {
            ridersUpdateResolver.AddRider(rider);
        }

        private async Task SendTrainingAndPerformanceAnalyticsAsync(float powerRation)
        {
            // Activity analytics are awaited before the performance events. Network monitoring is
            // sent last, and only in multiplayer. It is taken before the awaits, because closing
            // the screen clears the field meanwhile.
            var networkMonitoring = trainingNetworkMonitoring;
            await trainingAnalyticsManager.SendActivityCompletedAsync(Training, VideoAvailable, powerRation);
            await SendPerformanceAnalyticEventsAsync();
            networkMonitoring?.Send(TrainingSessionId);
        }

        /// <summary>
        /// Always returns true; while time is positive nothing happens, and at zero it resumes a
        /// paused training or starts a prepared one, otherwise it does nothing.
        /// </summary>
        private bool HandleCountdownUpdate(float time)
        {
            if (time > 0)
            {
                return true;
            }

            if (training.IsPaused)
            {
                ResumeTraining();
            }
            else if (training.IsPrepared)
            {
                StartTrainingInternal();
            }

            return true;
        }

        private void SetMultiplayer(TrainingScreenSettings screenSettings)
        {
            // Without multiplayer permission, or with no server info (which shows a warning
            // toast), networkController stays null and the rest of the screen runs single-player.
            if (!screenSettings.CanMultiplayer())
            {
                return;
            }

            var multiplayerServerInfo = screenSettings.MultiplayerServerInfo;
            if (multiplayerServerInfo == null)
            {
                new Toast(I18n.Other.Get("netMultiplayerInitializeFail"), ToastStyle.Warning).Show();

                return;
            }

            var networkControllerSetting = new NetworkControllerSetting {
                Trajectory = trajectory,
                RouteMaxSpeed = brakingController,
                RouteId = RouteData.Id,
                MpClientAppId = $"{PlatformMethods.GetPlatform()}//{Application.version}",
                MpEndPointUrl = multiplayerServerInfo.ConnectionString,
                ConnectionLimitation = multiplayerServerInfo.ConnectionLimitation,
                TrainingSessionId = settings.SessionId.ToString()
            };

            Log.Info("Multiplayer server info has been set: {Uri}", networkControllerSetting.MpEndPointUrl);

            if (userSettingsManager.GetLocalSettings().HideNetRiders)
            {
                // OR keeps any limitations given by the server and adds the riders-info limitation
                // when the user hides network riders.
                networkControllerSetting.ConnectionLimitation |= ConnectionLimitationStatus.RidersInfo;
            }

            networkController = new NetworkControllerWorkout(Training, networkControllerSetting, messenger, mpLogger,
                metricManager);
            // These handlers are detached in EndNetworkConnection before the controller is
            // disposed.
            networkController.MultiplayerClientDataManager.RiderConnected += NetworkController_OnRiderConnected;
            networkController.MultiplayerClientDataManager.RiderRemoved += NetworkController_OnRiderRemoved;
            networkController.ClientConnectionStateChanged += NetworkController_ConnectionStateChanged;

            trainingNetworkMonitoring = new TrainingNetworkMonitoring(analyticEventManager, messenger,
                networkController.MpSessionMonitor);
        }
 
        /// <summary>
        /// Callable with no network controller; handlers are removed before Dispose, and the
        /// monitoring field is cleared as well.
        /// </summary>
        private void EndNetworkConnection()
        {
            if (networkController != null) {
                networkController.MultiplayerClientDataManager.RiderConnected -= NetworkController_OnRiderConnected;
                networkController.MultiplayerClientDataManager.RiderRemoved -= NetworkController_OnRiderRemoved;
                networkController.ClientConnectionStateChanged -= NetworkController_ConnectionStateChanged;
                
                networkController.Dispose();
                networkController = null;
            }

            trainingNetworkMonitoring = null;
        }

        private void NetworkController_ConnectionStateChanged(ConnectionStateChangeEventArgs state)
        {
            if (UIMpClientStateHelper.ShouldLogStateChange(state))
            {
                Log.Warn("Network connection refused reason:{DisconnectedReason}", state.DisconnectedReason);
            }

            // Only disconnects produce messages; other state changes are at most logged.
            if (state.ConnectionState != ConnectionStateType.Disconnected)
            {
                return;
            }

            switch (state.DisconnectedReason)
            {
                case DisconnectedReasonType.ByNetwork:
                    // Time is measured from the last shown network-loss message, e.g. shown at 0
                    // s, suppressed at 20 s, shown again at 31 s.
                    var timeSinceLastPingFailure = DateTime.UtcNow.Subtract(lastNetworkDisconnectedTime);
                    if (timeSinceLastPingFailure.TotalSeconds > 30)
                    {
                        UIMpClientStateHelper.ShowMpClientStateMessage(state);
                        lastNetworkDisconnectedTime = DateTime.UtcNow;
                    }

                    break;
                // Rejected connections are shown every time, with no throttle.
                case DisconnectedReasonType.ConnectionRejected:
                    UIMpClientStateHelper.ShowMpClientStateMessage(state);
                    break;
                // Other reasons show a message only when the helper says a toast is wanted.
                default:
                    if (UIMpClientStateHelper.ShouldShowToastNotification(state))
                    {
                        UIMpClientStateHelper.ShowMpClientStateMessage(state);
                    }

                    break;
            }
        }

        /// <summary>
        /// Network riders are removed from the training when the multiplayer data manager drops
        /// them.
        /// </summary>
        private void NetworkController_OnRiderRemoved(NetRider rider)
        {
            Training.RemoveNetRider(rider);
        }

        /// <summary>
        /// Network riders are added to the training as the multiplayer data manager reports them
        /// connected.
        /// </summary>
        private void NetworkController_OnRiderConnected(NetRider rider)
        {
            Training.AddNetRider(rider);
        }
    }
}
