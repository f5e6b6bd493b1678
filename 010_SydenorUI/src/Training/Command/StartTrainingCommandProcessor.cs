/*
 * Starts a training session when a start command arrives, walking the request from guard checks to
 * a running training screen. Process hands LoadTrainingScreenAsync to AsyncCall without awaiting
 * it. That method switches the state machine, records analytics, logging and session state, and
 * shows a cancellable loading screen. It then builds the screen settings, verifies the route
 * video, may toggle the bike, optionally starts the orchestrator and initialises the screen. Every
 * failure path, and the screen's prepare callback, runs CleanUpLoadingProgress and then
 * EndTraining. The cancellation token source and the stored end-of-training callback are fields
 * shared by these methods for the duration of one start.
 */
using Sydenor.Backend.PlatformSpecific.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.LoadingScreens;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Network.SignalR.AppState.Models;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Training.Analytics;
using Sydenor.Backend.Training.Command;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User.Subscription;
using Sydenor.Backend.UserStatus;
using Sydenor.Backend.UserStatus.Model;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Backend.Utils.Training;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Route.Content.ControlComponents;
using Sydenor.UI.Sys.AppCommand;
using Sydenor.UI.Sys.StateMachine;
using Sydenor.UI.Training.OrchestratedTraining;
using Sydenor.UI.Training.Settings;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.UI.Utils;
using PeldaRia.Logging;
using PeldaRia.Utils.Clocks;
using PeldaRia.Utils.Threading;
using PeldaRia.Video.SXPlayer;
using NLog;
using UnityEngine;

namespace Sydenor.UI.Training.Command
{
    /// <summary>
    /// One instance serves every start command, so the fields below describe only the most recent
    /// start attempt.
    /// </summary>
    public class StartTrainingCommandProcessor : AppCommandProcessorBase<StartTrainingCommand>
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly ITrainingScreenSettingsFactory trainingScreenSettingsFactory;
        private readonly TrainingOrchestratorFactory factory;
        private readonly TrainingOrchestrator trainingOrchestrator;
        private readonly ITrainingAnalyticsManager trainingAnalyticsManager;
        private readonly DeviceSetManager deviceSetManager;
        private readonly ISignalRAppStateProvider signalRAppStateProvider;
        private readonly IAppStateMachine stateMachine;
        private readonly StartTrainingCommandViewController viewController;
        private readonly ILoggingManager loggingManager;
        private readonly ILoggingMetadataManager loggingMetadataManager;
        private readonly RouteVideoManager routeVideoManager;
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly UserStatusManager userActionsManager;
        private readonly IServerDateTimeProvider serverDateTimeProvider;
        private readonly IUserAvatarManager userAvatarManager;

        /// <summary>
        /// Taken from the command once the guard checks pass, and invoked by EndTraining on every
        /// failure path and when the training screen closes. A later start overwrites it.
        /// </summary>
        private Action currentEndTrainingAction;
        /// <summary>
        /// A copy of the current source's token, handed to every cancellable loading step.
        /// ReleaseStartCancellationTokenSource resets it to CancellationToken.None after the source
        /// is disposed.
        /// </summary>
        private CancellationToken startCancellationToken;
        /// <summary>
        /// A new source is created for each start attempt. It is cancelled by CancelStart and
        /// disposed and nulled in ReleaseStartCancellationTokenSource.
        /// </summary>
        private CancellationTokenSource startCancellationTokenSource;

        /// <summary>
        /// Most dependencies are null-checked here, so a missing one fails at construction rather
        /// than mid-start. commandDispatcher, userSubscriptionManager, urlProvider and
        /// loadingScreenManager are not checked; they are only passed into the view controller.
        /// </summary>
        public StartTrainingCommandProcessor(
            IAppCommandDispatcher commandDispatcher,
            IAppStateMachine stateMachine,
            ITrainingScreenSettingsFactory trainingScreenSettingsFactory,
            TrainingOrchestratorFactory factory,
            TrainingOrchestrator trainingOrchestrator,
            ITrainingAnalyticsManager trainingAnalyticsManager,
            DeviceSetManager deviceSetManager,
            ISignalRAppStateProvider signalRAppStateProvider,
            ILoggingManager loggingManager,
            ILoggingMetadataManager loggingMetadataManager,
            IUserSubscriptionManager userSubscriptionManager,
            RouteVideoManager routeVideoManager,
            IFeatureFlagManager featureFlagManager,
            UserStatusManager userActionsManager,
            IServerDateTimeProvider serverDateTimeProvider,
            SydenorUrlProvider urlProvider,
            IUserAvatarManager userAvatarManager,
            LoadingScreenManager loadingScreenManager)
        {
            this.stateMachine = stateMachine ?? throw new ArgumentNullException(nameof(stateMachine));
            this.trainingScreenSettingsFactory = trainingScreenSettingsFactory ??
                                                 throw new ArgumentNullException(
                                                     nameof(trainingScreenSettingsFactory));
            this.factory = factory ?? throw new ArgumentNullException(nameof(factory));
            this.trainingOrchestrator = trainingOrchestrator ?? throw new ArgumentNullException(nameof(trainingOrchestrator));
            this.trainingAnalyticsManager = trainingAnalyticsManager ?? throw new ArgumentNullException(nameof(trainingAnalyticsManager));
            this.deviceSetManager = deviceSetManager ?? throw new ArgumentNullException(nameof(deviceSetManager));
            this.signalRAppStateProvider =
                signalRAppStateProvider ?? throw new ArgumentNullException(nameof(signalRAppStateProvider));

            // The view controller is created and owned by this processor rather than injected, so
            // the screens it shows are tied to this instance.
            viewController = new StartTrainingCommandViewController(
                commandDispatcher,
                deviceSetManager,
                userSubscriptionManager,
                urlProvider,
                loadingScreenManager);

            this.loggingManager = loggingManager ?? throw new ArgumentNullException(nameof(loggingManager));
            this.loggingMetadataManager =
                loggingMetadataManager ?? throw new ArgumentNullException(nameof(loggingMetadataManager));
            this.routeVideoManager = routeVideoManager ?? throw new ArgumentNullException(nameof(routeVideoManager));
            this.featureFlagManager = featureFlagManager ?? throw new ArgumentNullException(nameof(featureFlagManager));
            this.userActionsManager = userActionsManager ?? throw new ArgumentNullException(nameof(userActionsManager));
            this.serverDateTimeProvider =
                serverDateTimeProvider ?? throw new ArgumentNullException(nameof(serverDateTimeProvider));
            this.userAvatarManager = userAvatarManager ?? throw new ArgumentNullException(nameof(userAvatarManager));
        }

        /// <summary>
        /// The returned task is not awaited, so Process returns before loading completes. Failures
        /// are handled inside LoadTrainingScreenAsync's own catch blocks.
        /// </summary>
        public override void Process(StartTrainingCommand command)
        {
            LoadTrainingScreenAsync(command.TrainingSettings, command.OnEndTrainingAction).AsyncCall();
        }

        private async Task LoadTrainingScreenAsync(TrainingPrepareSettingsData settings, Action onFinishAction)
        {
            // Rejects a second start while the state machine reports InTraining, before any state
            // is touched.
            if (stateMachine.GetCurrentState() == AppState.InTraining)
            {
                new Toast(
                    I18n.Get("StartTrainingAlreadyInProgressErrorMessage"),
                    ToastStyle.Error).Show();
                return;
            }

            // Watch mode skips the device readiness requirement. Otherwise the devices screen is
            // shown with a continuation that re-enters this method, so every guard, including the
            // InTraining check, runs again after setup.
            if (!settings.WatchMode && !deviceSetManager.DeviceSet.ReadyForTraining)
            {
                viewController.ShowDevicesScreen(settings, () => LoadTrainingScreenAsync(settings, onFinishAction).AsyncCall());
                return;
            }

            // Subscribed to the screen's close event at the end of a successful load. It passes
            // false, so closing the screen does not call trainingOrchestrator.EndTraining().
            void OnTrainingScreenClosed() => EndTraining(false);

            // Switched before the first await. EaseTraining inside EndTraining is its counterpart
            // on every failure path.
            stateMachine.ForceTraining();

            currentEndTrainingAction = onFinishAction;

            // Captured before any loading work and passed to InitTrainingScreen, so the screen can
            // measure the whole start duration.
            var startTime = Clock.Now;

            // In watch mode the readiness flag sent here may be false, because the device check
            // above was skipped.
            trainingAnalyticsManager.SendActivityStartRequestedAsync(
                settings,
                deviceSetManager.DeviceSet.ReadyForTraining).AsyncCall();

            loggingManager.SetActivityMetadata(settings);

            // Session state is opened here with the original settings. For events and group rides
            // it is restarted once RouteId is known.
            signalRAppStateProvider.StartTrainingSessionState(settings);

            startCancellationTokenSource = new CancellationTokenSource();
            // Cached so later steps receive a plain token even after the source is released.
            startCancellationToken = startCancellationTokenSource.Token;

            var loadingScreenContentType = TrainingLoadingScreenContentTypeUtils.GetContentType(settings);
            // CancelStart becomes the loading screen's cancel action. Cancelling the token
            // surfaces below as an OperationCanceledException.
            viewController.ShowLoadingScreen(loadingScreenContentType, CancelStart);
            viewController.SetLoadingProgress(0.8f);

            await ResourcesUtils.UnloadUnusedAssetsAsync();

            try
            {
                var trainingScreenSettings =
                    await trainingScreenSettingsFactory.CreateSettingsAsync(settings, startCancellationToken);

                // When Route is null this yields null. The || below short-circuits in that case,
                // so the null set is never passed to the compatibility check.
                HashSet<int> availableVideoGenerations = trainingScreenSettings.Route?.VideoGenerations.Select(x => x.Generation).ToHashSet();
                // A route-less session, for example an event without a route, counts as supported.
                // Otherwise the route id and its generation numbers decide.
                bool isVideoSupported = trainingScreenSettings.Route == null ||
                                        await TrainingCheckVideoControlComponent.CheckVideoCompatibility(trainingScreenSettings.Route.Id, availableVideoGenerations);
                if (!isVideoSupported)
                {
                    throw new TrainingStartException(TrainingStartFailureReason.VideoGenerationNotSupported);
                }

                // Only routes have a local video to verify. A corrupted file is deleted here
                // rather than failing the start.
                if (trainingScreenSettings.Route != null)
                {
                    await CheckVideoAsync(trainingScreenSettings.Route.Id, startCancellationToken);
                }

                // Copies the route id into settings so the second StartTrainingSessionState call
                // carries it. The time sync uses CancellationToken.None, so the loading screen's
                // cancel cannot interrupt it. Its ServerTimeSynchronizationException has a
                // dedicated catch below.
                if (trainingScreenSettings.EventData != null || trainingScreenSettings.GroupRide != null)
                {
                    settings.RouteId = trainingScreenSettings.Route.Id;
                    await serverDateTimeProvider.SyncTimeIfNeeded(CancellationToken.None);
                    signalRAppStateProvider.StartTrainingSessionState(settings);
                }

                // The result is forwarded to InitTrainingScreen so the screen knows the bike was
                // switched for this race.
                var toggeledToRoadBike = await CheckToggleBikeNeedAsync(settings, trainingScreenSettings);

                (UserStatusType actionType, string actionId) =
                    UserStatusUtils.GetTrainingActionData(trainingScreenSettings);
                // Not awaited; the matching ExitActivityAsync runs in EndTraining.
                userActionsManager.EnterActivityAsync(actionType, actionId).AsyncCall();

                var supportsOrchestratedTraining =
                    trainingScreenSettings.SupportsOrchestratedTraining(featureFlagManager);
                // The tag value is a lower-case "true" or "false". EndTraining removes it again.
                loggingMetadataManager.SetCustomTags(new Dictionary<string, string>
                {
                    { "supports_orchestrated_training", supportsOrchestratedTraining.ToString().ToLower() },
                });
                // The orchestrator receives the bundle's groups and the start token only when
                // settings and feature flags support orchestration. The training screen below is
                // initialised in both cases.
                if (supportsOrchestratedTraining)
                {
                    var trainingBundle = factory.CreateTrainingBundle(trainingScreenSettings);
                    trainingOrchestrator.StartTraining(
                        trainingBundle.TypeToController,
                        trainingBundle.Preparables,
                        trainingBundle.QueuedUpdatables,
                        trainingBundle.Updatables,
                        trainingBundle.Endables,
                        trainingBundle.Disposables,
                        startCancellationToken);
                }

                // The loading screen stays visible here. OnPrepareFinished is called back with the
                // prepare result to hide it or to abort the start.
                var trainingScreenController = viewController.InitTrainingScreen(
                    trainingScreenSettings,
                    startCancellationToken,
                    OnPrepareFinished,
                    startTime,
                    toggeledToRoadBike);
                // Paired with AllowEnergySaving in EndTraining, which runs on every failure or
                // close path.
                WindowsSysCall.PreventEnergySaving();
                // Subscribed only after a successful initialisation, so the close handler never
                // fires for a start that failed earlier.
                trainingScreenController.OnTrainingScreenClosed += OnTrainingScreenClosed;
            }
            catch (ServerTimeSynchronizationException e)
            {
                // Loading is hidden without animation and session state is ended before any
                // message is shown.
                CleanUpLoadingProgress(false, true);
                EndTraining();
                Log.Warn(e, "Error during training enter - timeSync [Err: {Message}]", e.Message);
                var flashErrorMessage =
                    I18n.Get("TrainingStartFailureTimeSynchronizationFailed");
                signalRAppStateProvider.SendFlashMessage(flashErrorMessage);
                StartTrainingCommandViewController.ShowTimeSynchronizationIssuesToastMessage(flashErrorMessage);
            }
            catch (TrainingStartException e)
            {
                CleanUpLoadingProgress(false, true);
                EndTraining();
                // Each reason picks its own dialog or toast. After the switch, every reason sends
                // its enum name as a flash message and logs a warning.
                switch (e.Reason)
                {
                    case TrainingStartFailureReason.SubscriptionExpired:
                        viewController.ShowLimitedAccessDialog();
                        break;

                    case TrainingStartFailureReason.SubscriptionDeviceNotAllowed:
                        viewController.ShowDeviceNotAllowedError();
                        break;

                    case TrainingStartFailureReason.SubscriptionReverseTrialNotValidActivity:
                        viewController.ShowReverseTrialNotValidActivityScreen();
                        break;

                    case TrainingStartFailureReason.SubscriptionReverseTrialNoMetersAvailable:
                        viewController.ShowReverseTrialNoMetersAvailableScreen();
                        break;

                    case TrainingStartFailureReason.TimeSynchronizationFailed:
                        StartTrainingCommandViewController.ShowTimeSynchronizationIssuesToastMessage(e.ToUserMessage() ?? e.Message);
                        break;

                    case TrainingStartFailureReason.VideoGenerationNotSupported:
                        // No toast is shown from this processor for this reason; only an info
                        // entry is logged.
                        Log.Info("Ride start aborted - Video generation not supported for route {RouteId}", settings.RouteId);
                        break;

                    case TrainingStartFailureReason.Unknown:
                        Debug.LogException(e);
                        Log.Error(e, "Ride start error [Settings: {@Settings}]", settings);
                        new Toast(e.ToUserMessage() ?? e.Message, ToastStyle.Error).Show();
                        break;

                    default:
                        new Toast(e.ToUserMessage() ?? e.Message, ToastStyle.Error).Show();
                        break;
                }

                signalRAppStateProvider.SendFlashMessage(e.Reason.ToString());
                Log.Warn(e, "Error during training enter [Err: {Message}]", e.Message);
            }
            catch (OperationCanceledException)
            {
                Log.Info(settings.WatchMode ? "Start spectator canceled" : "Start training canceled or time out");
                CleanUpLoadingProgress(false, true);
                EndTraining();
            }
            catch (Exception e)
            {
                // Uses the inner exception when there is one, for example an AggregateException
                // wrapping the real error, so the log and Unity console show the underlying cause.
                var systemException = e.InnerException ?? e;
                Debug.LogException(systemException);
                Log.Error(systemException, "Ride start error [Settings: {@Settings}]", settings);
                CleanUpLoadingProgress(false, true);
                EndTraining();
                new Toast(I18n.Get("TrainingStartFailureUnknown"), ToastStyle.Error).Show();
            }
        }

        /// <summary>
        /// Success hides the loading screen with animation and keeps the session open, moving it
        /// from Loading to Countdown. Every failure result hides without animation, ends the
        /// session and runs EndTraining, including the orchestrator's end. A result not listed here
        /// does nothing, leaving the loading screen visible.
        /// </summary>
        private void OnPrepareFinished(TrainingPreparedResult result, TrainingScreenSettings settings)
        {
            switch (result)
            {
                case TrainingPreparedResult.Success:
                    CleanUpLoadingProgress(true, false);
                    break;

                case TrainingPreparedResult.Cancel:
                    CleanUpLoadingProgress(false, true);
                    EndTraining();
                    break;

                case TrainingPreparedResult.MapError:
                    Log.Warn("Ride start failure - Map error [Settings: {@Settings}]", settings);
                    CleanUpLoadingProgress(false, true);
                    EndTraining();
                    viewController.ShowMapErrorDialog(settings);
                    break;

                case TrainingPreparedResult.VideoTimeout:
                    Log.Warn("Ride start failure - Video timeout [Settings: {@Settings}]", settings);
                    CleanUpLoadingProgress(false, true);
                    EndTraining();
                    new Toast(I18n.Get("TrainingStartFailureVideoTimeout"), ToastStyle.Error).Show();
                    break;

                case TrainingPreparedResult.ARTimeout:
                    Log.Warn("Ride start failure - AR timeout [Settings: {@Settings}]", settings);
                    CleanUpLoadingProgress(false, true);
                    EndTraining();
                    new Toast(I18n.Get("TrainingStartFailureARTimeout"), ToastStyle.Error).Show();
                    break;

                case TrainingPreparedResult.MapTimeout:
                    Log.Warn("Ride start failure - Map timeout [Settings: {@Settings}]", settings);
                    CleanUpLoadingProgress(false, true);
                    EndTraining();
                    new Toast(I18n.Get("TrainingStartFailureMapTimeout"), ToastStyle.Error).Show();
                    break;
            }
        }

        /// <summary>
        /// The null-conditional call makes a cancel after cleanup a no-op, because the source has
        /// been released and nulled by then.
        /// </summary>
        private void CancelStart()
        {
            startCancellationTokenSource?.Cancel();
            Log.Info("Start training was canceled");
        }

        /// <summary>
        /// Always hides the loading screen and releases the token source. When endSessionState is
        /// false, the phase advances only if the current app state is a training session still in
        /// Loading. For example, a session already in Countdown is left untouched.
        /// </summary>
        private void CleanUpLoadingProgress(bool animated, bool endSessionState)
        {
            viewController.HideLoadingScreen(animated);
            ReleaseStartCancellationTokenSource();

            if (endSessionState)
            {
                signalRAppStateProvider.EndTrainingSessionState();
            }
            else
            {
                if (signalRAppStateProvider.AppState is AppTrainingSessionData { Phase: AppTrainingSessionPhaseType.Loading })
                {
                    signalRAppStateProvider.SetTrainingSessionPhase(AppTrainingSessionPhaseType.Countdown);
                }
            }
        }

        /// <summary>
        /// The default of true ends the orchestrator too. Only the screen-closed handler passes
        /// false. The stored callback runs after the state machine has eased out of training.
        /// </summary>
        private void EndTraining(bool endOrchestratedTraining = true)
        {
            if (endOrchestratedTraining)
            {
                trainingOrchestrator.EndTraining();
            }

            loggingMetadataManager.TryRemoveCustomTags(new[] { "supports_orchestrated_training" });
            stateMachine.EaseTraining();
            currentEndTrainingAction?.Invoke();

            userActionsManager.ExitActivityAsync().AsyncCall();
            WindowsSysCall.AllowEnergySaving();
        }

        /// <summary>
        /// Returns true only when all of these hold: not watch mode, the event is a race detail
        /// with drafting enabled, and the user has no road bike. For example, a drafting race for a
        /// user without a road bike toggles it; a watch-mode spectator never does.
        /// </summary>
        private async Task<bool> CheckToggleBikeNeedAsync(TrainingPrepareSettingsData prepareSettings, TrainingScreenSettings trainingScreenSettings)
        {
            var shouldToggleBike = !prepareSettings.WatchMode &&
                                   trainingScreenSettings.EventData is EventRaceDetail raceDetail &&
                                   raceDetail.Drafting &&
                                   !userAvatarManager.HasRoadBike();

            if (shouldToggleBike)
            {
                // The two reasons passed here describe network and service failures of the toggle
                // request.
                await TrainingStartUtils.HandleMandatoryTaskAsync(
                    () => userAvatarManager.ToggleBike(),
                    TrainingStartFailureReason.EventBikeToggleNetworkError,
                    TrainingStartFailureReason.EventBikeToggleServiceError);
            }

            return shouldToggleBike;
        }


        /// <summary>
        /// Disposing and then nulling lets CancelStart's null check skip a released source.
        /// Resetting the token means the field no longer refers to the disposed source.
        /// </summary>
        private void ReleaseStartCancellationTokenSource()
        {
            Log.Info("Releasing token");
            startCancellationTokenSource?.Dispose();
            startCancellationTokenSource = null;
            startCancellationToken = CancellationToken.None;
        }

        /// <summary>
        /// Returns quietly when there is no local file or no stored video info. A size mismatch
        /// deletes the file at once. The slower packet check runs only when FFmpeg is supported,
        /// the CorruptedVideoCheck flag is on (default false) and the file is not already marked
        /// checked. This method does not throw on cancellation of the check; it reports it as
        /// Cancelled.
        /// </summary>
        private async Task CheckVideoAsync(
            int routeId,
            CancellationToken token)
        {
            if (!routeVideoManager.ContainsVideoFile(routeId))
            {
                return;
            }

            var videoInfo =  routeVideoManager.GetVideoInfo(routeId);

            if (videoInfo == null)
            {
                return;
            }

            string videoFilePath = routeVideoManager.GetVideoFilePath(routeId);
            var fileInfo = new System.IO.FileInfo(videoFilePath);
            // For example, an expected size of 1,000,000 bytes against a 999,000-byte file counts
            // as corrupted, whatever the download status is.
            if (videoInfo.Size != fileInfo.Length)
            {
                var routeVideoDownloadStatus = routeVideoManager.GetVideoDownloadStatus(routeId);
                Log.Warn("Pretraining video consistency check: Mismatch between expected file info size and real file info size [route: {RouteId}, quality: {Quality}, expected size: {VideoSize}, real size: {FileSize}, video download status: {DownloadStatus}]",
                    videoInfo.RouteId,
                    videoInfo.Quality,
                    videoInfo.Size,
                    fileInfo.Length,
                    routeVideoDownloadStatus);
                DeleteCorruptedVideo(routeId);
                return;
            }

            if (!SystemSupportHelper.IsFFmpegSupported ||
                !featureFlagManager.GetBool(FeatureFlag.CorruptedVideoCheck, defaultValue: false) ||
                videoInfo.Checked)
            {
                return;
            }

            Log.Info($"Checking video file for route {routeId}...");
            var checker = new SXPlayerVideoChecker(videoFilePath);
            // The open and check run on a thread-pool thread. Every exception inside is turned
            // into a result, so the awaited task completes normally.
            var result =  await Task.Run(()=>
            {
                try
                {
                    var startTime = Clock.Now;
                    checker.OpenVideo(token);
                    // Clock.SecondsSince returns seconds, so multiplying by 1000 logs
                    // milliseconds; 0.0123 s is logged as "12.3 ms".
                    var openDurationMs = 1000 * Clock.SecondsSince(startTime);
                    Log.Info("Video open duration: " + openDurationMs.ToString("0.0") + " ms");
                    startTime = Clock.Now;
                    var isValid = checker.Check(500, token);
                    var checkDurationMs = 1000 * Clock.SecondsSince(startTime);
                    Log.Info("Video check duration: " + checkDurationMs.ToString("0.0") + " ms");
                    if (!isValid)
                    {
                        Log.Warn($"Pretraining video consistency check: Video for route {routeId} contains corrupted packet.");
                        return VideoCheckResult.Corrupted;
                    }

                    return VideoCheckResult.Valid;
                }
                catch (OperationCanceledException)
                {
                    Log.Info("Video file check cancelled.");
                    return VideoCheckResult.Cancelled;
                }
                catch (Exception ex)
                {
                    Log.Warn($"Pretraining video consistency check: Video for route {routeId} - {ex.Message}");
                    // Any other failure while opening or reading counts as corruption, so the file
                    // is deleted below.
                    return VideoCheckResult.Corrupted;
                }
            });
            // Disposed only after the background task has finished, so the checker is never
            // released mid-check.
            checker.Dispose();

            // Marking a file as checked makes later starts skip the packet check. Cancelled leaves
            // the file unmarked, so the next start checks it again.
            if (result == VideoCheckResult.Valid)
            {
                routeVideoManager.SetVideoChecked(routeId, true);
            }
            else if (result == VideoCheckResult.Corrupted)
            {
                DeleteCorruptedVideo(routeId);
            }
        }

        /// <summary>
        /// The warning toast appears only when DeleteVideo reports that a file was actually
        /// removed.
        /// </summary>
        private void DeleteCorruptedVideo(int routeId)
        {
            Log.Info($"Deleting corrupted video for route {routeId}...");
            if (routeVideoManager.DeleteVideo(routeId))
            {
                new Toast(I18n.Training.Get("downloadedVideoPlaybackFailed"), ToastStyle.Warning).Show();
            }
        }

        /// <summary>
        /// Cancelled is kept apart from Corrupted so an interrupted check neither deletes the file
        /// nor marks it valid.
        /// </summary>
        private enum VideoCheckResult
        {
            Valid,
            Corrupted,
            Cancelled
        }
    }
}
