/*
 * A plain bag of dependencies for building a training orchestrator. Each property is a settable
 * service or manager, and nothing here checks that any of them has been set. Several of them match
 * the types taken by the orchestrated controllers' constructors.
 */
using Sydenor.Backend.Activity.Delayed;
using Sydenor.Backend.CompApp;
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using Sydenor.Backend.Friend;
using Sydenor.Backend.Network.SignalR.Hubs.Chat;
using Sydenor.Backend.Recommendation;
using Sydenor.Backend.ProgressReport;
using Caliburn.Micro;
using MPCommon.Loggers;
using Sydenor.Backend.Activity;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Career;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Kudos;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Route.Video.Selection;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Snapshots;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Analytics;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.User;
using Sydenor.Backend.User.ReverseTrial;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Backend.WorkoutTutorial;
using Sydenor.UI.Snapshots;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.Training.Monitoring;
using PeldaRia.Analytics;
using PeldaRia.Configurations;

namespace Sydenor.UI.Training.OrchestratedTraining
{
    public class TrainingOrchestratorFactoryParams
    {
        public TrainingManager TrainingManager { get; set; }
        /// <summary>
        /// Its type matches the user settings manager taken by ArOrchestratedController, which
        /// reads AllowPanorama and RiderCameraDistance from the remote settings, and by
        /// EventFinishOrchestratedController.
        /// </summary>
        public IUserSettingsManager UserSettingsManager { get; set; }
        public DeviceSetManager DeviceSetManager { get; set; }
        public CareerManager CareerManager { get; set; }
        public ITrainingActivityFactory TrainingActivityFactory { get; set; }
        public IActivityManager ActivityManager { get; set; }
        public RatePerceivedEffortActivityManager PerceivedEffortActivityManager { get; set; }
        /// <summary>
        /// The same IEventAggregator type that ArOrchestratedController and
        /// GhostRidersOrchestratedController subscribe to in their constructors and unsubscribe
        /// from in Dispose.
        /// </summary>
        public IEventAggregator Messenger { get; set; }
        /// <summary>
        /// Its type matches the app-state provider passed on to EventFinishController.Initialize.
        /// </summary>
        public ISignalRAppStateProvider SignalRAppStateProvider { get; set; }
        public IRouteManager RouteManager { get; set; }
        public IFeatureFlagManager FeatureFlagManager { get; set; }
        public IMpLogger MpLogger { get; set; }
        public IMetricManager MetricManager { get; set; }
        public IAnalyticEventManager AnalyticEventManager { get; set; }
        /// <summary>
        /// Its type matches the logging manager whose FinishActivity
        /// AnalyticsOrchestratedController calls at training end.
        /// </summary>
        public ILoggingManager LoggingManager { get; set; }
        public IServerDateTimeProvider ServerDateTimeProvider { get; set; }
        public IAssetInstanceManager AssetInstanceManager { get; set; }
        public IAvatarInfoManager AvatarInfoManager { get; set; }
        public KudosManager KudosManager { get; set; }
        public RouteVideoManager RouteVideoManager { get; set; }
        public IRouteVideoSelector RouteVideoSelector { get; set; }
        public AppSettingsManager AppSettingsManager { get; set; }
        /// <summary>
        /// Its type matches the frame-rate monitor that AnalyticsOrchestratedController checks on
        /// each update, finishes at training end and reads LagsCount from.
        /// </summary>
        public ITrainingFrameRateMonitoring TrainingFrameRateMonitoring { get; set; }
        public ReverseTrialManager ReverseTrialManager { get; set; }
        public ISnapshotManager SnapshotManager { get; set; }
        public ITakeSnapshotsManager TakeSnapshotsManager { get; set; }
        public IBuildConfig BuildConfig { get; set; }
        /// <summary>
        /// Its type matches the manager that AnalyticsOrchestratedController uses to send the video
        /// and activity performance events.
        /// </summary>
        public IPerformanceAnalyticsManager PerformanceAnalyticsManager { get; set; }
        public ITrainingAnalyticsManager TrainingAnalyticsManager { get; set; }
        /// <summary>
        /// Its type matches the customization manager that ArOrchestratedController queries for the
        /// nearby-riders widget's power unit.
        /// </summary>
        public IRideScreenCustomizationManager CustomizationManager { get; set; }
        public IRideWorkoutTutorialManager RideWorkoutTutorialManager { get; set; }
        public IUserProfileManager UserProfileManager { get; set; }
        public DelayedActivityManager DelayedActivityManager { get; set; }
        public ICompAppDialogService CompAppDialogService { get; set; }
        public IShiftInputResolver ShiftInputResolver { get; set; }
        public IFriendManager FriendManager { get; set; }
        public ChatHub ChatHub { get; set; }
        public RecommendationManager RecommendationManager { get; set; }
        public IUserAvatarManager UserAvatarManager { get; set; }
        public IProgressReportCollector ProgressReportCollector { get; set; }
    }
}
