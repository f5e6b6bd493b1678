/*
 * Drives a single ride screen from setup to teardown for both video routes and map routes.
 * Initialize builds the training, analytics, video or map, AR and rider helpers; Update then polls
 * each frame until video, AR or map report ready, or until cancellation or a timeout, and reports
 * the outcome once through the prepare callback. Start, pause, resume and finish calls pass
 * through guard methods into virtual Do* hooks that subclasses extend. After the ride,
 * CompleteActivityProcess builds and uploads the activity and may show the summary screen. Message
 * handlers keep settings, video source, shifting controls and companion-app gear state in step
 * while riding.
 */
using PeldaRia.Video;
using Sydenor.Backend.Activity.Upload;
using Sydenor.Http;
using Sydenor.Http.Core;
using Sydenor.Http.Operation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model;
using PeldaRia.Common;
using Caliburn.Micro;
using Sydenor.Backend.Achievement;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Model;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.DeviceSet;
using Sydenor.Backend.Device.Shifting.Message;
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Http.RequestManager;
using Sydenor.Backend.Kudos;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Logging.Metrics.Common;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Network.SignalR.AppState.Models;
using Sydenor.Backend.Network.SignalR.Hubs.Chat;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.PersonalRecords;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Route.PerformanceTest;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Route.Video.Selection;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Snapshots;
using Sydenor.Backend.Snapshots.Model;
using Sydenor.Backend.Social.Training.RideChat;
using Sydenor.Backend.Storage;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Analytics;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.FreeRide;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Riders.Checkers;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.User.ReverseTrial;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.User.Util;
using Sydenor.Backend.WeeklyGoal;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.Common;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Training;
using Sydenor.UI.Menu.Settings;
using Sydenor.UI.ReverseTrial;
using Sydenor.UI.Snapshots;
using Sydenor.UI.Sys;
using Sydenor.UI.Sys.GraphicQuality;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.Sys.RemoteAnalytics.Basic;
using Sydenor.UI.Sys.Video;
using Sydenor.UI.Training.AR;
using Sydenor.UI.Training.Analytics;
using Sydenor.UI.Training.Map;
using Sydenor.UI.Training.Monitoring;
using Sydenor.UI.Training.Shifting;
using Sydenor.UI.Training.Snapshots;
using Sydenor.UI.Training.TestRiders;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.ActivitySummary;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Training;
using Sydenor.UI.UIToolkit.Training.RideAlert;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.UI.Utils;
using PeldaRia.AR;
using PeldaRia.Analytics;
using PeldaRia.GeoMaths;
using PeldaRia.Utils;
using PeldaRia.Utils.Clocks;
using PeldaRia.Utils.Threading;
using PeldaRia.Utils.Units;
using PeldaRia.Video.SXPlayer;
using UnityEngine;
using Sydenor.Backend.Training.Analytics;
using Sydenor.UI.Training;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Route;
using Sydenor.Backend.User.Model;
using Sydenor.UI.Training.Snapshots;
using Sydenor.UI.Training.TestRiders;
using Sydenor.UI.Training.Monitoring;
using Sydenor.UI.Menu.Settings;
using NLog;

namespace Sydenor.UI.Training;

public abstract class BaseTrainingScreenController : UitkScreenController, IHandle<UserSettingsLocalChangedMessage>,
    IHandle<UserSettingsRemoteChangedMessage>, IHandle<VideoQualityChangedMessage>,
    IHandle<VideoHWAccelerationChangedMessage>, IHandle<CareerLevelChangedMessage>,
    IHandle<CareerAchievementCompletedMessage>, IHandle<CurrentGearChangedMessage>,
    IHandle<CompAppActionMessage<int>>, IHandle<DeviceSetDataChangedMessage>,
    IHandle<ShiftingStateMessage>, IPerformanceAnalyticData
{
    private const float PrepareVideoTimeout = 40; //40 seconds to wait for preparation
    private const float PrepareARTimeout = 40; //40 seconds to wait for preparation
    private const float PrepareMapTimeout = 40; //40 seconds to wait for preparation

    /// <summary>
    /// The limit is converted to seconds once, when the object is built;
    /// CheckMaxTrainingDurationAndClose compares training.Time against it every frame.
    /// </summary>
    private readonly double maxTrainingDuration = TimeSpan.FromHours(AppConfig.MaxTrainingDurationInHours).TotalSeconds;
    private bool performanceTestMetadataSet;
    /// <summary>
    /// Set from the dashboard's end timestamp and used in Update as the start point for the
    /// ride-screen load duration, so the logged duration covers only the time after the dashboard
    /// finished.
    /// </summary>
    private TimeSpan screenLoadingStartTimeStamp = TimeSpan.Zero;
    /// <summary>
    /// One-shot flag, so the ride-screen load duration is logged only on the first frame where the
    /// video is ready or there is no video.
    /// </summary>
    private bool videoLoadingTimeSet;
    /// <summary>
    /// Starts at DateTime.MinValue, so the first network disconnect is always more than 30 seconds
    /// after it and always shown by TryShowDisconnectUI.
    /// </summary>
    private DateTime lastNetworkDisconnectedTime = DateTime.MinValue;

    protected bool autoPaused;
    protected bool autoResume;
    protected float shiftingControlsUpdateIntervalInSeconds = 1f;
    /// <summary>
    /// A set, so adding the same career session twice counts its experience once in
    /// ExperiencePedalling and ExperienceAchievements.
    /// </summary>
    protected readonly HashSet<CareerTrainingSession> trainingCareerSessions = new();
    protected bool rideNextStarted;

    protected TrainingScreen screen;
    protected AppSettingsManager appSettingsManager;
    protected IUserSettingsManager userSettingsManager;
    protected IRideScreenCustomizationManager customizationManager;
    protected IUserProfileManager userProfileManager;
    protected TrainingManager trainingManager;
    private IVideoPlayerUsedEventDataCollector videoPlayerUsedEventDataCollector;
    private RouteVideoManager routeVideoManager;
    protected CareerManager careerManager;
    protected WeeklyGoalManager weeklyGoalManager;
    protected KudosManager kudosManager;

    //data
    protected TrainingScreenSettings settings;
    protected ITraining training;
    protected RouteVideo video;
    protected TrainingARController trainingARController;
    protected UserSettingsDataLocal userSettingsLocal;
    protected UserSettingsDataRemote userSettingsRemote;
    protected Trajectory trajectory;
    protected RidersUpdateResolver ridersUpdateResolver;
    protected IMotionChecker motionChecker;
    protected TrainingPlaybackHelper playbackHelper;
    protected ISignalRAppStateProvider signalRAppStateProvider;
    protected IAnalyticEventManager analyticEventManager;
    private TrainingAnalyticsFpsCounter analyticsFpsCounter;
    private IPerformanceAnalyticsManager performanceAnalyticsManager;

    //controllers
    protected TrainingMapController trainingMapController;
    protected ScreenshotMaker screenshotMaker;
    protected ITakeSnapshotsManager takeSnapshotManager;
    protected ISnapshotManager snapshotManager;
    protected IPersonalRecordsManager personalRecordsManager;
    protected ReverseTrialController reverseTrialController;
    protected ReverseTrialManager reverseTrialManager;
    protected ReverseTrialScreenBase reverseTrialScreen;
    protected ActivityBackupController backupController;
    protected TrainingAsyncDataProvider trainingAsyncDataProvider;
    protected BaseTestRidersController testRidersController;
    protected BrakingController brakingController;
    protected DraftingController draftingController;
    protected float lastShiftingControlsUpdateTime;

    //monitoring
    protected ITrainingFrameRateMonitoring trainingFrameRateMonitoring;
    protected PerformanceTestController performanceTestController;
    /// <summary>
    /// Ids of the downloads that PauseVideoDownloads stopped when the screen opened; Close resumes
    /// exactly these.
    /// </summary>
    private List<int> pausedVideoDownloads;
    /// <summary>
    /// Each init timestamp stays null unless its init step actually ran, so CheckPreparedTimeout
    /// only times parts that were started.
    /// </summary>
    private TimeSpan? startInitVideoTimestamp;
    private TimeSpan? startInitARTimestamp;
    private TimeSpan? startInitMapTimestamp;
    /// <summary>
    /// One-shot flag for the 20-second fallback in UpdatePrepared that deletes a downloaded video
    /// that will not load and switches to streaming.
    /// </summary>
    private bool downloadedVideoFailCheckDone;
    /// <summary>
    /// These two flags make the Cancel and timeout callbacks fire at most once each, because
    /// UpdatePrepared runs every frame until IsPrepared is set.
    /// </summary>
    private bool isPrepareCancelled;
    private bool isPrepareTimedOut;

    public abstract RideScreenVariant RideScreenVariant { get; }
    public bool IsPrepared { get; private set; }
    private IActivityManager activityManager;
    private ITrainingActivityFactory trainingActivityFactory;
    private CancellationToken prepareCancellationToken;
    private Action<TrainingPreparedResult, TrainingScreen> prepareFinished;

    /// <summary>
    /// Focus mode turns off both video and map, so a focus-mode ride has neither and counts as
    /// prepared at once in CheckPrepared.
    /// </summary>
    public bool VideoAvailable => RouteData.HasVideo && !settings.FocusMode;
    public bool MapAvailable => !RouteData.IsVideoRoute && !settings.FocusMode;
    public int LagsCount => trainingFrameRateMonitoring?.LagsCount ?? 0;
    protected IRouteVideoSelector routeVideoSelector;

    protected TimeSpan TryAutoStartDelay => TimeSpan.FromSeconds(3);

    //helpers 
    protected ARData ArData => settings?.ArData;
    protected RouteDetail RouteData => settings?.Route;
    protected virtual bool AllowsTrainingAutoStart => false;
    /// <summary>
    /// Sums the experience over all career sessions collected by AddCareerSession; with no sessions
    /// the result is 0.
    /// </summary>
    protected double ExperiencePedalling => trainingCareerSessions.Count <= 0 ? 0 : trainingCareerSessions.Sum(s => s.PedallingExperience);
    protected double ExperienceAchievements => trainingCareerSessions.Count <= 0 ? 0 : trainingCareerSessions.Sum(s => s.AchievementsExperience);
    protected UnitSystem UnitSystem => userProfileManager.GetUser().UnitSystem;
    /// <summary>
    /// Unity's overloaded null check also treats a destroyed RouteVideo as null here, so a
    /// destroyed player reads as not prepared.
    /// </summary>
    private bool IsVideoPrepared => video != null && video.Prepared;

    public TrainingARController ARController => trainingARController;
    public RidersUpdateResolver UpdateResolver => ridersUpdateResolver;
    public TrainingMapController MapController => trainingMapController;
    protected RideChatController rideChatController;
    protected IFeatureFlagManager featureFlagManager;

    private bool IsARPrepared => trainingARController != null && trainingARController.IsPrepared;
    private bool IsMapPrepared => trainingMapController != null && trainingMapController.IsPrepared;

    public virtual bool IsPaused => training?.IsPaused ?? false;
    protected virtual bool ShouldUpdateAnalyticsFpsCounter => training?.IsRunning ?? false;
    protected PerformanceTestMode PerformanceTestMode => userSettingsLocal?.PerformanceTestMode ?? PerformanceTestMode.None;
    protected bool IsPerformanceTestActive => PerformanceTestMode != PerformanceTestMode.None;

    /// <summary>
    /// Resolves the shared services from the IoC container and adds the backup and
    /// simulator-notification components. This must run before Initialize, which relies on every
    /// one of these fields.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        screen = gameObject.GetComponent<TrainingScreen>();

        appSettingsManager = IoC.Get<AppSettingsManager>();
        userSettingsManager = IoC.Get<IUserSettingsManager>();
        customizationManager = IoC.Get<IRideScreenCustomizationManager>();
        trainingManager = IoC.Get<TrainingManager>();
        routeVideoManager = IoC.Get<RouteVideoManager>();
        careerManager = IoC.Get<CareerManager>();
        weeklyGoalManager = IoC.Get<WeeklyGoalManager>();
        analyticEventManager = IoC.Get<IAnalyticEventManager>();
        signalRAppStateProvider = IoC.Get<ISignalRAppStateProvider>();
        takeSnapshotManager = IoC.Get<ITakeSnapshotsManager>();
        snapshotManager = IoC.Get<ISnapshotManager>();

        videoPlayerUsedEventDataCollector = new BasicVideoPlayerUsedEventDataCollector(analyticEventManager);
        reverseTrialManager = IoC.Get<ReverseTrialManager>();
        kudosManager = IoC.Get<KudosManager>();

        activityManager = IoC.Get<IActivityManager>();
        trainingActivityFactory = IoC.Get<ITrainingActivityFactory>();
        personalRecordsManager = IoC.Get<IPersonalRecordsManager>();
        featureFlagManager = IoC.Get<IFeatureFlagManager>();
        routeVideoSelector = IoC.Get<IRouteVideoSelector>();
        userProfileManager = IoC.Get<IUserProfileManager>();
        trainingFrameRateMonitoring = IoC.Get<ITrainingFrameRateMonitoring>();
        performanceAnalyticsManager = IoC.Get<IPerformanceAnalyticsManager>();
        backupController = gameObject.AddComponent<ActivityBackupController>();
        gameObject.AddComponent<SimulatorNotificationController>();
    }

    /// <summary>
    /// The order matters: InitTraining must create training before the video, AR, braking,
    /// drafting, snapshot and reverse-trial setup read it, and InitVideo must run before InitAR and
    /// InitBrakingController, which return early when video is null. Video routes get video, AR,
    /// braking and drafting; other routes get only the map.
    /// </summary>
    public virtual void Initialize(TrainingScreenSettings screenSettings, CancellationToken ct,
        Action<TrainingPreparedResult, TrainingScreen> prepareFinishedCallback)
    {
        settings = screenSettings;
        prepareFinished = prepareFinishedCallback;
        prepareCancellationToken = ct;

        userSettingsLocal = userSettingsManager.GetLocalSettings();
        userSettingsRemote = userSettingsManager.GetRemoteSettings();
        trajectory = RouteUtils.TrajectoryForRoute(settings.Route);

        ridersUpdateResolver = new RidersUpdateResolver(settings);


        // Background route-video downloads are paused for the whole ride and resumed in Close.
        PauseVideoDownloads();
        InitTraining();
        InitAnalytics();
        InitMovingChecker();

        if (settings.Route.IsVideoRoute)
        {
            InitVideo();
            InitAR();
            InitBrakingController();
            InitDraftingController();
        }
        else
        {
            InitMap();
        }

        InitTestRidersController();

        screenshotMaker = gameObject.AddComponent<ScreenshotMaker>();
        takeSnapshotManager.SetNewSession(settings.SessionId, training, screenshotMaker, trainingARController, settings.ActivityTrainingType);

        reverseTrialController = gameObject.AddComponent<ReverseTrialController>();
        // The cast gives null when the training is not a real-rider training, and
        // ReverseTrialController receives that null.
        reverseTrialController.Init(reverseTrialManager, settings, training as IRealRiderTraining<BaseRouteRider>);
        reverseTrialController.OnTrialExceededAction = OnReverseTrialExceeded; 

        if (GraphicsQualityController.SharedInstance)
        {
            GraphicsQualityController.SharedInstance.StartTraining(settings.Route.IsVideoRoute);
        }

        if (training != null)
        {

            // Removed again in DoFinishTraining, so state changes stop reaching the companion-app
            // state provider once the training has finished.
            training.StateChanged += OnTrainingStateChanged;
        }

        InitTrainingAsyncDataProvider();
        UpdateShiftingControlsVisibility();
        InitRideChatController();
        TryAddInputControllerListeners();
    }

    /// <summary>
    /// Destroys the video, AR and map GameObjects created during init, resumes the paused
    /// downloads, pops the screen stack back to this screen and closes it. Ride chat is ended
    /// without waiting, so Close returns before the chat has left.
    /// </summary>
    public virtual void Close()
    {
        if (video != null)
            Destroy(video.gameObject);
        if (trainingARController != null)
            Destroy(trainingARController.gameObject);
        if (trainingMapController != null)
            Destroy(trainingMapController.gameObject);

        ResumeVideoDownloads();
        Screens.PopTo(screen);
        screen.Close();

        rideChatController?.EndAsync().AsyncCall();
    }

    public IGraphicsQualityStatus GetGraphicsQualityStatus()
    {
        return GraphicsQualityController.SharedInstance;
    }
    public TrainingAnalyticsFpsData GetTrainingFpsData()
    {
        // analyticsFpsCounter is created in InitAnalytics during Initialize, so this must not be
        // called earlier.
        return analyticsFpsCounter.Create();
    }
    
    public virtual void ShowRideAlert(RideAlertData data)
    {

    }

    public void SetDashboardLoadingTimestamps(TimeSpan dashboardLoadingStartTimestamp,
        TimeSpan dashboardLoadingEndTimestamp)
    {
        screenLoadingStartTimeStamp = dashboardLoadingEndTimestamp;
        var dashboardInitDuration = dashboardLoadingEndTimestamp.Subtract(dashboardLoadingStartTimestamp);

       Log
            .ForInfoEvent()
            .Message("training screen initialization -> dashboardInitDuration: {Duration}", dashboardInitDuration)
            .WithDuration(dashboardInitDuration)
            .Log();
    }

    /// <summary>
    /// Per-frame driver. Motion is checked first so that the later steps and subclass code in this
    /// frame see the current activity state. Preparation is polled in UpdatePrepared, and the
    /// max-duration check may finish and close the ride, so the app-state update at the end can run
    /// after Close has been called.
    /// </summary>
    protected virtual void Update()
    {
        if (!videoLoadingTimeSet)
        {
            // This is true when there is no video or the video is prepared. Focus-mode and map
            // rides therefore log their load duration on the first frame.
            if ((video != null && video.Prepared) || video == null)
            {
                var rideScreenInitDuration = Clock.Now.Subtract(screenLoadingStartTimeStamp);

                Log
                    .ForInfoEvent()
                    .Message("training screen initialization info saved -> rideScreenInitDuration: {Duration}", rideScreenInitDuration)
                    .WithDuration(rideScreenInitDuration)
                    .Log();

                videoLoadingTimeSet = true;
            }
        }

        motionChecker?.CheckActivity();

        UpdateTestRiders();
        UpdateDrafting();
        UpdateTelemetry();
        UpdatePrepared();
        TrySetPerformanceTestMetadata();

        takeSnapshotManager.TryTakeAutoSnapshot();
        //close training when over max duration limit
        CheckMaxTrainingDurationAndClose();

        signalRAppStateProvider?.UpdateTrainingRideData(this.training, this.ridersUpdateResolver.SortedRiders);
    }
    
    /// <summary>
    /// shouldEndCompAppTrainingSession stays true on every early exit and becomes false only after
    /// the summary screen is pushed. If the activity cannot be created, nothing is uploaded and no
    /// summary is shown. A validation failure returns without logging, while any other error is
    /// logged.
    /// </summary>
    protected void CompleteActivityProcess(ITraining trainingToComplete, bool skipSummaryScreen, out bool shouldEndCompAppTrainingSession)
    {
        shouldEndCompAppTrainingSession = true;
        
        ITrainingActivity activity;
        try
        {
            activity = trainingActivityFactory.CreateActivity(trainingToComplete);
            careerManager.SaveSession(trainingToComplete.CareerSession);
        }
        catch (Exception e)
        {
            if (e is not ActivityValidationException)
            {
                Log.Error(e, "Unexpected error when creating activity from training [TrainingType: {TrainingId}]",
                    trainingToComplete.TrainingType);
            }
            return;
        }
        
        // Snapshots are uploaded without the user choosing them only when the summary screen is
        // skipped, which is where the choice would happen, and the activity is in the Normal
        // phase.
        var uploadSnapshotsWithoutSelection = skipSummaryScreen && activity.ActivityPhase == ActivityPhase.Normal;

        // The upload runs without waiting, so the summary screen opens while the activity is still
        // uploading.
        RunActivityUpload(activity, uploadSnapshotsWithoutSelection).AsyncCall();
        
        if (skipSummaryScreen)
        {
            return;
        }
        
        var summaryViewModel = CreateSummary(activity);
        if (summaryViewModel == null)
        {
            return;
        }
        var summaryData = AppTrainingSessionSummaryDataFactory.CreateSummary(summaryViewModel);
        signalRAppStateProvider?.SetTrainingSessionSummary(summaryData, summaryViewModel.TrainingSessionId);

        var screen = UitkScreensManager.Instance.InstantiateScreen<ActivitySummaryScreen>();
        screen.Set(summaryViewModel, settings.FocusMode);
        // Outside exhibition mode the dashboard home tab is placed underneath first, so leaving
        // the summary returns there.
        if (!appSettingsManager.Load().ExhibitionMode)
            Screens.NavigateTo(new DashboardScreenAddress(DashboardScreenTab.HomeTab));
        Screens.Push(screen);

        shouldEndCompAppTrainingSession = false;

    }

    protected abstract ActivitySummaryViewModel CreateSummary(ITrainingActivity activity);

    protected abstract void InitTraining();

    protected abstract void InitMovingChecker();

    protected abstract void InitTestRidersController();

    /// <summary>
    /// Has no effect when the settings do not allow pausing; otherwise it switches between the
    /// paused and running states.
    /// </summary>
    public virtual void ToggleResumePlay()
    {
        if (!settings.CanPause())
            return;

        if (IsPaused)
            ResumeTraining();
        else
            PauseTraining();
    }

    protected abstract void OnMovingChanged(bool moving);

    protected virtual void HandleKudos()
    {
        if (kudosManager?.CanSendKudos ?? false)
            kudosManager.SendKudos(MPCommon.Messages.KudosType.Kudos);
    }

    protected virtual void HandleScreenshot()
    {
      
        Log.Debug("Screenshot action triggered on BaseTrainerScreenController");
        takeSnapshotManager.TakeManualSnapshotAsync().AsyncCall();
    }

    /// <summary>
    /// Picks the stream URLs and the starting track from the route's playable videos. With auto
    /// quality, every playable video is offered and the start index is 1, or 0 when only one
    /// exists: with 3 videos the index is 1. Otherwise the list for the saved quality is used, 720
    /// when none is saved, falling back to the first playable video if the list is empty, and
    /// starting at the last entry. The quality reported is that of the list's last entry.
    /// </summary>
    private void SetupVideoStreamUrl(AppSettingsData appSettingsData, out int quality)
    {
        var selection = routeVideoSelector.Select(settings.Route);
        if (!selection.HasPlayableVideo)
        {
            Log.Warn("No playable stream video found for the route! [Route: {Route}]", settings.Route.Id);
            // With no playable video, the player is left without a URL and quality 0 is reported
            // to analytics.
            quality = 0;
            return;
        }

        var selectedQuality = appSettingsData.VideoQuality > 0 ? appSettingsData.VideoQuality : 720;

        List<RouteVideoData> opticalFlowMaxCodedMagnitudeParams;
        int selectedIndex;

        if (appSettingsData.VideoAutoQuality)
        {
            opticalFlowMaxCodedMagnitudeParams = selection.PlayableVideos.ToList();
            selectedIndex = Math.Min(1, opticalFlowMaxCodedMagnitudeParams.Count - 1);
        }
        else
        {
            opticalFlowMaxCodedMagnitudeParams = selection.GetVideosUpTo(selectedQuality);
            if (opticalFlowMaxCodedMagnitudeParams.Count == 0)
            {
                opticalFlowMaxCodedMagnitudeParams.Add(selection.PlayableVideos[0]);
            }
            selectedIndex = opticalFlowMaxCodedMagnitudeParams.Count - 1;
        }

        quality = opticalFlowMaxCodedMagnitudeParams[^1].Quality;
        var urls = opticalFlowMaxCodedMagnitudeParams.Select(v => v.Url).ToList();

        // Generation, FPS, shader variant and optical-flow magnitudes are set before SetVideoUrl
        // so that the player opens the stream with the matching settings. The FPS is taken from
        // the starting track.
        video.VideoGeneration = selection.Generation;
        video.VideoFps = opticalFlowMaxCodedMagnitudeParams[selectedIndex].Fps;
        video.SetShaderVariantForGeneration(selection.Generation);
        video.SetPolarMaxMagnitudes(opticalFlowMaxCodedMagnitudeParams.Select(v => v.OpticalFlowMaxCodedMagnitude).ToList());
        video.SetVideoUrl(urls, selectedIndex, VideoSource.Stream);

        Log.Info("Setup video player videourl: {Uri}", string.Join(", ", urls));
        // Not awaited, so the header lookup never delays video setup.
        LogVideoHttpResponseHeaders(urls).AsyncCall();
    }

    /// <summary>
    /// Retrieves HTTP response headers of video URLs and stores their CDN cache status and storage class.
    /// </summary>
    /// <param name="urls">List of video URLs to check headers for (typically CDN URLs)</param>
    /// <param name="ct">Cancellation token for async operation</param>
    /// <remarks>
    /// This method performs HEAD requests to video URLs to:
    /// - Extract X-Cache-Status header to determine if video is cached or served from origin
    /// - Extract x-goog-storage-class header to determine the storage class of the video
    /// </remarks>
    private async Task LogVideoHttpResponseHeaders(List<string> urls, CancellationToken ct = default)
    {
        try
        {
            if (urls == null || urls.Count == 0)
            {
                return;
            }

            var httpRequestManager = IoC.Get<IHttpRequestManager>();
            var responses = new List<(string Url, HttpResponseMessage Response)>();

            // Send all HTTP HEAD requests and collect responses
            foreach (var url in urls)
            {
                var request = new HttpRequestMessage(HttpMethod.Head, url);
                var operation = new HttpRequestOperation(request, HttpCompletionOption.ResponseHeadersRead, ct);
                var response = await httpRequestManager.AddOperation(operation, QueueId.Videos).ConfigureAwait(false);
                responses.Add((url, response));
            }

            // Process all collected responses and store header values
            foreach (var (url, response) in responses)
            {
                string xCacheStatus = null;
                if (response.Headers.TryGetValues("X-Cache-Status", out var xCacheValues))
                {
                    xCacheStatus = string.Join(",", xCacheValues);
                }

                string storageClass = null;
                if (response.Headers.TryGetValues("x-goog-storage-class", out var storageClassValues))
                {
                    storageClass = string.Join(",", storageClassValues);
                }

                SXPlayer.MediaCdnCacheStatus[url] = xCacheStatus;
                SXPlayer.MediaCdnStorageClass[url] = storageClass;
            }
            
        }
        catch (Exception ex)
        {
            // Clean up all URLs on error
            foreach (var url in urls)
            {
                SXPlayer.MediaCdnCacheStatus.Remove(url);
                SXPlayer.MediaCdnStorageClass.Remove(url);
            }
            Log.Warn("Video HTTP response headers check failed: {Message}", ex.Message);
        }
    }

    protected virtual bool AreShiftingButtonsEnabled(BikeDeviceSet deviceSet)
    {
        var shiftingAdapter = deviceSet?.ShiftingAdapter;
        // All three conditions must hold: a shifting adapter exists, it offers shift control, and
        // the user enabled on-screen virtual shifting.
        return shiftingAdapter != null && shiftingAdapter.ShiftingControlAvailable && userSettingsLocal.OnScreenVirtualShiftingEnabled;
    }

    /// <summary>
    /// A downloaded file is used only when both the file and its info exist. A file without info is
    /// deleted and the video is streamed instead. The init timestamp set here starts both the
    /// 40-second prepare timeout and the 20-second downloaded-file fallback in UpdatePrepared.
    /// </summary>
    protected virtual void InitVideo()
    {
        if (!VideoAvailable)
            return;
        startInitVideoTimestamp = Clock.Now;
        var videoGO = new GameObject("Video") { layer = 9 };
        var appSettings = appSettingsManager.Load();

        video = videoGO.AddComponent<RouteVideo>();
        video.SetVideoPoints(settings.Route.VideoPoints);

        var fileIsDownloaded = routeVideoManager.ContainsVideoFile(settings.Route.Id);
        var videoInfo = routeVideoManager.GetVideoInfo(settings.Route.Id);
        var hasVideoFileAndInfo = fileIsDownloaded && videoInfo != null;

        var quality = 0;

        if (hasVideoFileAndInfo)
        {

            var uri = routeVideoManager.GetVideoFilePath(settings.Route.Id);
            video.VideoGeneration = videoInfo.Generation;
            video.VideoFps = videoInfo.Fps;
            video.SetShaderVariantForGeneration(videoInfo.Generation);
            // A local file has one track, so a single magnitude is passed, while the stream path
            // passes one per URL.
            video.SetPolarMaxMagnitudes(new List<double?> { videoInfo.OpticalFlowMaxCodedMagnitude });
            video.SetVideoUrl(uri, VideoSource.File);
            quality = videoInfo.Quality;
            Log.Info("Setup video player videourl: {Uri} quality: {Quality}", uri, videoInfo.Quality);

        }
        else
        {
            if (fileIsDownloaded && videoInfo == null)
            {
                Log.Warn("Video file downloaded but its video info file not exist!");
                routeVideoManager.DeleteVideo(settings.Route.Id);
            }

            SetupVideoStreamUrl(appSettings, out quality);
        }
        
        trainingFrameRateMonitoring.VideoIsDownloaded = hasVideoFileAndInfo;
        videoPlayerUsedEventDataCollector
            .WithRoutId(settings.Route.Id)
            .WithVideoQuality(quality)
            .WithDownloadedVideo(hasVideoFileAndInfo)
            .SendAsync()
            .AsyncCall();
    }

    /// <summary>
    /// Map routes only. The error callback ends preparation at once with MapError instead of
    /// waiting for the map timeout.
    /// </summary>
    protected virtual void InitMap()
    {
        if (!MapAvailable)
            return;

        startInitMapTimestamp = Clock.Now;
        var go = new GameObject("Map");
        trainingMapController = go.AddComponent<TrainingMapController>();
        trainingMapController.Initialize(
            settings.Route.Geometry,
            () =>
            {
                prepareFinished?.Invoke(TrainingPreparedResult.MapError, screen);
            },
            RideScreenVariant);
    }

    /// <summary>
    /// Needs both video and AR data, because braking uses the AR route curvature with the video's
    /// sync source. It is attached only to the main rider of a real-rider training.
    /// </summary>
    private void InitBrakingController()
    {
        if (video == null || ArData == null)
            return;

        brakingController = new BrakingController(settings.ArRoute.TrajectoryCurvatures, video.VideoPlayerControl.VideoSyncSource);

        if (!(training is IRealRiderTraining<BaseRouteRider> { } realTraining))
            return;

        realTraining.MainRider.SetBrakingController(brakingController);
    }
    
    /// <summary>
    /// Depends on InitAR having created the AR controller, so Initialize calls it after InitAR.
    /// </summary>
    private void InitDraftingController()
    {
        if (trainingARController == null)
            return; 
        
        if (training is not IRealRiderTraining<BaseRouteRider> realTraining)
            return;
        
        draftingController = new DraftingController(realTraining.MainRider.Id, realTraining.MainRider.PhysicalModel);
        realTraining.MainRider.SetDraftingController(draftingController);
    }

    /// <summary>
    /// The controller is paused right after setup; starting it is left to the training flow. If
    /// setup throws, its GameObject is destroyed, the reference then reads as null under Unity's
    /// equality, CheckARPrepared stays false, and preparation ends through the AR timeout.
    /// </summary>
    protected virtual void InitAR()
    {
        if (video == null || ArData == null)
            return;
        try
        {
            startInitARTimestamp = Clock.Now;
            var go = new GameObject("AR") { layer = ARObject.Layer };
            trainingARController = go.AddComponent<TrainingARController>();
            trainingARController.Initialize(video, ArData, trajectory, settings.ArRoute, settings.Friends, RideScreenVariant);
            trainingARController.SetUpdateResolver(ridersUpdateResolver);
            trainingARController.AllowStartOrder = ridersUpdateResolver.AllowStartOrder;
            trainingARController.AllowPanorama = userSettingsManager.GetRemoteSettings().AllowPanorama;
            trainingARController.RiderCameraDistance = userSettingsManager.GetRemoteSettings().RiderCameraDistance;
            trainingARController.OtherRidersPowerUnit = customizationManager.GetNearbyRidersWidget(RideScreenVariant).IndicatorUnit;
            trainingARController.Pause();
        }
        catch (Exception e)
        {
            if (trainingARController != null)
                Destroy(trainingARController.gameObject);

            Log.Error(e, "Loading asset file failed: {Message}", e.Message);
        }
    }

    protected virtual void InitTrainingAsyncDataProvider()
    {
        trainingAsyncDataProvider = new TrainingAsyncDataProvider(settings, null);
    }

    /// <summary>
    /// Runs once per controller: later calls return early, and minors never get a ride chat.
    /// </summary>
    protected void InitRideChatController()
    {
        if (rideChatController != null) return;
        
        var user = userProfileManager.GetUser();
        if (user.IsMinor()) return;

        rideChatController = new RideChatController();
    }

    protected async Task JoinRideChatAsync(RideChatMode rideMode)
    {
        if (rideChatController == null) return;
        
        await rideChatController.Init(rideMode);
        rideChatController.SetTraining(training);
        
        // The room is the group ride if there is one, else the event, else the route id, so riders
        // in the same group ride or event share a room.
        var roomId = settings.GroupRide?.Id ?? settings.EventData?.Id ?? settings.Route.Id.ToString();
        await rideChatController.JoinRoom(roomId, new ChatHistoryOptions
        {
            MaxMessages = 10,
            OldestTimestamp = DateTimeOffset.UtcNow.AddMinutes(-5)
        });
        
    }

    /// <summary>
    /// Called every second by InvokeRepeating from OnPrepared. It keeps polling until the motion
    /// checker reports activity, then starts the ride. If the training is no longer prepared, it
    /// cancels its own repeat.
    /// </summary>
    protected virtual void TryAutoStartTraining()
    {
        //not initialized yet
        if (training == null)
            return;

        //training wasn't prepared normally, stop auto start
        if (!training.IsPrepared)
        {
            CancelInvoke(nameof(TryAutoStartTraining));
            return;
        }

        //not slowed down enough
        if (motionChecker is not { IsActive: true })
            return;

        StartTraining();
    }

    protected virtual void UpdateTelemetry()
    {
        if (video != null)
        {
            // Frame rate is measured only with a video, and readings are marked when this screen
            // is not on top.
            trainingFrameRateMonitoring.CheckFrameRate(video, !screen.IsOnTop); //should be measured here
        }

        if (analyticsFpsCounter != null)
        {
            analyticsFpsCounter.IsPaused = !ShouldUpdateAnalyticsFpsCounter;
        }

        GraphicsQualityController.SharedInstance.IsAutoQualityAnalyticsPaused = !ShouldUpdateAnalyticsFpsCounter;
    }

    /// <summary>
    /// Video routes with video available need both video and AR ready; every other case only needs
    /// the map. For example, a video route in focus mode has neither video nor map available, so
    /// CheckMapPrepared returns true at once.
    /// </summary>
    protected virtual bool CheckPrepared() => (!RouteData.IsVideoRoute || !VideoAvailable) ? CheckMapPrepared() : (CheckVideoPrepared() && CheckARPrepared());
    protected bool CheckVideoPrepared() => !VideoAvailable || IsVideoPrepared;
    protected bool CheckARPrepared() => ArData == null || IsARPrepared;
    protected bool CheckMapPrepared() => !MapAvailable || IsMapPrepared;

    /// <summary>
    /// True as soon as any started part has gone past its 40-second limit, counted from its own
    /// init timestamp.
    /// </summary>
    protected virtual bool CheckPreparedTimeout()
    {
        if (startInitVideoTimestamp != null && Clock.SecondsSince(startInitVideoTimestamp.Value) > PrepareVideoTimeout)
        {
            return true;
        }

        if (startInitARTimestamp != null && Clock.SecondsSince(startInitARTimestamp.Value) > PrepareARTimeout)
        {
            return true;
        }

        if (startInitMapTimestamp != null && Clock.SecondsSince(startInitMapTimestamp.Value) > PrepareMapTimeout)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Auto start begins 3 seconds after preparation and then retries every second through
    /// TryAutoStartTraining.
    /// </summary>
    protected virtual void OnPrepared()
    {
        if (AllowsTrainingAutoStart)
            InvokeRepeating(nameof(TryAutoStartTraining), (float)TryAutoStartDelay.TotalSeconds, 1f);
    }

    /// <summary>
    /// StartTraining does nothing until the training exists and is prepared, so calls made during
    /// loading are dropped rather than queued.
    /// </summary>
    public void StartTraining()
    {
        if (training == null)
            return;

        if (!training.IsPrepared)
            return;

        DoStartTraining();
    }

    protected virtual void DoStartTraining()
    {
        // The IsMonitoring check keeps a second StartTraining call from starting monitoring twice.
        if (backupController != null && !backupController.IsMonitoring)
        {
            backupController.StartMonitoring(training);
        }
    }

    public virtual void PauseTraining()
    {
        if (training == null || IsPaused)
            return;

        DoPauseTraining();
    }

    protected virtual void DoPauseTraining()
    {
        // The playback helper is paused only when the training accepted the pause, so video and
        // training stay in step.
        if (!training.Pause())
            return;

        playbackHelper?.Pause();
    }

    /// <summary>
    /// Refused when the reverse trial no longer allows riding. A successful resume clears both
    /// auto-pause flags and resets the motion checker, so the auto-pause check begins again from
    /// this resume.
    /// </summary>
    public virtual void ResumeTraining()
    {
        if (!reverseTrialManager.CanContinueRiding)
            return;

        if (training == null)
            return;

        if (!training.Resume())
            return;

        playbackHelper?.Resume();
        autoResume = false;
        autoPaused = false;
        motionChecker.Reset(true);

        DoResumeTraining();
    }

    protected virtual void DoResumeTraining()
    {
    }

    /// <summary>
    /// Subclass finish work runs only when the training accepted Finish; a training that is already
    /// finished, or one that refuses, skips it.
    /// </summary>
    public void FinishTraining()
    {
        if (training == null)
            return;

        if (!training.Finish())
            return;

        playbackHelper?.Pause();

        DoFinishTraining();

    }

    /// <summary>
    /// The performance test controller is destroyed and its field set to null, so
    /// TrySetPerformanceTestMetadata stops after monitoring ends.
    /// </summary>
    protected void EndFrameRateMonitoring()
    {
        if (video != null)
        {
            if(video.VideoPlayer != null && video.VideoPlayerControl != null)
            {
                trainingFrameRateMonitoring.Finish(video);
            }
            else
            {
                Log.Error("{Name} argument {Argument1} or {Argument2} exception", "TrainingFrameRateMonitoring", nameof(IVideoPlayer), nameof(video.VideoPlayerControl));
            }
        }

        if (performanceTestController != null)
        {
            Destroy(performanceTestController);
            performanceTestController = null;
        }
    }
    
    protected virtual void DoFinishTraining()
    {
        if (this.training != null)
        {
            this.training.StateChanged -= OnTrainingStateChanged;
        }

        if (backupController != null)
        {
            backupController.StopMonitoring();
        }
    }

    /// <summary>
    /// Pauses a running ride once motion stops. This applies when route auto-pause is on, and it
    /// always applies to free rides, workouts and hill intervals. autoPaused prevents a repeat
    /// pause, and autoResume marks that the pause came from here and not from the user.
    /// </summary>
    protected virtual void CheckAndPerformAutoPause()
    {
        if(!training.IsRunning)
            return;
        
        var enableAutoPause = userSettingsRemote.RouteAutoPause;
        var isFreeRideOrWorkout = training is FreeRideTraining or WorkoutTraining;
        var isHillIntervals = settings.ActivityTrainingType == ActivityTrainingType.HillIntervals;
        
        if ((enableAutoPause || isFreeRideOrWorkout || isHillIntervals) == false)
            return;

        if (autoPaused || motionChecker.IsActive)
            return;

        autoPaused = true;
        autoResume = true;
        PauseTraining();
    }

    private void CheckMaxTrainingDurationAndClose()
    {
        if (training == null)
            return;

        // The comparison is strict, so a ride exactly at the limit keeps going; it is finished and
        // closed on the first frame past it.
        if(training.Time <= maxTrainingDuration)
            return;

        FinishTraining();
        Close();
    }

    protected virtual void UpdateTestRiders()
    {
        testRidersController?.Update(userSettingsLocal);
    }

    /// <summary>
    /// Only streamed videos are reloaded, since a local file has no quality choice. The metadata
    /// flag is cleared so the performance test records the new player setup.
    /// </summary>
    protected virtual void OnVideoQualityChanged(VideoQualityChangedMessage message)
    {
        if (video != null && video.VideoSource == VideoSource.Stream)
        {
            var appSettings = appSettingsManager.Load();
            SetupVideoStreamUrl(appSettings, out _);
        }

        performanceTestMetadataSet = false;
    }

    protected virtual void OnVideoHWAccelerationChanged(VideoHWAccelerationChangedMessage message)
    {
        if (video == null)
            return;

        if (video.VideoPlayer is AvrPlayerApp avrPlayerApp)
        {
            var urls = video.SelectedVideoUrls;
            if(urls.IsNullOrEmpty())
            {
                return;
            }
            // The track currently in use is kept, so toggling hardware acceleration reopens the
            // same URLs at the same quality.
            var selectedIndex = avrPlayerApp.VideoOpenParameters.DefaultTrackIndex;
            avrPlayerApp.UseHardwareAcceleration = message.IsOn;
            video.SetVideoUrl(urls, selectedIndex, video.SelectedVideoSource);
            Log.Info("Setup video player videourl: {Uri}, HW acceleration: {HWAcceleration}", string.Join(", ", urls), message.IsOn);
        }

        performanceTestMetadataSet = false;
    }

    private void InitAnalytics()
    {
        InitAnalyticsFpsCounter();
        InitAutoQualityAnalytics();
    }

    /// <summary>
    /// Runs each frame until the metadata has been stored once per video setup. It waits for a
    /// prepared player and control. Errors are logged and retried on the next frame, because the
    /// flag stays false.
    /// </summary>
    private void TrySetPerformanceTestMetadata()
    {
        if (performanceTestController == null || performanceTestMetadataSet)
        {
            return;
        }

        try
        {
            if (!IsVideoPrepared || video.VideoPlayer == null || video.VideoPlayerControl == null)
            {
                return;
            }

            var metadata = video.VideoPlayer.GetLogMetadata();
            performanceTestController?.SetPerformanceTestVideoPlayerMetadata(metadata);
            performanceTestMetadataSet = true;
        }
        catch (Exception ex)
        {
            Log.Warn(ex, "Error while setting video player logging metadata.");
        }
    }

    private void InitAnalyticsFpsCounter()
    {
        analyticsFpsCounter = gameObject.AddComponent<TrainingAnalyticsFpsCounter>();
    }
    
    private void InitAutoQualityAnalytics()
    {
        GraphicsQualityController.SharedInstance.StartAnalyzingAutoQuality();
    }

    private void PauseVideoDownloads()
    {
        pausedVideoDownloads = routeVideoManager.PauseAllVideoDownloads();
    }

    private void ResumeVideoDownloads()
    {
        if (pausedVideoDownloads.IsNullOrEmpty())
            return;

        Log.Info("{MethodName}: {PausedVideoDownloads}", nameof(ResumeVideoDownloads), pausedVideoDownloads);

        foreach (var pausedDownload in pausedVideoDownloads)
        {
            routeVideoManager.ResumeVideoDownloadAsync(pausedDownload);
        }
    }

    /// <summary>
    /// Checked in order: ready, cancelled, timed out, then the downloaded-file fallback. The first
    /// match wins, and ready is tested first, so a part that becomes ready on the same frame as a
    /// timeout still reports Success.
    /// </summary>
    private void UpdatePrepared()
    {
        if (IsPrepared)
            return;

        if (CheckPrepared())
        {
            IsPrepared = true;
            OnPrepared();
            prepareFinished?.Invoke(TrainingPreparedResult.Success,screen);
        }
        else if (!isPrepareCancelled && prepareCancellationToken.IsCancellationRequested)
        {
            isPrepareCancelled = true;
            prepareFinished?.Invoke(TrainingPreparedResult.Cancel, screen);
        }
        else if (!isPrepareTimedOut && CheckPreparedTimeout())
        {
            isPrepareTimedOut = true;
            // On video routes the video is blamed before the AR. If both are ready but the timeout
            // still fired, no callback is sent.
            if (RouteData.IsVideoRoute)
            {
                if (!CheckVideoPrepared())
                {
                    prepareFinished?.Invoke(TrainingPreparedResult.VideoTimeout, screen);
                }
                else if (!CheckARPrepared())
                {
                    prepareFinished?.Invoke(TrainingPreparedResult.ARTimeout, screen);
                }
            }
            else
            {
                if (!CheckMapPrepared())
                {
                    prepareFinished?.Invoke(TrainingPreparedResult.MapTimeout, screen);
                }
            }
        }
        else if (VideoAvailable && !IsVideoPrepared && !downloadedVideoFailCheckDone && startInitVideoTimestamp != null && Clock.SecondsSince(startInitVideoTimestamp.Value) > 20)
        {
            downloadedVideoFailCheckDone = true;
            if (routeVideoManager.ContainsVideoFile(settings.Route.Id))
            {
                Log.Warn("Video loading timeout for downaloded video. Deleteing video and try stream");
                routeVideoManager.DeleteVideo(settings.Route.Id);
                new Toast(I18n.Training.Get("downloadedVideoPlaybackFailed"), ToastStyle.Warning)
                    .Show();

                var appSettings = appSettingsManager.Load();
                startInitVideoTimestamp = Clock.Now;

                SetupVideoStreamUrl(appSettings, out _);
            }
        }
    }

    /// <summary>
    /// Returns true only when the dialog was shown; in that case actionAfterDialogClosing runs from
    /// the chosen button and not right away. FTP tests and non-real-rider trainings never show it.
    /// </summary>
    protected bool TryShowNewFtpDialog(Action actionAfterDialogClosing)
    {

        if (training is not IRealRiderTraining<BaseRouteRider> realTraining)
            return false;

        if (training is WorkoutTraining { Workout: { IsFtpTest: true } })
        {
            return false;
        }

        var currentFTP = realTraining.MainRider.Ftp;
        var newFTP = realTraining.MainRider.EstimatedFtp;

        // Only whole watts are compared: a current FTP of 250.7 and an estimate of 250.9 both
        // become 250, so no dialog appears.
        if ((int)currentFTP >= (int)newFTP)
            return false;

        var autoEstimatedFtpMode = userProfileManager.GetUser().HasAutoEstimatedFtpSet;

        var analyticsEvent = analyticEventManager
            .CreateEventDataCollector<NewFtpEstimatedAnalyticsEventDataCollector>()
            .WithAutoEstimatedFtpMode(autoEstimatedFtpMode)
            .WithNewEstimatedFtp(newFTP)
            .WithCurrentFtp(currentFTP);

        // Auto-estimate users only confirm the change, with one OK button. Manual users choose
        // between saving the rounded new FTP and keeping the old one, and each button sends its
        // own analytics action.
        var newFtpDialog = autoEstimatedFtpMode
            ? new NewFtpDialog(newFTP, currentFTP, true, false,
                I18n.Get("NewFtpDialogTitle"), I18n.Get("NewFtpDialogSubtitleEstimatedFtpMode"),
                new NewFtpDialog.NewFtpDialogButtonSetting
                {
                    Text = I18n.Get("NewFtpDialogOKButton"),
                    Action = () =>
                    {
                        analyticsEvent.WithAction(NewFtpEstimatedAnalyticsActionType.AutoModeOk)
                            .SendAsync()
                            .AsyncCall();
                        actionAfterDialogClosing?.Invoke();
                    }
                })
            : new NewFtpDialog(newFTP, currentFTP, false, false,
                I18n.Get("NewFtpDialogTitle"), I18n.Get("NewFtpDialogSubtitleManualFtpMode"),
                new NewFtpDialog.NewFtpDialogButtonSetting
                {
                    Text = I18n.Get("NewFtpDialogUpdateFtpButton"),
                    Action = () =>
                    {
                        userProfileManager.SaveIf(u => u.WithFtp((int)newFTP).Done());
                        analyticsEvent.WithAction(NewFtpEstimatedAnalyticsActionType.ManualModeSave)
                            .SendAsync()
                            .AsyncCall();
                        actionAfterDialogClosing?.Invoke();
                    }
                },
                new NewFtpDialog.NewFtpDialogButtonSetting
                {
                    Text = I18n.Get("NewFtpDialogKeepFtpButton"), ClassName = "alternative", Action = () =>
                    {
                        analyticsEvent.WithAction(NewFtpEstimatedAnalyticsActionType.ManualModeDoNotSave)
                            .SendAsync()
                            .AsyncCall();
                        actionAfterDialogClosing?.Invoke();
                    }
                });

        // An open FTP dialog is hidden first, so only one is shown at a time.
        if (screen.CurrentDialog is NewFtpDialog)
        {
            Log.OncePerApp("NewFtpDialogReplacement")?.Error("NewFtpDialog is getting hidden by another NewFtpDialog");
            screen.HideCurrentDialog();
        }
        
        screen.ShowDialog(newFtpDialog);

        // In focus mode the dialog's parent container loses its classes and gets the
        // background-image class.
        if (settings.FocusMode)
        {
            var parent = newFtpDialog.Root.parent;
            parent?.ClearClassList();
            parent?.AddToClassList("background-image");
        }
        return true;
    }

    protected void AddCareerSession(ITraining training)
    {
        if (training.CareerSession != null)
        {
            trainingCareerSessions.Add(training.CareerSession);
        }
    }

    /// <summary>
    /// Any exception is logged as a warning and default(T) is returned, so callers must handle null
    /// or zero results.
    /// </summary>
    protected T TrySafeExecute<T>(Func<T> func, string errorMessage)
    {
        try
        {
            return func.Invoke();
        }
        catch (Exception ex)
        {
            Log.Warn(ex, errorMessage + " [Err: " + ex.Message + "]");
            return default;
        }
    }

    protected virtual void OnReverseTrialExceeded()
    {

    }

    protected virtual void TriggerLevelUpNotification(CareerLevelChange levelChangedInfo)
    {
        if (levelChangedInfo == null)
        {
            return;
        }

        var newLevelIndex = levelChangedInfo.NewLevelIndex;
        var newLevel = careerManager.GetLeveViewModelByIndex(newLevelIndex);
        // Both a -1 index and a missing level view model stop the alert.
        if (newLevelIndex == -1 || newLevel == null)
        {
            return;
        }

        ShowRideAlert(RideAlertData.LevelReached(newLevel));
    }

    /// <summary>
    /// The video event is sent before the activity event, and the second send waits for the first
    /// to finish.
    /// </summary>
    protected async Task SendPerformanceAnalyticEventsAsync()
    {
        await performanceAnalyticsManager.SendVideoPerformanceAnalyticsAsync(trainingFrameRateMonitoring, video, settings.SessionId);
        await performanceAnalyticsManager.SendActivityPerformanceEventAsync(trainingFrameRateMonitoring, this, settings.SessionId);
    }

    protected virtual void TriggerAchievementCompletedNotification(CareerAchievementData achievement)
    {
        if (achievement == null)
        {
            return;
        }

        ShowRideAlert(RideAlertData.AchievementComplete(achievement));
    }

    protected void OnTrainingStateChanged(ITraining changedTraining)
    {
        signalRAppStateProvider?.SetTrainingSessionState(changedTraining);

        SendVirtualGearStateToCompApp();
    }
    
    /// <summary>
    /// CancellationToken.None lets the upload go on after the screen closes. Snapshots are saved
    /// only when the activity got a server id and the caller asked for an upload without the user
    /// choosing.
    /// </summary>
    private async Task RunActivityUpload(ITrainingActivity activity, bool uploadSnapshotsWithoutSelection)
    {
        var serverId = await activityManager.UploadActivityAsync(activity, CancellationToken.None);
        if (!uploadSnapshotsWithoutSelection)
        {
            return;
        }

        if (serverId == null)
        {
            Log.Warn("ServerId is null, skipping snapshot upload.");
            return;
        }

        var snapshots = await snapshotManager.GetUploadedSnapshots(activity.TrainingSessionId);
        var persistMediaActivityInfo = new PersistMediaActivityInfo(serverId, activity.LocalId, activity.TrainingSessionId, snapshots.SelectedMedia.ToList());
        await snapshotManager.PersistSelectedSnapshots(persistMediaActivityInfo);
    }

    /// <summary>
    /// A network disconnect within 30 seconds of the last one shown is ignored, and the time is
    /// updated only when a message is shown. For example, disconnects at 0, 20 and 40 seconds show
    /// messages at 0 and 40. In competitive mode an old-client refusal shows the update dialog
    /// instead of a message.
    /// </summary>
    protected void TryShowDisconnectUI(MPCommon.Model.ConnectionStateChangeEventArgs state)
    {
        switch (state.DisconnectedReason)
        {
            case MPCommon.Model.DisconnectedReasonType.ByNetwork when (DateTime.UtcNow.Subtract(lastNetworkDisconnectedTime).TotalSeconds <= 30):
                break;

            case MPCommon.Model.DisconnectedReasonType.ByNetwork:
                UIMpClientStateHelper.ShowMpClientStateMessage(state);
                lastNetworkDisconnectedTime = DateTime.UtcNow;
                break;

            case MPCommon.Model.DisconnectedReasonType.ServerRefusedOldClient:
                if (settings.IsCompetitiveMode())
                    (screen as RouteTrainingScreen)?.ShowUpdateRequiredDialog();
                else
                    UIMpClientStateHelper.ShowMpClientStateMessage(state);
                break;

            default:
                if (UIMpClientStateHelper.ShouldShowToastNotification(state))
                    UIMpClientStateHelper.ShowMpClientStateMessage(state);
                break;
        }
    }

    /// <summary>
    /// Each handler is removed before it is added, so calling this more than once leaves exactly
    /// one subscription; OnClose removes them.
    /// </summary>
    protected virtual void TryAddInputControllerListeners()
    {
        var instance = InputController.Instance;
        instance.Screenshot -= HandleScreenshot;
        instance.Screenshot += HandleScreenshot;
        
        instance.Kudos -= HandleKudos;
        instance.Kudos += HandleKudos;
    }

    public override void OnClose()
    {
        base.OnClose();

        var instance = InputController.Instance;
        instance.Screenshot -= HandleScreenshot;
        instance.Kudos -= HandleKudos;
    }

    protected virtual void OnDestroy()
    {
        if (GraphicsQualityController.SharedInstance)
        {
            GraphicsQualityController.SharedInstance.EndTraining();
        }
    }

    void IHandle<VideoQualityChangedMessage>.Handle(VideoQualityChangedMessage message)
    {
        OnVideoQualityChanged(message);
    }

    void IHandle<VideoHWAccelerationChangedMessage>.Handle(VideoHWAccelerationChangedMessage message)
    {
        OnVideoHWAccelerationChanged(message);
    }

    /// <summary>
    /// Stores the new local settings before refreshing the shifting controls, which read
    /// OnScreenVirtualShiftingEnabled from them.
    /// </summary>
    void IHandle<UserSettingsLocalChangedMessage>.Handle(UserSettingsLocalChangedMessage message)
    {
        userSettingsLocal = message.Data;
        UpdateShiftingControlsVisibility();
    }

    protected abstract void UpdateShiftingControlsVisibility();

    /// <summary>
    /// Nothing further happens on map rides, which have no AR controller. Values are written only
    /// when they changed.
    /// </summary>
    public virtual void Handle(UserSettingsRemoteChangedMessage message)
    {
        userSettingsRemote = message.Data;

        if (trainingARController == null)
            return;

        var otherRidersPowerUnit = customizationManager.GetNearbyRidersWidget(RideScreenVariant).IndicatorUnit;
        if (trainingARController.OtherRidersPowerUnit != otherRidersPowerUnit)
            trainingARController.OtherRidersPowerUnit = otherRidersPowerUnit;

        if (trainingARController.RiderCameraDistance != message.Data.RiderCameraDistance)
            trainingARController.RiderCameraDistance = message.Data.RiderCameraDistance;
    }

    protected abstract void UpdateDrafting();
    public abstract void HandleDecrease();
    public abstract void HandleIncrease();

    void IHandle<CareerLevelChangedMessage>.Handle(CareerLevelChangedMessage message)
    {
        TriggerLevelUpNotification(message.LevelChangeInfo);
        TriggerLevelUpSnapshot(message.LevelChangeInfo);
    }

    protected abstract Task TriggerLevelUpSnapshot(CareerLevelChange levelChangedInfo);

    void IHandle<CareerAchievementCompletedMessage>.Handle(CareerAchievementCompletedMessage message)
    {
        TriggerAchievementCompletedNotification(message?.Achievement);
    }

    void IHandle<CurrentGearChangedMessage>.Handle(CurrentGearChangedMessage message)
    {
        if (message == null)
            return;

        SendVirtualGearStateToCompApp();
    }

    void IHandle<DeviceSetDataChangedMessage>.Handle(DeviceSetDataChangedMessage message)
    {
        if (message == null)
            return;

        UpdateShiftingControlsVisibility();

        SendVirtualGearStateToCompApp();
        
        UIController.Instance.AppCommandDispatcher.Dispatch(new ShiftingStateCommand());
    }

    void IHandle<ShiftingStateMessage>.Handle(ShiftingStateMessage message)
    {
        if (message == null)
            return;

        UpdateShiftingControlsVisibility();

        SendVirtualGearStateToCompApp();
    }

    void IHandle<CompAppActionMessage<int>>.Handle(CompAppActionMessage<int> message)
    {
        HandleCompAppActionMessage(message);
    }

    /// <summary>
    /// Returns true when the gear request was handled, even if there is no shifting controller, so
    /// overrides can tell it was consumed.
    /// </summary>
    protected virtual bool HandleCompAppActionMessage(CompAppActionMessage<int> message)
    {
        if (message == null)
            return false;

        // This handles the case when CompApp sends a request to switch gears
        if (message.Action == CompAppIncomingActionType.SetGearIndex)
        {
            var shiftingController = training?.DeviceSet?.ShiftingController;

            if (shiftingController == null)
                return true;

            shiftingController.SetSequentialIndex(message.Data);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Sends the gear index and highest index only when a controller exists and the adapter allows
    /// shift control; otherwise virtual gears are switched off in the companion app. For example,
    /// 24 gears give a highest index of 23.
    /// </summary>
    protected virtual void SendVirtualGearStateToCompApp()
    {
        var controller = training?.DeviceSet?.ShiftingController;
        var adapter = training?.DeviceSet?.ShiftingAdapter;

        if (controller != null && adapter is { ShiftingControlAvailable: true })
        {
            signalRAppStateProvider?.SetCurrentVirtualGear(controller.SequentialIndex, controller.GearsCount - 1);
            return;
        }

        signalRAppStateProvider?.DisableVirtualGear();
    }
}
