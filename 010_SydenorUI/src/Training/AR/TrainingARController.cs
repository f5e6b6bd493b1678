/*
 * Draws the AR layer over a training route video. It tracks the riders reported by a
 * RidersUpdateResolver and decides each frame which of them get a full animated model, a
 * lightweight lane object or nothing. It also places floating name labels over those riders. Awake
 * resolves the services from IoC, Initialize binds the route video, AR data and trajectory, and
 * SetUpdateResolver fills the riders dictionary. Update copies each rider's values into its scene
 * object, then recomputes visibility, lean, lighting and the panorama shot. LateUpdate positions
 * labels, two timers refresh label values and occlusion, and remote settings and kudos arrive as
 * event aggregator messages.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.ScreenSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using BelsadexForUnity;
using Sydenor.Backend;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.AR;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Kudos;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Snapshots;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using static Sydenor.UI.Common.Consts.Colors;
using static Sydenor.UI.Common.ScreenSystem.Scaler;
using Sydenor.UI.Sys.Video;
using Sydenor.UI.Training.AR.RiderTitle;
using Sydenor.UI.Training.RouteSegments;
using Sydenor.UI.Utils;
using PeldaRia.AR;
using PeldaRia.AR.Objects;
using PeldaRia.Assetbundles;
using PeldaRia.GeoMaths;
using PeldaRia.Maths;
using PeldaRia.UI;
using PeldaRia.UI.Animations;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.Rendering;
using ARObject = PeldaRia.AR.ARObject;
using Color = UnityEngine.Color;

namespace Sydenor.UI.Training.AR
{
    /// <summary>
    /// Every dictionary here is keyed by rider id. Several lookups use the indexer, so an id in
    /// riderLabelViews must also be present in riderObjects and riders, or the lookup throws.
    /// RemoveRider and UpdateRidersVisibility keep the three in step.
    /// </summary>
    public class TrainingARController : ARLaneObjectsController, IHandle<UserSettingsRemoteChangedMessage>,
        IHandle<KudosReceivedMessage>
    {
        /// <summary>
        /// Height of the label anchor above the rider object. UpdateRiderLabels multiplies it by
        /// Route.RiderScale and rotates it with the camera.
        /// </summary>
        public const float RiderLabelBottomHeight = 1.8f;
        public const float MaxValueViewVisibleDistance = 30f;
        /// <summary>
        /// A label switches off its kudos display beyond 30 from the viewing camera. It switches
        /// off its leader and route segment flags beyond MaxLeaderViewVisibleDistance, which is 70.
        /// </summary>
        public const float MaxKudosViewVisibleDistance = 30f;
        public const float MaxLeaderViewVisibleDistance = 70f;
        /// <summary>
        /// Shared cut-off. Labels farther than this from the camera are deactivated, title-only
        /// riders must be within it minus 5, the label raycasts use it as their range, and the
        /// label alpha fade ends at it.
        /// </summary>
        public const float MaximumVisibilityDistance = 200f;
        public const float StandingPedalingPowerThreshold = 1f;
        public const float LockIdleAnimationsInterval = 45f;

        /// <summary>
        /// UpdateBackLight blends these three colours by the lighting Temperature. Values below 0.5
        /// mix the first two and values from 0.5 up mix the last two.
        /// </summary>
        private static readonly Color Color2700k = new Color(1f, 0.654902f, 0.3411765f);
        private static readonly Color Color4200k = new Color(1f, 0.8844638f, 0.6392157f);
        private static readonly Color Color6000k = new Color(1f, 0.9529412f, 0.9372549f);

        /// <summary>
        /// Prefabs for the start and finish ground lines of route segments. Climb and rolling
        /// segments have their own pair, and every other segment type uses the sprint pair.
        /// </summary>
        private const string RrsSprintStartPrefabPath = "Models/RRS/pref_rrs_sprint_start";
        private const string RrsSprintFinishPrefabPath = "Models/RRS/pref_rrs_sprint_finish";
        private const string RrsClimbStartPrefabPath = "Models/RRS/pref_rrs_climb_start";
        private const string RrsClimbFinishPrefabPath = "Models/RRS/pref_rrs_climb_finish";
        private const string RrsRollingStartPrefabPath = "Models/RRS/pref_rrs_rolling_start";
        private const string RrsRollingFinishPrefabPath = "Models/RRS/pref_rrs_rolling_finish";
        
        /// <summary>
        /// Light found under the UIController. Start disables it while this controller's
        /// directional light is in use, and OnDestroy turns it back on.
        /// </summary>
        private Light uiLight;

        /// <summary>
        /// Scene object of the followed rider, set when CreateRiderModel or CreateRiderObject
        /// builds an object for the rider IsMainRider matches. DestroyRider clears it. It may be a
        /// full RiderRenderer or a plain ARLaneObject, so callers test the type before using
        /// renderer features.
        /// </summary>
        private ARLaneObject mainRiderObject;
        /// <summary>
        /// Every rider the resolver has reported, whether or not it has a scene object. The base
        /// riderObjects map holds only the riders currently near enough to be drawn.
        /// </summary>
        private readonly Dictionary<int, IRouteRider> riders = new Dictionary<int, IRouteRider>();
        private IReadOnlyList<FriendData> friends = new List<FriendData>();
        /// <summary>
        /// For each rider this holds either a RiderLabelPlaceholderView, created together with the
        /// rider object, or the RiderLabelView that replaces it once the label first passes the
        /// occlusion check.
        /// </summary>
        private readonly Dictionary<int, RiderLabelBase> riderLabelViews = new Dictionary<int, RiderLabelBase>();
        /// <summary>
        /// Rebuilt on every UpdateVisibleRiders call. UpdateRidersVisibility then creates, swaps or
        /// destroys scene objects to match it.
        /// </summary>
        private readonly Dictionary<int, VisibleRiderItem> visibleRiders = new Dictionary<int, VisibleRiderItem>();
        /// <summary>
        /// Ground-line objects created by SetRouteSegments. They are kept so that IsArObjectActive
        /// can hide them while route segments cannot be shown.
        /// </summary>
        private readonly HashSet<ARObject> routeSegmentsArObjects = new HashSet<ARObject>();

        /// <summary>
        /// Looked up on each label value refresh, so a change to the ride screen customization
        /// shows on the next refresh.
        /// </summary>
        private OtherRidersPowerUnit IndicatorUnit => rideScreenCustomizationManager.GetNearbyRidersWidget(rideScreenVariant).IndicatorUnit;
        private bool RouteSegmentsEnabled => routeSegmentsController?.CanShowRouteSegments ?? false;
        private bool RouteSegmentRidersEnabled => routeSegmentsController?.CanShowRouteSegmentRiders ?? false;

        public int VisibleModelsLimit { get; set; }

        public bool AutoPanoramaLoadingInProgress => loadingAutoPanorama != null;
        /// <summary>
        /// Titles may cover up to ten more riders than get a full model. With VisibleModelsLimit 8,
        /// visibleRiders can hold up to 18 entries, of which at most 8 show models.
        /// </summary>
        public int VisibleRiderTitlesLimit => VisibleModelsLimit + 10;

        public int VisibleModels { get; private set; }
        public bool OnlineRaceMode { get; set; }
        public ActivityTrainingType ActivityTrainingType { get; set; }
        public bool InWarmUp { get; set; }
        public RouteVideo RouteVideo { get; private set; }
        public RiderCameraDistance RiderCameraDistance { get; set; }
        public OtherRidersPowerUnit OtherRidersPowerUnit { get; set; }
        public bool AllowPanorama { get; set; }
        public bool RiderKudosEnabled => userSettingsManager.GetLocalSettings().KudosEnabled;
        public bool RiderLabelsEnabled { get; private set; }
        /// <summary>
        /// When non-null, this overrides the ride screen customization for label name visibility.
        /// When null, the customization decides.
        /// </summary>
        public bool? ForceRiderLabelsVisibility { get; private set; }
        public bool HasPanorama => panoramas.Count > 0;
        public string GroupLeaderFirebaseUid { get; set; }
        public bool LockIdleAnimations { get; set; }
        private Sydenor.Backend.AR.ARManager arManager;
        private UIController uiController;

        private readonly List<ARPanoramaData> panoramas = new List<ARPanoramaData>();
        private readonly List<ARPanoramaData> autoPanoramas = new List<ARPanoramaData>();
        private Vector3 panoCameraEulerAngles = Vector3.zero;
        private IUserSettingsManager userSettingsManager;
        private IRideScreenCustomizationManager rideScreenCustomizationManager;
        private IEventAggregator messenger;
        private IFeatureFlagManager featureFlagManager;

        protected IAssetInstanceManager assetManager;
        protected IAvatarInfoManager avatarInfoManager;
        protected ISnapshotManager SnapshotManager;
        /// <summary>
        /// The offset is kept in two places. The route's own offset is what the getter reports, and
        /// 0 without a route. The video player control's offset is also written by the setter when
        /// a route video and control are present.
        /// </summary>
        public int VideoFrameOffset
        {
            get => Route != null ? Route.VideoFrameOffset : 0;
            set
            {
                if (Route != null)
                {
                    Route.VideoFrameOffset = value;
                }

                if (RouteVideo != null && RouteVideo.VideoPlayerControl != null)
                {
                    RouteVideo.VideoPlayerControl.VideoFrameOffset = value;
                }
            }
        }

        private RouteSegmentsController routeSegmentsController;
        private ISignalRAppStateProvider signalRAppStateProvider;
        private RidersUpdateResolver updateResolver;
        private Light arLight;
        private bool forceUpdateReflections;
        private bool paused;

        private Trajectory trajectory;
        private AssetBundle downloadedPanoramaAsset;
        private QuaternionAnimation panoRatationAnim;
        private IRouteRider panoLastTarget;
        /// <summary>
        /// While a panorama is shown, the riders first chosen for it are frozen here so that the
        /// same group stays on screen. panoramaRidersPivotId holds the followed rider they were
        /// chosen for, or -1.
        /// </summary>
        private List<IRouteRider> panoramaRiders;
        private int panoramaRidersPivotId;
        private RideScreenVariant rideScreenVariant;
        /// <summary>
        /// Set during Update to the first rider found at the finish. Once set, later finishers do
        /// not replace it. It drives the win animation in online races.
        /// </summary>
        private IRouteRider firstRiderInFinish;

        /// <summary>
        /// Automatic panorama state. UpdatePanorama clears all of it at the start of each call, so
        /// AutoPanoramaLoadingInProgress reflects only what is set between those calls.
        /// </summary>
        private ARPanoramaData loadingAutoPanorama;
        private ARPanorama loadedAutoPanorama;
        private AssetBundle loadedAutoPanoramaAssetBundle;

        private Task<string> loadingAutoPanoramaTask;
        private AssetBundleCreateRequest autoPanoCreateRequest;
        private AssetBundleRequest autoPanoLoadRequest;
        private AssetBundle loadingAutoPanoAssetBundle;
        private Texture2D seletedPanoramaTexture;

        /// <summary>
        /// Number of frames before a panorama's visible window in which UpdatePanorama already
        /// selects the panorama and loads its texture.
        /// </summary>
        private const int PanoramaPreloadTime = 90;

        private void OnEnable()
        {

        }

        private void OnDisable()
        {

        }

        /// <summary>
        /// A depth of -1 makes Unity render PanoramaCamera before cameras with a higher depth. All
        /// services are resolved here, so Initialize, Update and the message handlers depend on
        /// Awake having run first.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            PanoramaCamera.depth = -1;

            uiController = FindFirstObjectByType<UIController>();
            uiLight = uiController.GetComponentInChildren<Light>();
            arManager = IoC.Get<Sydenor.Backend.AR.ARManager>();
            userSettingsManager = IoC.Get<IUserSettingsManager>();
            rideScreenCustomizationManager = IoC.Get<IRideScreenCustomizationManager>();
            messenger = IoC.Get<IEventAggregator>();
            featureFlagManager = IoC.Get<IFeatureFlagManager>();
            signalRAppStateProvider = IoC.Get<ISignalRAppStateProvider>();
            assetManager = IoC.Get<IAssetInstanceManager>();
            avatarInfoManager = IoC.Get<IAvatarInfoManager>();
            SnapshotManager = IoC.Get<ISnapshotManager>();

            gameObject.AddComponent<VisibleModelCountController>();
            
            // Message handlers run on the UI thread. OnDestroy removes this subscription.
            messenger.SubscribeBeginOnUIThread(this);
        }

        /// <summary>
        /// Must follow Awake, because it reads userSettingsManager and
        /// rideScreenCustomizationManager. arRoute is checked for null inside SetData rather than
        /// here, and friendData and rideScreenVariant are stored without checks.
        /// </summary>
        public void Initialize(RouteVideo routeVideo, ARData arData, Trajectory trajectory, ARRoute arRoute, IReadOnlyList<FriendData> friendData, RideScreenVariant rideScreenVariant)
        {
            if (routeVideo == null)
                throw new ArgumentNullException(nameof(routeVideo));

            if (arData == null)
                throw new ArgumentNullException(nameof(arData));

            if (trajectory == null)
                throw new ArgumentNullException(nameof(trajectory));

            // RouteVideo has to be assigned before SetData, which reads
            // RouteVideo.VideoPlayerControl.VideoSyncSource.
            RouteVideo = routeVideo;
            this.trajectory = trajectory;
            videoPlayer = RouteVideo.VideoPlayer;
            UnityCamera = RouteVideo.UnityCamera;
            friends = friendData;
            SetData(arData, arRoute);

            this.rideScreenVariant = rideScreenVariant;
            
            // Version 1 routes carry their own frame offset, which is pushed to the player
            // control. An AvrPlayerApp player first gets 2 through the VideoFrameOffset property,
            // and that property writes both Route and the control. Version 2 and later routes run
            // the control with an offset of 0.
            if (Route.Version <= 1) 
            {
                if (videoPlayer is global::PeldaRia.Video.SXPlayer.AvrPlayerApp)
                    VideoFrameOffset = 2;

                RouteVideo.VideoPlayerControl.VideoFrameOffset = Route.VideoFrameOffset;
            }
            else // V2 and higher
            {
                RouteVideo.VideoPlayerControl.VideoFrameOffset = 0;
            }

            // Initial value from the remote settings. Handle(UserSettingsRemoteChangedMessage)
            // replaces it when the settings change later.
            OvertakingThreshold = (float)userSettingsManager.GetRemoteSettings().OvertakingDistance;

            // ForceRiderLabelsVisibility is non-null here only if ForceUpdateRiderTitles ran
            // before Initialize.
            RiderLabelsEnabled = ForceRiderLabelsVisibility ?? rideScreenCustomizationManager.GetRiderLabels(rideScreenVariant).Visibility;

            assetManager.UpdateAssetsUnloadingStrategy();
        }

        protected override void Start()
        {
            base.Start();

            // Create AR light
            GameObject arLightGameObject = new GameObject("ARLight");
            // The light is parented to this controller, so it goes away with it. Its cullingMask
            // below restricts it to layer 9.
            arLightGameObject.layer = gameObject.layer;
            arLightGameObject.transform.SetParent(transform);

            arLight = arLightGameObject.AddComponent<Light>();
            arLight.type = LightType.Directional;
            arLight.transform.rotation = Quaternion.Euler(90, 0, 0);

            forceUpdateReflections = true;

            // iOS and tvOS get hard shadows at half strength, and other platforms get soft shadows
            // at full strength. UpdateBackLight replaces shadowStrength every frame with the
            // route's value.
            if (global::PeldaRia.Common.Platform.IsIos || global::PeldaRia.Common.Platform.IsTvOs)
            {
                arLight.shadows = LightShadows.Hard;
                arLight.shadowStrength = 0.5f;
            }
            else
            {
                arLight.shadows = LightShadows.Soft;
                arLight.shadowStrength = 1f;
            }

            arLight.cullingMask = 1 << 9;

            // The UI light stays off for as long as this controller exists. OnDestroy turns it
            // back on.
            if (uiLight != null)
            {
                uiLight.enabled = false;
            }

            // Label values refresh every 0.5 s and label occlusion every 1 s. Both timers start
            // immediately.
            InvokeRepeating(nameof(UpdateRiderTitlesValues), 0, 0.5f);
            InvokeRepeating(nameof(UpdateRiderTitlesVisibility), 0, 1f);
        }

        /// <summary>
        /// Called at the end of every UpdateBackLight. It bakes only while forceUpdateReflections
        /// is set and a ReflectionProbeUpdater instance exists.
        /// </summary>
        private void SetupReflections()
        {
            if (forceUpdateReflections)
            {
                if (ReflectionProbeUpdater.Instance)
                {
                    ReflectionProbeUpdater.Instance.Bake();
                }
            }
        }

        /// <summary>
        /// ReleaseAssetsOnDestroy is started without being awaited, and it waits until this object
        /// is reported destroyed before it unloads anything. Unload(true) also destroys the objects
        /// that were loaded from the panorama bundle. Detaching from the resolver stops its events
        /// from reaching this controller's dictionaries.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            messenger.Unsubscribe(this);
            ReleaseAssetsOnDestroy();

            if (downloadedPanoramaAsset != null)
            {
                downloadedPanoramaAsset.Unload(true);
            }

            UnsubscribeFromUpdateResolver();

            if (uiLight != null)
            {
                uiLight.enabled = true;
            }
        }

        protected override void OnLowMemoryWarning()
        {
            base.OnLowMemoryWarning();

            log.Info($"Number of created rider models on low memory warning: {VisibleModels}");
        }

        /// <summary>
        /// May be called once; a second call throws. Later switches between the priority list and
        /// the full rider list go through RefreshUpdateResolver.
        /// </summary>
        public void SetUpdateResolver(RidersUpdateResolver updateResolver)
        {
            if (this.updateResolver != null)
                throw new InvalidOperationException("Update resolver is already set.");

            this.updateResolver = updateResolver;

            RefreshUpdateResolver();
        }

        /// <summary>
        /// Rebuilds the rider set from scratch. All four handlers are detached first, so switching
        /// modes does not leave the other pair of events attached. Every known rider is then
        /// removed together with its object and label. Keys are copied with ToList because
        /// RemoveRider changes riders during the loop.
        /// </summary>
        public void RefreshUpdateResolver()
        {
            UnsubscribeFromUpdateResolver();

            foreach (var riderId in riders.Keys.ToList())
            {
                RemoveRider(riderId);
            }

            // CanUsePriorityRiders is read only at refresh time, so a change takes effect on the
            // next RefreshUpdateResolver. The current list is replayed through AddRider, and later
            // changes arrive through the events.
            if (updateResolver.CanUsePriorityRiders)
            {
                updateResolver.PriorityRiderAdded += RiderAdded;
                updateResolver.PriorityRiderRemoved += RiderRemoved;

                foreach (var rider in updateResolver.PriorityRiders)
                {
                    AddRider(rider);
                }
            }
            else
            {
                updateResolver.RiderAdded += RiderAdded;
                updateResolver.RiderRemoved += RiderRemoved;

                foreach (var rider in updateResolver.SortedRiders) {
                    AddRider(rider);
                }
            }
        }

        /// <summary>
        /// Does nothing when the controller is null or has no segments. routeSegmentsController
        /// then stays unset, so RouteSegmentsEnabled and RouteSegmentRidersEnabled report false.
        /// Each segment adds two ground lines, at its start and end distances, and each line is
        /// named with the segment id.
        /// </summary>
        public void SetRouteSegments(RouteSegmentsController segmentsController)
        {
            if (segmentsController == null || segmentsController.Segments.IsNullOrEmpty())
                return;

            routeSegmentsController = segmentsController;

            foreach (var routeSegment in routeSegmentsController.Segments)
            {
                if (routeSegment.Type == RouteSegmentType.Climb)
                {
                    routeSegmentsArObjects.Add(CreateRrsSegmentGroundLine(RrsClimbStartPrefabPath, (float)routeSegment.StartPointDistanceMeters, $"RRS_climb_start-{routeSegment.Id}"));
                    routeSegmentsArObjects.Add(CreateRrsSegmentGroundLine(RrsClimbFinishPrefabPath, (float)routeSegment.EndPointDistanceMeters, $"RRS_climb_finish-{routeSegment.Id}"));
                }
                else if (routeSegment.Type == RouteSegmentType.Rolling)
                {
                    routeSegmentsArObjects.Add(CreateRrsSegmentGroundLine(RrsRollingStartPrefabPath, (float)routeSegment.StartPointDistanceMeters, $"RRS_rolling_start-{routeSegment.Id}"));
                    routeSegmentsArObjects.Add(CreateRrsSegmentGroundLine(RrsRollingFinishPrefabPath, (float)routeSegment.EndPointDistanceMeters, $"RRS_rolling_finish-{routeSegment.Id}"));
                }
                else
                {
                    routeSegmentsArObjects.Add(CreateRrsSegmentGroundLine(RrsSprintStartPrefabPath, (float)routeSegment.StartPointDistanceMeters, $"RRS_sprint_start-{routeSegment.Id}"));
                    routeSegmentsArObjects.Add(CreateRrsSegmentGroundLine(RrsSprintFinishPrefabPath, (float)routeSegment.EndPointDistanceMeters, $"RRS_sprint_finish-{routeSegment.Id}"));
                }
            }
        }

        /// <summary>
        /// Runs from Initialize. SetArRoute is called first, and SetArObjects then reads Route and
        /// videoSync. Both panorama lists are sorted by frame, because UpdatePanorama takes the
        /// first panorama whose window contains the rider's frame.
        /// </summary>
        private void SetData(ARData arData, ARRoute arRoute)
        {
            if (arData == null)
                throw new ArgumentNullException(nameof(arData));

            if (arRoute == null)
                throw new ArgumentNullException(nameof(arRoute));

            SetArRoute(arRoute, RouteVideo.VideoPlayerControl.VideoSyncSource);
            SetArObjects(arData.Objects);

            if (arData.Panoramas != null)
            {
                panoramas.AddRange(arData.Panoramas.OrderBy(x => x.frame));
            }

            if (arData.Panoramas20 != null)
            {
                autoPanoramas.AddRange(arData.Panoramas20.OrderBy(x => x.frame));
            }
        }

        /// <summary>
        /// On routes below version 2, objects that are not chunk segments must lie between 0 and
        /// videoSync.LastDistance. Others are logged and skipped: with a LastDistance of 12000, an
        /// object at 12500 is dropped. Each kept object takes its own Frame when that is valid,
        /// otherwise the video frame at its distance, and staticObjects ends up sorted by frame.
        /// </summary>
        private void SetArObjects(ARObjectData[] objects)
        {
            if(objects == null)
                return;

            float videoLength = videoSync.LastDistance;

            foreach (var source in objects)
            {
                if (!source.IsChunkSegment() && Route.Version < 2)
                {
                    if (source.Distance < 0 || source.Distance > videoLength)
                    {
                        log.Info("AR object {ArName} has incorrectly defined distance {Distance}. " +
                                  "Distance should be in range 0 - {MaxDist}", source.ArName, source.Distance, videoLength);
                        continue;
                    }
                }

                string fileName = arManager.GetCustomModelFilePath(source.CustomUrl);
                float frame = source.IsFrameValid() ? source.Frame : RouteVideo.VideoPlayerControl.VideoSyncSource.GetVideoFrameAtDistance(source.Distance);

                staticObjects.Add(new StaticObject(source, fileName, frame));
            }

            staticObjects.Sort((x, y) => x.Frame.CompareTo(y.Frame));
        }

        /// <summary>
        /// Overridden with an empty body, so this class runs no camera setup of its own. The camera
        /// comes from RouteVideo.UnityCamera in Initialize.
        /// </summary>
        protected override void SetupCamera()
        {
        }

        /// <summary>
        /// Affects only riders that are not NetRider. Update copies this flag into their renderers
        /// each frame, while NetRider renderers follow the rider's own Paused status.
        /// </summary>
        public void Pause()
        {
            paused = true;
        }

        public void Resume()
        {
            paused = false;
        }

        /// <summary>
        /// Resets collision detection and sets speed to 0 on every lane object. Riders, labels and
        /// firstRiderInFinish keep their current state.
        /// </summary>
        public void RideAgain()
        {
            foreach (ARObject arObject in arObjects) {
                if (arObject is ARLaneObject laneObject) {
                    laneObject.ResetCollisionDetectionParameters();
                    laneObject.Speed = 0;
                }
            }
        }

        /// <summary>
        /// Has an effect only when the followed rider currently has a full RiderRenderer. A plain
        /// lane object, or no object at all, ignores the call.
        /// </summary>
        public void TriggerRouteSegmentCelebration(bool competitorBeaten)
        {
            if (mainRiderObject is not RiderRenderer riderRenderer)
                return;

            riderRenderer.TriggerLiveSegmentFinishAnimation(competitorBeaten);
        }

        /// <summary>
        /// First copies each tracked rider's values into its scene object, if it has one. Then it
        /// assigns the camera and offset properties, calls base.Update(), and finally updates
        /// visibility, lean, lighting and the panorama, in that order.
        /// </summary>
        protected override void Update()
        {
            if (mainRiderObject)
            {
                if (mainRiderObject is RiderRenderer riderRenderer)
                {
                    riderRenderer.Warmup = InWarmUp;
                }
            }

            foreach (var riderId in riders.Keys)
            {
                var rider = riders[riderId];

                // The first rider found at the finish is latched. When several riders reach it in
                // the same frame, the one met first while iterating riders wins.
                if (rider.IsAtFinish && firstRiderInFinish == null)
                {
                    firstRiderInFinish = rider;
                }

                if (riderObjects.TryGetValue(riderId, out var riderObject))
                {
                    var riderRenderer = riderObject as RiderRenderer;
                    if (riderRenderer != null)
                    {
                        if (rider is NetRider netRider)
                        {
                            // A NetRider's renderer follows the rider's reported status. Every
                            // other renderer follows Pause and Resume.
                            riderRenderer.Paused = netRider.Status == MPCommon.Messages.RiderStatus.Paused;
                        }
                        else
                        {
                            riderRenderer.Paused = paused;
                        }
                    }

                    riderObject.IsAtFinish = rider.IsAtFinish;
                    riderObject.Distance = (float)rider.LapDistance;
                    riderObject.RouteDistance = (float)rider.RouteDistance;
                    // The rider id itself is used as the start position.
                    riderObject.StartPosition = riderId;

                    // NaN readings count as 0, so no NaN reaches the object.
                    var speed = rider.GetCurrentValue(SydenorAttribute.Speed);
                    if (double.IsNaN(speed))
                        speed = 0;

                    riderObject.Speed = (float)speed;

                    if (riderRenderer != null)
                    {
                        var power = rider.GetCurrentValue(SydenorAttribute.Power);
                        if (double.IsNaN(power))
                            power = 0;

                        // A missing cadence becomes 80 while power is positive, and 0 otherwise. A
                        // reported cadence is raised to at least 40 when there is power and zeroed
                        // otherwise. For example, cadence 30 with power 150 gives 40, and cadence
                        // 90 with power 0 gives 0.
                        var cadence = rider.GetCurrentValue(SydenorAttribute.Cadence);
                        if (double.IsNaN(cadence))
                            cadence = power > 0 ? 80 : 0;
                        else if (cadence > 0 && power > 0)
                            cadence = Math.Max(40, cadence);
                        else
                            cadence = 0;

                        // Only the latched first finisher celebrates, and only in online race
                        // mode.
                        riderRenderer.WinAnimation = rider == firstRiderInFinish && OnlineRaceMode;
                        riderRenderer.Weight = (float)rider.Weight;
                        riderRenderer.Power = (float)power;
                        riderRenderer.Cadence = (float)cadence;
                        riderRenderer.Slope = (float)trajectory.GetSlope(rider.RouteDistance);
                        riderRenderer.IsBraking = rider.IsBraking;
                        
                        // Idle animations are never locked for renderers that IsInWarmup accepts,
                        // even while LockIdleAnimations is set.
                        riderRenderer.LockIdleAnimations = LockIdleAnimations && !IsInWarmup(riderRenderer);

                        // Each renderer keeps one of two shadow helpers: the basic shadow while
                        // Unity shadows are disabled, or the ambient one otherwise. When the
                        // quality setting changes, the old helper is destroyed and the other one
                        // is instantiated under the rider.
                        if (QualitySettings.shadows == ShadowQuality.Disable)
                        {
                            if (riderRenderer.BasicAoGameObject != null)
                            {
                                Destroy(riderRenderer.BasicAoGameObject);
                                riderRenderer.BasicAoGameObject = null;
                            }

                            if (riderRenderer.BasicShadowGameObject == null)
                            {
                                riderRenderer.BasicShadowGameObject = Instantiate(BikerBasicShadow, riderRenderer.transform);
                            }
                        }
                        else
                        {
                            if (riderRenderer.BasicShadowGameObject != null)
                            {
                                Destroy(riderRenderer.BasicShadowGameObject);
                                riderRenderer.BasicShadowGameObject = null;
                            }

                            if (riderRenderer.BasicAoGameObject == null)
                            {
                                riderRenderer.BasicAoGameObject = Instantiate(BikerAmbientShadow, riderRenderer.transform);
                            }
                        }
                    }
                }
            }

            // -1 when no rider is followed. These values are assigned before base.Update() runs.
            FollowedRiderId = RouteVideo?.Rider?.Id ?? -1;
            UpdateCameraFollowDistance();
            RouteVideo.VideoPlayerControl.Route = Route;
            RouteVideo.VideoPlayerControl.UpdateVideoPlaybackSpeed();
            ModelRouteDistanceOffset = RouteVideo.VideoPlayerControl.ModelRouteDistanceOffset;
            FrameIndexDistanceCorrection = RouteVideo.VideoPlayerControl.FrameIndexDistanceCorrection;

            base.Update();

            // Runs after base.Update(), so objects created or swapped here are set up for the next
            // frame.
            UpdateRidersVisibility();
            UpdateRidersLean();
            UpdateBackLight();
            UpdatePanorama();
        }

        /// <summary>
        /// Returns true during warm-up for the followed rider's renderer and for VirtualRider or
        /// GhostRider renderers. The id is found by scanning riderObjects. That lookup throws if
        /// the renderer is not registered or its id is missing from riders, and the catch turns
        /// either case into false.
        /// </summary>
        private bool IsInWarmup(RiderRenderer riderRenderer)
        {
            if (!InWarmUp)
                return false;

            if (mainRiderObject == riderRenderer)
                return true;

            try
            {
                int riderId = riderObjects.First(x => x.Value == riderRenderer).Key;
                IRouteRider rider = riders[riderId];

                if (rider is VirtualRider)
                    return true;

                if (rider is GhostRider)
                    return true;
            }
            catch (Exception)
            {
                // nothing here
            }

            return false;
        }

        /// <summary>
        /// Labels are positioned after Update, so they use the object positions left by this
        /// frame's Update.
        /// </summary>
        protected void LateUpdate()
        {
            UpdateRiderLabels();
        }

        protected override async Task<string> GetChunkSegmentFileAsync(string url, CancellationToken ct)
        {
            return await arManager.GetChunkSegmentFileAsync(url, ct);
        }

        /// <summary>
        /// Route segment ground lines are hidden whenever segments cannot be shown. For the
        /// followed rider, the object stays active while any panorama is shown, whatever the base
        /// says. Every other object takes the base result.
        /// </summary>
        protected override bool IsArObjectActive(ARObject arObject)
        {
            bool baseResult = base.IsArObjectActive(arObject);

            if (!RouteSegmentsEnabled && routeSegmentsArObjects.Contains(arObject))
                return false;

            if (arObject != mainRiderObject)
                return baseResult;

            if (SelectedPanorama != null)
                return true;

            // In free camera mode (cameraFollowDistance == 0) or rides preload (cameraDistanceError > 5) we want to display the main rider.

            if (RouteVideo.VideoPlayerControl.CameraFollowDistance <= 0)
                return baseResult && RouteVideo.VideoPlayerControl.CameraDistanceError > 5;

            return baseResult;
        }

        /// <summary>
        /// SnapshotManager.IsPanorama tracks whether a panorama is on screen.
        /// </summary>
        public override void ShowPanorama(ARPanorama panorama)
        {
            base.ShowPanorama(panorama);
            SnapshotManager.IsPanorama = true;
        }

        /// <summary>
        /// Each step checks for null, so this can be called when nothing is shown. It restores the
        /// video renderer, unloads the panorama bundle together with its loaded objects, and drops
        /// the texture, so the next panorama loads from scratch.
        /// </summary>
        public override void HidePanorama()
        {
            base.HidePanorama();
            SnapshotManager.IsPanorama = false;
            if (videoPlayer != null)
                videoPlayer.SetVideoRendererEnabled(true);

            if (downloadedPanoramaAsset != null)
            {
                downloadedPanoramaAsset.Unload(true);
                downloadedPanoramaAsset = null;
            }

            seletedPanoramaTexture = null;

        }

        private void UpdatePanorama()
        {
            // Any automatic panorama state is dropped on every call, and a loaded one is unloaded
            // and hidden. As a result, only panoramas from the panoramas list are handled below.
            if (loadingAutoPanorama != null)
            {
                loadingAutoPanoramaTask = null;
                autoPanoCreateRequest = null;
                autoPanoLoadRequest = null;
                loadingAutoPanorama = null;
                loadingAutoPanoAssetBundle = null;
            }

            if (loadedAutoPanorama != null)
            {
                loadedAutoPanorama = null;
                loadedAutoPanoramaAssetBundle.Unload(true);
                loadedAutoPanoramaAssetBundle = null;
                HidePanorama();
            }

            if (panoramas.Count <= 0)
                return;

            if (RouteVideo.Rider == null)
                return;

            // The local mainRiderObject is the followed rider's entry in riderObjects and shadows
            // the field. Without permission, or when that rider has no object, any panorama is
            // hidden.
            if (!AllowPanorama || !riderObjects.TryGetValue(RouteVideo.Rider.Id, out ARLaneObject mainRiderObject))
            {
                HidePanorama();
                return;
            }

            // A panorama qualifies from PanoramaPreloadTime frames before its rear edge until its
            // front edge. With frame 1000, visibilityRear 30 and visibilityFront 60, it is
            // selected while the rider's frame is between 880 and 1060.
            var selectedPanorama = panoramas.FirstOrDefault(x => x.frame - x.visibilityRear - PanoramaPreloadTime < mainRiderObject.Frame && x.frame + x.visibilityFront > mainRiderObject.Frame);

            // If nothing matches, or a panorama other than the displayed one matches, the
            // displayed one is hidden and the method returns. On the next call SelectedPanorama is
            // null, so the new panorama can load.
            if (selectedPanorama == null || (SelectedPanorama != null && !SelectedPanorama.Frame.Equals(selectedPanorama.frame)))
            {
                if (SelectedPanorama != null)
                {
                    HidePanorama();
                }

                return;

            }

            // The bundle stays loaded across frames. A file that fails to load is removed from the
            // list, so it is not retried.
            if (downloadedPanoramaAsset == null)
            {
                downloadedPanoramaAsset = AssetBundle.LoadFromFile(selectedPanorama.url);

                if (downloadedPanoramaAsset == null)
                {
                    log.Error("panorama texture asset file load failed");
                    panoramas.Remove(selectedPanorama);
                    return;
                }
            }

            // The first asset in the bundle is taken as the panorama texture. If the bundle has
            // none, the bundle is released and the panorama is dropped from the list.
            if (seletedPanoramaTexture == null)
            {
                if (downloadedPanoramaAsset.LoadAllAssets().Length > 0)
                {
                    seletedPanoramaTexture = (Texture2D)downloadedPanoramaAsset.LoadAllAssets()[0];
                }
                else
                {
                    log.Error("Reading texture from loaded asset has failed");
                    downloadedPanoramaAsset.Unload(false);
                    downloadedPanoramaAsset = null;
                    panoramas.Remove(selectedPanorama);
                }
            }

            // Showing waits until the rider has passed the rear edge: frame 970 in the example
            // above. During the 90 preload frames only the bundle and texture are prepared.
            if (seletedPanoramaTexture != null && SelectedPanorama == null && selectedPanorama.frame - selectedPanorama.visibilityRear < mainRiderObject.Frame)
            {
                ShowPanorama(new ARPanorama(selectedPanorama, seletedPanoramaTexture));
                panoRatationAnim = null;
                panoLastTarget = null;
            }

            if (SelectedPanorama != null && RouteVideo.Rider != null)
            {
                // The camera aims 1.85 above a placed rider. The field of view narrows by 20 per
                // second down to 20 once the rider is at the finish, and widens by 5 per second up
                // to 60 otherwise. Without a placed model, the camera aims at the route camera
                // position at the rider's video frame, and the lower bound becomes 30.
                Vector3 lookTarget = Vector3.zero;
                if (riderObjects.ContainsKey(RouteVideo.Rider.Id) && riderObjects[RouteVideo.Rider.Id].isActiveAndEnabled)
                {
                    var rider = riderObjects[RouteVideo.Rider.Id] as RiderRenderer;
                    if (rider != null && rider.transform.position != DefaultObjectPosition)
                    {
                        rider.UpdateTransform();
                        lookTarget = rider.transform.position + 1.85f * Vector3.up - PanoramaCamera.transform.position;


                        if (rider.IsAtFinish)
                        {
                            PanoramaCamera.fieldOfView = Mathf.Clamp(PanoramaCamera.fieldOfView - Time.deltaTime * 20, 20, 60);
                        }
                        else
                        {
                            PanoramaCamera.fieldOfView = Mathf.Clamp(PanoramaCamera.fieldOfView + Time.deltaTime * 5, 20, 60);
                        }
                    }
                    else
                    {
                        var videoFrame = videoSync.GetVideoFrameAtDistance((float)RouteVideo.Rider.LapDistance);
                        lookTarget = GetCameraPosition(videoFrame) - PanoramaCamera.transform.position;

                        PanoramaCamera.fieldOfView = Mathf.Clamp(PanoramaCamera.fieldOfView + Time.deltaTime * 5, 30, 60);
                    }

                }
                else
                {
                    var videoFrame = videoSync.GetVideoFrameAtDistance((float)RouteVideo.Rider.LapDistance);
                    lookTarget = GetCameraPosition(videoFrame) - PanoramaCamera.transform.position;

                    PanoramaCamera.fieldOfView = Mathf.Clamp(PanoramaCamera.fieldOfView + Time.deltaTime * 5, 30, 60);
                }

                var targetRotation = Quaternion.LookRotation(lookTarget, Vector3.up);

                // When the followed rider changes, a one-second rotation animation starts from the
                // current rotation. Its target keeps following the moving look direction until
                // less than 0.1 s remain.
                if (panoLastTarget != null && RouteVideo.Rider != panoLastTarget)
                {
                    panoRatationAnim = new QuaternionAnimation(PanoramaCamera.transform.rotation, targetRotation, 1, null);
                }

                if (panoRatationAnim != null && !panoRatationAnim.IsFinished)
                {
                    if (panoRatationAnim.RemainingTime > 0.1f)
                    {
                        panoRatationAnim.UpdateTargetValue(targetRotation);
                    }

                    PanoramaCamera.transform.rotation = (Quaternion)panoRatationAnim.GetValue();
                }
                else
                {
                    PanoramaCamera.transform.rotation = targetRotation;
                }

                panoLastTarget = RouteVideo.Rider;
            }
        }

        /// <summary>
        /// Runs every Update, so a change to RiderCameraDistance reaches the player control on the
        /// next frame.
        /// </summary>
        private void UpdateCameraFollowDistance()
        {
            NearViewMode = RiderCameraDistance == RiderCameraDistance.Near;
            RouteVideo.VideoPlayerControl.CameraFollowDistance = GetCameraFollowDistance(RiderCameraDistance);
        }

        /// <summary>
        /// Maps the setting to a follow distance: first person 0, near 1.5, middle 5, far 10. Any
        /// other value throws ArgumentException.
        /// </summary>
        public static float GetCameraFollowDistance(RiderCameraDistance distance)
        {
            return distance switch
            {
                RiderCameraDistance.FirstPerson => 0.0f,
                RiderCameraDistance.Near => 1.5f,
                RiderCameraDistance.Middle => 5.0f,
                RiderCameraDistance.Far => 10.0f,
                _ => throw new ArgumentException("Unknown rider's camera distance.")
            };
        }

        /// <summary>
        /// Unity's overloaded equality makes this compare equal to null once the object is
        /// destroyed. The loop polls every 10 ms until then, and only afterwards are custom models
        /// and unused assets unloaded.
        /// </summary>
        private async void ReleaseAssetsOnDestroy()
        {
            while (this != null)
            {
                await Task.Delay(10);
            }

            await ARCustomModelLoader.UnloadAllAndClearAsync();

            assetManager?.UnloadUnusedAssets();

            Resources.UnloadUnusedAssets();
        }

        private void UnsubscribeFromUpdateResolver()
        {
            if (updateResolver == null)
                return;

            updateResolver.RiderAdded -= RiderAdded;
            updateResolver.RiderRemoved -= RiderRemoved;
            updateResolver.PriorityRiderAdded -= RiderAdded;
            updateResolver.PriorityRiderRemoved -= RiderRemoved;
        }
        /// <summary>
        /// Direction and shadow strength first come from the route at the video's current frame.
        /// When the route has lighting data, the lighting at the followed rider's frame, or at the
        /// video frame if no rider object exists, overrides them. Temperature 0.25 gives an even
        /// mix of Color2700k and Color4200k, and 0.75 an even mix of Color4200k and Color6000k. An
        /// Intensity of 0.5 then halves that colour toward black.
        /// </summary>
        private void UpdateBackLight()
        {
            arLight.transform.rotation = Route.GetLightDirection(videoPlayer.CurrentFrame);
            arLight.shadowStrength = Route.GetShadowIntensity(videoPlayer.CurrentFrame);

            if (Route.HasLightings)
            {
                float frame = mainRiderObject != null ? mainRiderObject.Frame : videoPlayer.CurrentFrame;
                ARLightingData lighting = Route.GetLighting(frame);

                Color lightingColor;

                if (lighting.Temperature < 0.5f)
                    lightingColor = Color.Lerp(Color2700k, Color4200k, lighting.Temperature * 2);
                else
                    lightingColor = Color.Lerp(Color4200k, Color6000k, lighting.Temperature * 2 - 1);

                Color lightingOutput = Color.Lerp(Color.black, lightingColor, lighting.Intensity);

                arLight.color = lightingOutput;
                arLight.shadowStrength = lighting.ShadowStrength;
                arLight.transform.rotation = Route.GetLightDirection(frame);
                RenderSettings.ambientIntensity = lighting.Ambient;
            }

            SetupReflections();
        }

        /// <summary>
        /// Builds one ground line across the road at a route distance, sized to the road width
        /// there. A left offset of 3 and a right offset of 4 give a width of 7, a scale of (7, 7,
        /// 17.5) and a centre shift of 0.5 toward the right. Returns null when CreateARObject
        /// returns null.
        /// </summary>
        private ARObject CreateRrsSegmentGroundLine(string path, float distance, string objectName)
        {
            // Width of ground-line
            float frame = videoSync.GetVideoFrameAtDistance(distance);

            float leftOffset = Route.GetLeftSideOffset(frame);
            float rightOffset = Route.GetRightSideOffset(frame);
            Quaternion trajectoryRotation = Route.GetTrajectoryOrientation(frame);
            float totalWidth = leftOffset + rightOffset;

            Vector3 scale = new Vector3(totalWidth, totalWidth, 2.5f * totalWidth);

            float centerOffset = (rightOffset - leftOffset) / 2.0f;
            Vector3 up, forward, position;
            Quaternion finalRot;
            Vector3 deltaRot;

            // With a main rider trajectory, the line is tilted to the road surface. A second
            // cross-section, 0.3 of the line's depth (5.25 in the example) before the distance,
            // gives the right and forward directions, and up is their cross product.
            if (Route.HasMainRiderTrajectory)
            {
                // Look ahead distance.
                float lookAhead = scale.z * 0.3f;
                float lookAheadFrame = videoSync.GetVideoFrameAtDistance(distance - lookAhead);

                Vector3 riderPosition = Route.GetMainRiderPosition(frame);
                Vector3 aheadPosition = Route.GetMainRiderPosition(lookAheadFrame);
                Quaternion aheadRotation = Route.GetTrajectoryOrientation(lookAheadFrame);

                float aheadLeftOffset = Route.GetLeftSideOffset(lookAheadFrame);
                float aheadRightOffset = Route.GetRightSideOffset(lookAheadFrame);

                Vector3 aheadLeftPosition = aheadPosition + aheadRotation * Vector3.left * aheadLeftOffset;
                Vector3 aheadRightPosition = aheadPosition + aheadRotation * Vector3.right * aheadRightOffset;

                Vector3 leftPosition = riderPosition + trajectoryRotation * Vector3.left * leftOffset;
                Vector3 rightPosition = riderPosition + trajectoryRotation * Vector3.right * rightOffset;
                Vector3 groundLineCenter = (leftPosition + rightPosition) * 0.5f;

                // Vertical offsets raise the left edge, the right edge and the centre separately,
                // so a sloped or cambered surface tilts the line with it.
                if (Route.HasTrajectoryVerticalOffsets)
                {
                    aheadLeftPosition.y += Route.GetRiderVerticalOffset(lookAheadFrame, 0);
                    aheadRightPosition.y += Route.GetRiderVerticalOffset(lookAheadFrame, 1);
                    groundLineCenter.y += Route.GetRiderVerticalOffset(frame, 0.5f);
                }

                Vector3 aheadLineCenter = (aheadLeftPosition + aheadRightPosition) * 0.5f;

                Vector3 right = (aheadRightPosition - aheadLeftPosition).normalized;
                forward = (groundLineCenter - aheadLineCenter).normalized;
                up = Vector3.Cross(forward, right).normalized;

                Vector3 cameraPos = riderPosition + trajectoryRotation * Vector3.right * centerOffset;

                if (Route.HasTrajectoryVerticalOffsets)
                {
                    cameraPos.y += Route.GetRiderVerticalOffset(lookAheadFrame, 0.5f);
                }

                // Lift slightly to prevent clipping through ground.
                cameraPos.y += 0.04f;

                // The position is taken relative to the filtered camera position and rotated into
                // the frame of the trajectory orientation.
                Vector3 filteredCameraPosition = Route.GetFilteredCameraPosition(lookAheadFrame);

                position = Quaternion.Inverse(trajectoryRotation) * (cameraPos - filteredCameraPosition);
            }
            else
            {
                // Without a trajectory the line lies flat, shifted sideways by the centre offset,
                // at CameraHeight below the camera plus 0.02.
                forward = trajectoryRotation * Vector3.forward;
                up = Vector3.up;
                position = new Vector3(centerOffset, -Route.CameraHeight + 0.02f, 0f);
            }

            // The look direction is reversed, and the rotation is converted into Euler angles
            // relative to the trajectory orientation at that frame.
            var lookRotation = Quaternion.LookRotation(-forward, up);
            var euler = (Quaternion.Inverse(trajectoryRotation) * lookRotation).eulerAngles;

            var groundLine = CreateARObject(path, distance, default, position, euler, scale, default);

            if (groundLine == null)
                return null;

            groundLine.name = objectName;
            groundLine.VideoPlayer = videoPlayer;

            // Shadow casting is turned off on all child renderers, including inactive ones.
            foreach (var r in groundLine.GetComponentsInChildren<Renderer>(true))
            {
                r.shadowCastingMode = ShadowCastingMode.Off;
            }

            return groundLine;
        }

        /// <summary>
        /// Riders that are not IRouteRider are ignored.
        /// </summary>
        private void RiderAdded(IRider rider)
        {
            if (rider is IRouteRider routeRider)
                AddRider(routeRider);
        }

        private void RiderRemoved(int riderId)
        {
            RemoveRider(riderId);
        }

        /// <summary>
        /// Duplicate ids are ignored. Only the riders dictionary changes here; a scene object
        /// appears later, when UpdateRidersVisibility selects the rider.
        /// </summary>
        private void AddRider(IRouteRider rider)
        {
            if (riders.ContainsKey(rider.Id))
                return;

            riders.Add(rider.Id, rider);
        }

        /// <summary>
        /// Unknown ids are ignored. A known rider is also removed from the frozen panorama group
        /// and loses its scene object and label.
        /// </summary>
        private void RemoveRider(int riderId)
        {
            if (!riders.ContainsKey(riderId))
                return;

            riders.Remove(riderId);
            panoramaRiders?.RemoveAll(r => r.Id == riderId);
            DestroyRider(riderId);
            DestroyRiderLabel(riderId);
        }

        /// <summary>
        /// Gender from the avatar setup wins over rider.Gender when the asset manager can determine
        /// it. An ArgumentException is logged and the rider's own gender is kept. SegmentRider
        /// models get no shadows. The model is added to riderObjects and arObjects, so callers
        /// destroy any previous object for the id first.
        /// </summary>
        private RiderRenderer CreateRiderModel(IRouteRider rider, float lane)
        {
            UserGender avatarGender = rider.Gender;

            // Check gender based on setup
            if (rider.AvatarSetup != null)
            {
                try
                {
                    avatarGender = assetManager.GetSetupGender(rider.AvatarSetup);
                }
                catch (ArgumentException e)
                {
                    log.Warn("Couldn't determine gender based on setup: {Message}", e.Message);
                }
            }

            bool isMale = avatarGender == UserGender.Male;
            bool displayShadows = rider is not SegmentRider;

            GameObject riderGameObject = Instantiate(isMale
                ? BikerMalePrefab
                : BikerFemalePrefab);

            riderGameObject.name = GetRiderGOName(rider, avatarGender);

            RiderRenderer riderRenderer = riderGameObject.AddComponent<RiderRenderer>();
            riderRenderer.Initialize(isMale, displayShadows, false);

            riderGameObject.transform.parent = transform;
            riderGameObject.transform.position = DefaultObjectPosition;
            riderGameObject.layer = ARObject.Layer; // AR layer.

            riderRenderer.Route = Route;
            riderRenderer.VideoSync = videoSync;
            riderRenderer.VideoPlayer = videoPlayer;

            // Parts load in the background, and the model is registered and returned before they
            // finish.
            LoadAvatarPartsAsync(riderRenderer, rider, avatarGender);

            // A lane of -1 means no lane was given, so the renderer keeps its default lane.
            if (lane != -1)
                riderRenderer.Lane = lane;

            riderObjects.Add(rider.Id, riderRenderer);
            arObjects.Add(riderRenderer);

            if (IsMainRider(rider))
                mainRiderObject = riderRenderer;

            return riderRenderer;
        }

        /// <summary>
        /// Test riders are named by username. Other riders are named by type, gender and id, for
        /// example "NetRider Female 42".
        /// </summary>
        private string GetRiderGOName(IRouteRider rider, UserGender avatarGender)
        {
            if (rider is TestRider)
            {
                return rider.Username;
            }

            var avatarGenderStr = avatarGender == UserGender.Male ? "Male" : "Female";
            return $"{rider.GetType().Name} {avatarGenderStr} {rider.Id}";
        }

        /// <summary>
        /// Not awaited. Each category is handed to LoadAvatarPartAsync with the renderer's
        /// LoadingStopper token, so pending loads can be cancelled through that token.
        /// </summary>
        private void LoadAvatarPartsAsync(RiderRenderer riderRenderer, IRouteRider rider, UserGender avatarGender)
        {
            var riderCosmeticSetup = CheckParts(rider);

            foreach (var pair in riderCosmeticSetup)
            {
                LoadAvatarPartAsync(avatarGender, pair.Key, pair.Value, riderRenderer.AvatarSetup, riderRenderer.LoadingStopper.Token);
            }
        }

        /// <summary>
        /// There are three cases. With no part, the default part for gender and category is used. A
        /// part the asset manager already holds is applied at once with its colour. Otherwise the
        /// default is applied now, and the real part is scheduled to replace it when its load task
        /// completes.
        /// </summary>
        private void LoadAvatarPartAsync(
            UserGender gender,
            string category,
            AvatarPart part,
            ARAvatarSetup setup,
            CancellationToken ct)
        {
            var genderStr = gender.ConvertGender();
            if (part == null)
            {
                var (defaultPartObject, defaultColor) = assetManager.LoadDefaultPart(genderStr, category);

                if (defaultPartObject == null)
                {
                    log.Error("Couldn't load default part [{GenderStr}, {Category}]", genderStr, category);
                    return;
                }

                setup.SetupExistingPart(defaultPartObject, category, defaultColor);
            }
            else if (assetManager.TryLoadPart(category, part.Id, out GameObject existingPart))
            {
                setup.SetupExistingPart(existingPart, category, part.Color.ToUnityColor());
            }
            else
            {
                var (defaultPartObject, defaultColor) = assetManager.LoadDefaultPart(genderStr, category);

                if (defaultPartObject == null)
                {
                    log.Error("Couldn't load default part [{Gender}, {Category}]", gender, category);
                }
                else
                {
                    setup.SetupExistingPart(defaultPartObject, category, defaultColor);
                }

                Task<GameObject> parInstantiation = assetManager.LoadPartAsync(category, part.Id, ct);
                setup.ScheduleSetupPart(parInstantiation, category, part.Color.ToUnityColor());
            }
        }

        /// <summary>
        /// Returns one entry for each category in AvatarConstants.AllCategoriesStrings: the only
        /// part, the first of several, or null, which LoadAvatarPartAsync replaces with the
        /// default. Two parts in one category produce a duplicate log entry like "2 category".
        /// Missing parts are reported only when the setup has no preset id.
        /// </summary>
        private Dictionary<string, AvatarPart> CheckParts(IRouteRider rider)
        {
            var duplicates = new Dictionary<string, int>();

            string presetId = rider.AvatarSetup?.PresetId;
            var parts = rider.AvatarSetup?.Parts ?? new List<AvatarPart>();

            var partDictionary = new Dictionary<string, AvatarPart>();

            foreach (var key in AvatarConstants.AllCategoriesStrings)
            {
                var categoryParts = parts.Where(x => x.Category == key).ToList();

                if (categoryParts.Count == 1)
                {
                    partDictionary[key] = categoryParts.First();
                }
                else if (categoryParts.Count > 1)
                {
                    duplicates.Add(key, categoryParts.Count);
                    partDictionary[key] = categoryParts.First();
                }
                else
                {
                    partDictionary[key] = null;
                }
            }

            if (rider.AvatarSetup != null)
            {
                if (string.IsNullOrEmpty(presetId) && partDictionary.Any(x => x.Value == null) && log.IsWarnEnabled)
                {
                    log.Warn("{RiderType} {RiderId} is missing avatar parts: {MissingParts}",
                        rider.GetType().Name, rider.Id,
                        partDictionary.Where(x => x.Value == null).Select(x => x.Key));
                }

                if (duplicates.Count > 0 && log.IsWarnEnabled)
                {
                    log.Warn("{RiderType} {RiderId} has duplicate avatar parts: {Duplicates}",
                        rider.GetType().Name, rider.Id,
                        duplicates.Select(x => $"{x.Value} {x.Key}"));
                }
            }
            else
            {
                log.Warn("Rider {RiderId} does not have avatar setup - old client", rider.Id);
            }

            return partDictionary;
        }

        private ARLaneObject CreateRiderObject(IRouteRider rider, float lane)
        {
            ARLaneObject riderObject = new GameObject(rider is TestRider ? $"RiderObject {rider.Username}" : $"RiderObject {rider.Id}") { transform = { parent = transform }, layer = ARObject.Layer }.AddComponent<ARLaneObject>();

            riderObject.Route = Route;
            riderObject.VideoSync = videoSync;
            riderObject.VideoPlayer = videoPlayer;

            if (lane != -1)
                riderObject.Lane = lane;

            riderObjects.Add(rider.Id, riderObject);
            arObjects.Add(riderObject);

            if (IsMainRider(rider))
                mainRiderObject = riderObject;

            return riderObject;
        }

        /// <summary>
        /// Leaves riders and labels untouched. mainRiderObject is cleared when the followed rider's
        /// object is the one removed.
        /// </summary>
        private void DestroyRider(int riderId)
        {
            if (riderObjects.TryGetValue(riderId, out ARLaneObject riderObject))
            {
                arObjects.Remove(riderObject);
                riderObjects.Remove(riderId);

                if (riderObject == mainRiderObject)
                    mainRiderObject = null;

                Destroy(riderObject.gameObject);
            }
        }

        /// <summary>
        /// The existing entry, normally the placeholder, is destroyed first, because
        /// riderLabelViews.Add throws on an existing key.
        /// </summary>
        private RiderLabelView CreateRiderLabel(IRouteRider rider)
        {
            DestroyRiderLabel(rider.Id);

            RiderLabelView riderLabelView = UIRect.Create<RiderLabelView>(transform, $"RiderLabel {rider.Id}");
            riderLabelView.RectTransform.pivot = new Vector2(0.5f, 0.0f); // Pivot = bottom center
            riderLabelView.gameObject.layer = ARObject.Layer; // AR layer.

            riderLabelView.Init(rider, GetRiderTitleBackgroundColor(rider), IsFriend(rider), IsGroupLeader(rider), ActivityTrainingType);
            riderLabelViews.Add(rider.Id, riderLabelView);
            return riderLabelView;
        }

        private void CreateRiderLabelPlaceholder(IRouteRider rider)
        {
            RiderLabelPlaceholderView placeholderView = UIRect.Create<RiderLabelPlaceholderView>(transform, $"RiderLabel {rider.Id} (placeholder)");
            placeholderView.RectTransform.pivot = new Vector2(0.5f, 0.0f);
            placeholderView.gameObject.layer = ARObject.Layer; // AR layer.

            riderLabelViews.Add(rider.Id, placeholderView);
        }

        private void DestroyRiderLabel(int riderId)
        {
            if (riderLabelViews.TryGetValue(riderId, out var riderLabelView))
            {
                riderLabelViews.Remove(riderId);
                Destroy(riderLabelView.gameObject);
            }
        }

        /// <summary>
        /// Current lean uses the trajectory curvature plus the renderer's own Curvature and is
        /// rate-limited. Future lean is the largest-magnitude lean among the route curvature at the
        /// current frame and at 10 and 20 frames ahead, without a rate limit. The lane-change
        /// direction, clamped to ±6, goes into the y component.
        /// </summary>
        private void UpdateRidersLean()
        {
            foreach (var riderIdAndRiderObject in riderObjects)
            {
                if (riderIdAndRiderObject.Value is not RiderRenderer riderRenderer)
                    continue;

                float frame = riderRenderer.Frame;
                float trCurvature = Route.GetTrajectoryCurvature(frame);
                trCurvature += riderRenderer.Curvature;
                float current = CalculateLean(trCurvature, riderIdAndRiderObject, true);
                float future = 0;
                // look to the future
                for (int i = 0; i < 3; i++)
                {
                    float curv = Route.GetTrajectoryCurvature(frame + i * 10);
                    float lean = CalculateLean(curv, riderIdAndRiderObject, false);
                    if (Mathf.Abs(lean) > Mathf.Abs(future))
                    {
                        future = lean;
                    }
                }

                float leaningByLaneChange = riderRenderer.LaneChangingDirection;
                leaningByLaneChange = Mathf.Clamp(leaningByLaneChange, -6, 6);

                riderRenderer.Lean = new Vector3(0, leaningByLaneChange, current);
                riderRenderer.FutureLean = new Vector3(0, leaningByLaneChange, future);
            }
        }

        private float CalculateLean(float trajectoryCurvature, KeyValuePair<int, ARLaneObject> pair, bool applyMoreConstraints)
        {
            // Zero curvature, negative ids and riders missing from riders give no lean.
            if (trajectoryCurvature == 0 || pair.Key < 0)
                return 0;

            if (!riders.TryGetValue(pair.Key, out IRouteRider rider))
                return 0;

            RiderRenderer riderRenderer = pair.Value as RiderRenderer;

            double speed = rider.Speed;
            // This is the banking angle atan(v²κ/g) in degrees, softened above 20 and clamped to
            // ±35. At speed 10 and curvature 0.05 the raw angle is about 27.0, and the soft knee
            // turns it into 20 + atan(7.0/10.5)·10.5 ≈ 26.2.
            float targetLean = 57.29578f * Mathf.Atan((float)(speed * speed * trajectoryCurvature / 9.81));
            var angleSimply = targetLean >= 0 ? 1 : -1;
            float absTarget = Mathf.Abs(targetLean);
            if (absTarget > 20)
            {
                absTarget = Mathf.Atan((absTarget - 20) / 10.5f) * 10.5f + 20;
                targetLean = absTarget * angleSimply;
            }

            targetLean = Mathf.Clamp(targetLean, -35, 35);

            // We'd like to increase smoothness so apply 60deg/s constraint
            if (applyMoreConstraints)
            {
                // The current lean may change by at most 60 degrees per second, which is 1 degree
                // per frame at 60 fps.
                float lastLean = riderRenderer.Lean.z;
                targetLean = Mathf.Clamp(targetLean, lastLean - 60 * Time.deltaTime, lastLean + 60 * Time.deltaTime);
            }

            return targetLean;
        }

        /// <summary>
        /// Builds visibleRiders for this frame. It filters riders by distance window and lane,
        /// resolves crowding, puts the followed rider and group leader first, caps the count, and
        /// marks which entries get full models.
        /// </summary>
        private void UpdateVisibleRiders()
        {
            float maxVisibilityDistance = ARObject.MaxDistanceVisibilityModels;
            float tdVisibilityDistance = MaximumVisibilityDistance;
            // The shorter model range applies when AllowStartOrder is set and the camera is less
            // than 200 into the route. Otherwise the range is MaximumVisibilityDistance.
            float visibilityDistance = (AllowStartOrder && CameraDistance < 200 ? maxVisibilityDistance : tdVisibilityDistance);
            float cameraDistance = CameraDistance - 0.5f; // riders starting to become visible a bit before camera
            float leftDistance = visibilityDistance;
            float rightDistance = 0;

            // In panorama mode the window centres on the followed rider's model distance and
            // reaches the same range both ways. Otherwise it only reaches ahead of the camera.
            if (SelectedPanorama != null && RouteVideo.Rider != null)
            {
                cameraDistance = GetModelRouteDistance(RouteVideo.Rider.Id, (float)RouteVideo.Rider.LapDistance);
                leftDistance = visibilityDistance;
                rightDistance = visibilityDistance;
            }

            float minDistance = cameraDistance - rightDistance;
            float maxDistance = cameraDistance + leftDistance;
            // Lane limits come from the road width 10 ahead of the camera. Side offsets of 2.1 and
            // 2.1 give realLane 6, riderIconOverLapLane about 6.71 and labelLane about 6.93.
            float computedLane = videoSync.GetVideoFrameAtDistance(CameraDistance + 10);
            float realLane = (GetRouteLeftOffset(computedLane) + GetRouteRightOffset(computedLane)) / 0.7f;
            float riderIconOverLapLane = realLane + 1f / 1.4f;
            float labelLane = riderIconOverLapLane + 0.3f / 1.4f;
            List<VisibleRiderItem> ridersBehind = new List<VisibleRiderItem>();
            List<VisibleRiderItem> ridersInFront = new List<VisibleRiderItem>();

            // The frozen panorama group is dropped when no panorama is shown, no rider is followed
            // or the followed rider has changed. The check below also drops it when the pivot
            // rider is paused or stopped.
            if (SelectedPanorama == null || RouteVideo.Rider == null || RouteVideo.Rider.Id != panoramaRidersPivotId)
            {
                panoramaRiders = null;
                panoramaRidersPivotId = -1;
            }

            if (panoramaRidersPivotId != -1 && riderObjects.ContainsKey(panoramaRidersPivotId))
            {
                var rider = riderObjects[panoramaRidersPivotId] as RiderRenderer;
                if ((rider != null && rider.Paused) || riders[panoramaRidersPivotId].Speed == 0)
                {
                    panoramaRiders = null;
                    panoramaRidersPivotId = -1;
                }
            }

            IEnumerable<IRouteRider> sourceRiders = riders.Values;

            if (SelectedPanorama != null && panoramaRiders != null)
            {
                sourceRiders = panoramaRiders;
            }

            foreach (var rider in sourceRiders)
            {
                if (rider.IsAtFinish)
                    continue;

                if (rider is SegmentRider && !RouteSegmentRidersEnabled)
                    continue;

                float riderModelRouteDistance = GetModelRouteDistance(rider.Id, (float)rider.LapDistance);

                // Riders whose model distance is above 200 while their lap distance is still below
                // 200 are skipped.
                if (riderModelRouteDistance > 200 && rider.LapDistance < 200)
                    continue;

                float deltaDistance = riderModelRouteDistance - cameraDistance;

                // Check if rider is in lap length distance
                if (IsMultilap)
                {
                    // On multi-lap routes a rider is measured across the lap boundary when that
                    // copy falls inside the window. With a lap of 5000, the camera at 4990 and a
                    // rider at 20, the rider counts as 30 ahead.
                    if (riderModelRouteDistance + lapLength >= minDistance && riderModelRouteDistance + lapLength <= maxDistance)
                    {
                        deltaDistance = riderModelRouteDistance + (float)lapLength - cameraDistance;
                    }
                    else if (riderModelRouteDistance - lapLength >= minDistance && riderModelRouteDistance - lapLength <= maxDistance)
                    {
                        deltaDistance = riderModelRouteDistance - (float)lapLength - cameraDistance;
                    }
                }

                // Outside panorama mode rightDistance is 0, so riders at or behind the camera are
                // dropped here and ridersBehind only fills in panorama mode.
                if (deltaDistance <= -rightDistance || deltaDistance >= leftDistance)
                    continue;

                float lane = -1;
                float laneTarget = -1;

                // Riders that already have an object keep their lane and report a lane of -1, so
                // RemoveRidersOutside does not move them. Beyond realLane, the followed rider and
                // the group leader are pulled back with curvature and lane change reset, while
                // others are dropped once past labelLane.
                if (riderObjects.TryGetValue(rider.Id, out var riderObject))
                {
                    if (riderObject.Lane > realLane) // move rider below rider icon
                    {
                        if(IsMainRider(rider) || IsGroupLeader(rider))
                        {
                            riderObject.Lane = realLane;
                            riderObject.DeltaLane = 0;

                            UpdateRiderCurvature(riderObject, 0, Time.deltaTime);
                            UpdateLaneChangingDirection(riderObject, 0, Time.deltaTime);
                        }
                        else
                        {
                            // Add lane to the lowest rider item
                            if(riderObject.Lane > labelLane)
                                continue;
                        }
                    }

                    laneTarget = riderObject.Lane + riderObject.LaneCamera;
                }
                else
                {
                    // New riders get their lane from GetLane. The followed rider and the group
                    // leader are capped at realLane, and others are skipped beyond
                    // riderIconOverLapLane.
                    lane = GetLane((float)rider.RouteDistance, riderModelRouteDistance, -1);

                    if (lane > realLane)
                    {
                        if (IsMainRider(rider) || IsGroupLeader(rider))
                        {
                            lane = realLane;
                        }
                        else
                        {
                            // Add lane to the lowest rider item
                            if (lane > riderIconOverLapLane)
                                continue;
                        }
                    }

                    laneTarget = lane;
                }

                // Lane fade computed by VTMath.Lerp with the pairs (realLane, 1) and
                // (riderIconOverLapLane, 0), clamped to 0..1.
                float alpha = riderIconOverLapLane > realLane ? VTMath.Clamp01(VTMath.Lerp(realLane, 1, riderIconOverLapLane, 0, laneTarget)) : 1;

                VisibleRiderItem item = new VisibleRiderItem
                {
                    Rider = rider,
                    DeltaDistance = deltaDistance,
                    ModelDistance = riderModelRouteDistance,
                    Lane = lane,
                    Alpha = alpha
                };

                if (deltaDistance < 0)
                {
                    ridersBehind.Add(item);
                }
                else
                {
                    ridersInFront.Add(item);
                }
            }

            // Both lists are ordered nearest to the camera first.
            ridersBehind.Sort((p1, p2) => p2.DeltaDistance.CompareTo(p1.DeltaDistance));
            ridersInFront.Sort((p1, p2) => p1.DeltaDistance.CompareTo(p2.DeltaDistance));

            // Crowding is resolved before prioritizing. The group leader is moved to the front
            // first and the followed rider after, so with both present the followed rider ends
            // first and the leader second.
            RemoveRidersOutside(ridersBehind, labelLane);
            RemoveRidersOutside(ridersInFront, labelLane);

            if (!string.IsNullOrEmpty(GroupLeaderFirebaseUid))
            {
                PrioritizeRider(ridersBehind, i => IsGroupLeader(i.Rider));
                PrioritizeRider(ridersInFront, i => IsGroupLeader(i.Rider));
            }

            PrioritizeRider(ridersBehind, i => IsMainRider(i.Rider));
            PrioritizeRider(ridersInFront, i => IsMainRider(i.Rider));

            List<VisibleRiderItem> sortedList = new List<VisibleRiderItem>();
            int limit = VisibleRiderTitlesLimit;


            // In panorama mode, two of every three picks come from ridersInFront and one from
            // ridersBehind. With four riders ahead (A) and two behind (B), the order is A0, A1,
            // B0, A2, A3, B1, until the limit is reached.
            if (SelectedPanorama != null && RouteVideo.Rider != null)
            {
                int ridersBehindIndex = 0;
                int ridersInFrontIndex = 0;
                int ridersCounter = 0;
                while ((ridersBehindIndex < ridersInFront.Count || ridersInFrontIndex < ridersBehind.Count) && sortedList.Count < limit)
                {
                    if (ridersCounter++ % 3 != 2)
                    {
                        if (ridersBehindIndex < ridersInFront.Count)
                        {
                            sortedList.Add(ridersInFront[ridersBehindIndex++]);
                        }
                    }
                    else
                    {
                        if (ridersInFrontIndex < ridersBehind.Count)
                        {
                            sortedList.Add(ridersBehind[ridersInFrontIndex++]);
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < ridersInFront.Count && sortedList.Count < limit; i++)
                {
                    sortedList.Add(ridersInFront[i]);
                }
            }

            int counter = 0;
            visibleRiders.Clear();
            foreach (var item in sortedList)
            {
                var rider = item.Rider;
                // Full models go to riders within the model range minus 5, up to
                // VisibleModelsLimit. Others within MaximumVisibilityDistance minus 5 get a
                // title-only entry while the title limit allows.
                bool needsVisibleModel = Mathf.Abs(item.DeltaDistance) < maxVisibilityDistance - 5; // 5 is a hysteresis
                if (needsVisibleModel)
                {
                    if (counter < VisibleModelsLimit)
                    {
                        item.ShowModel = true;
                        visibleRiders.Add(rider.Id, item);
                        counter++;
                    }
                }
                else if (Mathf.Abs(item.DeltaDistance) < tdVisibilityDistance - 5 && visibleRiders.Count < VisibleRiderTitlesLimit)
                {
                    item.ShowModel = false;
                    visibleRiders.Add(rider.Id, item);
                }
            }
            VisibleModels = counter;


            // The first visible set chosen for a panorama is frozen as its rider group, pivoting
            // on the followed rider.
            if (SelectedPanorama != null && RouteVideo.Rider != null && panoramaRiders == null)
            {
                panoramaRiders = new List<IRouteRider>();

                foreach(var rId in visibleRiders.Values)
                {
                    panoramaRiders.Add(rId.Rider);
                }

                panoramaRidersPivotId = RouteVideo.Rider.Id;
            }
        }

        /// <summary>
        /// Walks a nearest-first list. Only new riders, those whose Lane is not -1, other than the
        /// followed rider and group leader, take part. The first keeps its lane. Each later one
        /// adds GetCollisionParameter for its route distance against the previous kept rider. If
        /// that pushes it past maxLane it is marked float.MaxValue, is not used as the next
        /// reference, and is removed after the loop.
        /// </summary>
        private void RemoveRidersOutside(List<VisibleRiderItem> sortedList, float maxLane)
        {
            VisibleRiderItem previous = null;
            foreach (var item in sortedList)
            {
                if (item.Lane != -1 && !IsMainRider(item.Rider) && !IsGroupLeader(item.Rider))
                {
                    if (previous == null)
                    {
                        previous = item;
                    }
                    else
                    {
                        float distance1 = (float)previous.Rider.RouteDistance;
                        float distance2 = (float)item.Rider.RouteDistance;
                        float parameter = GetCollisionParameter(distance1, distance2, GetOvertakingThreshold(distance1));
                        item.Lane += parameter;

                        if (item.Lane > maxLane)
                        {
                            item.Lane = float.MaxValue;
                        }
                        else
                        {
                            previous = item;
                        }
                    }
                }
            }
            sortedList.RemoveAll(i => i.Lane == float.MaxValue);
        }

        /// <summary>
        /// Moves the first match to index 0 and keeps the rest in their order. No match leaves the
        /// list unchanged.
        /// </summary>
        private void PrioritizeRider(List<VisibleRiderItem> list, Predicate<VisibleRiderItem> predicate)
        {
            int index = list.FindIndex(predicate);
            if (index != -1)
            {
                VisibleRiderItem item = list[index];
                list.RemoveAt(index);
                list.Insert(0, item);
            }
        }

        /// <summary>
        /// Waits until the video player is initialized. Objects are then removed, swapped or
        /// created so that riderObjects matches visibleRiders.
        /// </summary>
        private void UpdateRidersVisibility()
        {
            if (!videoPlayer.Initialized)
                return;

            UpdateVisibleRiders();

            // Remove riders that are outside visible area
            foreach (var riderId in riderObjects.Keys.ToArray())
            {
                // Objects with negative ids are never removed here. A rider at the finish keeps
                // its object while its VisibilityLevel is above 0.
                if (!visibleRiders.ContainsKey(riderId) && riderId >= 0)
                {
                    if (!(riderObjects[riderId].IsAtFinish && riderObjects[riderId].VisibilityLevel > 0))
                    {
                        DestroyRider(riderId);
                        DestroyRiderLabel(riderId);
                    }
                }
            }

            foreach (VisibleRiderItem visibleItem in visibleRiders.Values)
            {
                var rider = visibleItem.Rider;
                bool needsVisibleModel = visibleItem.ShowModel;

                if (riderObjects.TryGetValue(rider.Id, out var riderObject))
                {
                    // A change between model and title-only replaces the object, carrying over the
                    // old lane. The label stays.
                    if(riderObject is RiderRenderer)
                    {
                        if (!needsVisibleModel)
                        {
                            DestroyRider(rider.Id);
                            CreateRiderObject(rider, riderObject.Lane);
                        }
                    }
                    else
                    {
                        if (needsVisibleModel)
                        {
                            DestroyRider(rider.Id);
                            CreateRiderModel(rider, riderObject.Lane);
                        }
                    }
                }
                else
                {
                    if (needsVisibleModel)
                    {
                        CreateRiderModel(rider, visibleItem.Lane);
                    }
                    else
                    {
                        CreateRiderObject(rider, visibleItem.Lane);
                    }

                    // New riders get a placeholder label together with their object.
                    CreateRiderLabelPlaceholder(rider);
                }

                if (riderObjects.TryGetValue(rider.Id, out riderObject))
                {
                    riderObject.LaneVisibility = visibleItem.Alpha;
                }

            }
        }

        /// <summary>
        /// Canvases fade in or out over 0.3 s, and a canvas is disabled only once its fade-out
        /// finishes. A placeholder judged visible is replaced by a real label first.
        /// </summary>
        private void UpdateRiderTitlesVisibility()
        {
            var titleVisibility = GetVisibleRiderTitles();
            foreach (var riderId in titleVisibility.Keys)
            {
                var isVisible = titleVisibility[riderId];
                var titleView = riderLabelViews[riderId];
                if (isVisible && titleView is RiderLabelPlaceholderView)
                {
                    titleView = CreateRiderLabel(riders[riderId]);
                }

                var labelCanvas = titleView.GetComponent<Canvas>();
                if (isVisible && !labelCanvas.enabled)
                {
                    labelCanvas.enabled = true;
                    titleView.SetAlphaAnimated(1f, 0.3f, null);
                }
                else if (!isVisible && labelCanvas.enabled)
                {
                    titleView.SetAlphaAnimated(0f, 0.3f, () => labelCanvas.enabled = false);
                }
            }
        }

        /// <summary>
        /// overlayScale adapts to the reference height: 720 gives 1.5. The vertical field of view
        /// comes from the projection matrix, and pixelScale is 1 at 80 degrees and about 0.69 at
        /// 60. A rider at distance 5 with both factors 1 gets scale 0.012·0.5 = 0.006.
        /// </summary>
        private void UpdateRiderLabels()
        {
            ScalingSettings scalingSettings = Scaler.TrainingScaling;
            int referenceHeight = scalingSettings.ReferenceResolution.y;
            float overlayScale = 1080f / referenceHeight;

            float fov = 2.0f * Mathf.Atan(1.0f / UnityCamera.projectionMatrix[1, 1]) * Mathf.Rad2Deg;
            float pixelScale = Mathf.Tan(Mathf.Deg2Rad * (fov / 2f)) / Mathf.Tan(Mathf.Deg2Rad * 40f);

            var currentLabels = rideScreenCustomizationManager.GetRiderLabels(rideScreenVariant);

            foreach (var (riderId, riderLabel) in riderLabelViews)
            {
                var riderObject = riderObjects[riderId];
                float distanceToView = Vector3.Distance(riderObject.transform.position, UnityCamera.transform.position);

                if (SelectedPanorama != null)
                {
                    distanceToView = Vector3.Distance(riderObject.transform.position, PanoramaCamera.transform.position);
                }

                // Labels of inactive objects, labels beyond MaximumVisibilityDistance, and outside
                // panorama mode labels closer than 3, are deactivated.
                if (!riderObject.gameObject.activeSelf ||
                    distanceToView > MaximumVisibilityDistance ||
                    (SelectedPanorama == null && distanceToView < 3)
                    )
                {
                    riderLabel.Active = false;
                    continue;
                }

                riderLabel.Active = true;
                riderLabel.EnableName = RiderLabelsEnabled;

                if (riderLabel is RiderLabelView riderLabelView)
                {
                    riderLabelView.EnablePowerText = currentLabels.PowerValueVisibility;
                    riderLabelView.EnablePowerBar = currentLabels.PowerBarVisibility;
                }

                riderLabel.EnableKudos = distanceToView < MaxKudosViewVisibleDistance;
                riderLabel.EnableLeaderFlag = distanceToView < MaxLeaderViewVisibleDistance;
                riderLabel.EnableRouteSegmentFlag = distanceToView < MaxLeaderViewVisibleDistance;

                float targetAlpha = GetNameViewAlpha(distanceToView) * riderObject.LaneVisibility;
                FloatAnimation animation = riderLabel.GetAlphaAnimation();

                // During a running fade-in only its target is nudged, and never below 0.01, so the
                // fade-in cannot end at zero. Fade-outs, whose target is 0, are left alone.
                if (animation != null)
                {
                    if (animation.TargetValue > 0f)
                    {
                        animation.TargetValue = Mathf.Max(targetAlpha, 0.01f);
                    }
                }
                else
                {
                    riderLabel.Alpha = targetAlpha;
                }

                // Clamped to 0.1..2, so a label never vanishes through scale alone while it is
                // active.
                float distanceScale = Mathf.Clamp(GetDistanceScale(distanceToView), 0.1f, 2f);
                float scale = 0.012f * overlayScale * distanceScale * pixelScale;

                Quaternion rotation = UnityCamera.transform.rotation;

                if (SelectedPanorama != null)
                {
                    rotation = PanoramaCamera.transform.rotation;
                }
                else if (riderObject.Distance > 0 && riderObject.Distance < CameraDistance)
                {
                    rotation = rotation * Quaternion.Euler(0, 180, 0);
                }

                riderLabel.transform.localScale = scale * Vector3.one;
                riderLabel.transform.position = riderObject.transform.position +
                                                rotation * new Vector3(0, Route.RiderScale * RiderLabelBottomHeight, 0);
                riderLabel.transform.rotation = rotation;
            }
        }

        /// <summary>
        /// Every label id is expected to be in riders. RemoveRider destroys the label together with
        /// the rider.
        /// </summary>
        private void UpdateRiderTitlesValues()
        {
            foreach (var (riderId, riderLabel) in riderLabelViews)
            {
                if (riderLabel is not RiderLabelView riderLabelView)
                    continue;

                riderLabelView.UpdateLabelForRider(riders[riderId], IndicatorUnit);
            }
        }

        /// <summary>
        /// Casts from the camera toward each active label, and a label counts as visible when the
        /// first hit is the label itself. It is still hidden when it is also the first hit toward
        /// the followed rider's or the group leader's label. Those two labels skip the tests.
        /// Inactive labels get no entry and keep their canvas state.
        /// </summary>
        private Dictionary<int, bool> GetVisibleRiderTitles()
        {
            var visibility = new Dictionary<int, bool>();
            int mainRiderId = RouteVideo.Rider != null ? RouteVideo.Rider.Id : -1;
            riderLabelViews.TryGetValue(mainRiderId, out RiderLabelBase mainRiderLabel);

            int groupLeaderId = GetGroupLeaderId();
            riderLabelViews.TryGetValue(groupLeaderId, out RiderLabelBase groupLeaderLabel);

            Vector3 labelPosition = UnityCamera.transform.position;
            float maxDistance = MaximumVisibilityDistance;

            foreach (var (riderId, riderLabel) in riderLabelViews)
            {
                if (riderLabel.Active)
                {
                    var direction = riderLabel.transform.position - labelPosition;
                    var isVisible = true;
                    var isMainRiderLabelVisible = false;
                    var isGroupLeaderLabelVisible = false;

                    if (riderId != mainRiderId && riderId != groupLeaderId)
                    {
                        RaycastHit hit;

                        isVisible = Physics.Raycast(labelPosition, direction, out hit, maxDistance)
                                       && hit.transform == riderLabel.transform;

                        if (isVisible && mainRiderLabel != null && mainRiderLabel.Active)
                        {
                            direction = mainRiderLabel.transform.position - labelPosition;

                            isMainRiderLabelVisible =
                                Physics.Raycast(labelPosition, direction, out hit, maxDistance)
                                && hit.transform == riderLabel.transform;
                        }

                        if (isVisible && groupLeaderLabel != null && groupLeaderLabel.Active)
                        {
                            direction = groupLeaderLabel.transform.position - labelPosition;

                            isGroupLeaderLabelVisible =
                                Physics.Raycast(labelPosition, direction, out hit, maxDistance)
                                && hit.transform == riderLabel.transform;
                        }
                    }

                    visibility[riderId] = isVisible && !isMainRiderLabelVisible && !isGroupLeaderLabelVisible;
                }
            }

            return visibility;
        }

        /// <summary>
        /// Passing null, the default, hands name visibility back to the customization setting.
        /// Labels are updated immediately.
        /// </summary>
        public void ForceUpdateRiderTitles(bool? forceRiderLabelsEnabledValue = default)
        {
            ForceRiderLabelsVisibility = forceRiderLabelsEnabledValue;
            RiderLabelsEnabled = ForceRiderLabelsVisibility ?? rideScreenCustomizationManager.GetRiderLabels(rideScreenVariant).Visibility;

            UpdateRiderLabels();
        }

        private bool IsMainRider(IRouteRider rider)
        {
            return RouteVideo.Rider != null && RouteVideo.Rider.Id == rider.Id;
        }

        /// <summary>
        /// Only NetRider, TestRider and VirtualRider can be the group leader, and only while
        /// GroupLeaderFirebaseUid is set.
        /// </summary>
        private bool IsGroupLeader(IRouteRider rider)
        {
            if ((rider is NetRider || rider is TestRider || rider is VirtualRider) && !string.IsNullOrEmpty(GroupLeaderFirebaseUid))
            {
                return rider.FirebaseUid == GroupLeaderFirebaseUid;
            }
            return false;
        }

        /// <summary>
        /// Only NetRider riders count as friends, and a null friends list counts as no friends.
        /// </summary>
        private bool IsFriend(IRouteRider rider)
        {
            if (rider is NetRider)
            {
                return friends?.Any(f => f.FirebaseUid == rider.FirebaseUid) ?? false;
            }
            return false;
        }

        /// <summary>
        /// Returns the id of the first rider whose uid matches, or -1.
        /// </summary>
        private int GetGroupLeaderId()
        {
            if (!string.IsNullOrEmpty(GroupLeaderFirebaseUid))
            {
                foreach (var r in riders.Values)
                {
                    if (r.FirebaseUid == GroupLeaderFirebaseUid)
                    {
                        return r.Id;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Friends come first, then the followed rider, and both use alpha 0.72. Every other rider
        /// gets alpha 0.4.
        /// </summary>
        private Color GetRiderTitleBackgroundColor(IRouteRider rider)
        {
            if (IsFriend(rider))
                return Colors.WithAlpha(Colors.Design3.NonContextual.JonquilYellow.Surface, 0.72f);

            if (IsMainRider(rider))
                return Colors.WithAlpha(Colors.Design3.Background.Inset, 0.72f);

            return Colors.WithAlpha(Colors.Design3.Background.Canvas, 0.4f);
        }

        /// <summary>
        /// Scale grows linearly to 1 at distance 10, so 5 gives 0.5. After that, growth is tempered
        /// by a factor from VTMath.Lerp with the pairs (10, 1) and (MaxDistanceVisibilityModels,
        /// 0.5), then (MaxDistanceVisibilityModels, 0.5) and (200, 0.1). At 0 or below, or at 200
        /// and beyond, the scale is 0.
        /// </summary>
        private float GetDistanceScale(float riderDistance)
        {
            if (riderDistance <= 0)
                return 0.0f;

            if (riderDistance < 10.0f)
                return 0.1f * riderDistance;

            if (riderDistance < ARObject.MaxDistanceVisibilityModels)
                return 0.1f * riderDistance * VTMath.Lerp(10, 1, ARObject.MaxDistanceVisibilityModels, 0.5f, riderDistance);

            if (riderDistance < MaximumVisibilityDistance)
                return 0.1f * riderDistance * VTMath.Lerp(ARObject.MaxDistanceVisibilityModels, 0.5f, MaximumVisibilityDistance, 0.1f, riderDistance);

            return 0.0f;
        }

        /// <summary>
        /// VTMath.Lerp with the pairs (50, 1) and (200, 0), derived from MaximumVisibilityDistance
        /// and clamped to 0..1.
        /// </summary>
        private float GetNameViewAlpha(float riderDistance)
        {
            return Mathf.Clamp01(VTMath.Lerp(MaximumVisibilityDistance / 4, 1, MaximumVisibilityDistance, 0.0f, riderDistance));
        }

        private float GetValueViewAlpha(float riderDistance)
        {
            return Mathf.Clamp01(VTMath.Lerp(MaxValueViewVisibleDistance * 5 / 6, 1, MaxValueViewVisibleDistance, 0.0f, riderDistance));
        }

        /// <summary>
        /// The overtaking threshold always follows the remote value. The panorama is hidden only
        /// when it becomes disallowed, and labels are updated at once when name visibility changes.
        /// </summary>
        public void Handle(UserSettingsRemoteChangedMessage message)
        {
            UserSettingsDataRemote data = message.Data;
            OvertakingThreshold = (float)data.OvertakingDistance;
            if (AllowPanorama != data.AllowPanorama)
            {
                AllowPanorama = data.AllowPanorama;
                if(!AllowPanorama) {
                    HidePanorama();
                }
            }

            var riderLabelsEnabled = ForceRiderLabelsVisibility ?? rideScreenCustomizationManager.GetRiderLabels(rideScreenVariant).Visibility;
            if (RiderLabelsEnabled != riderLabelsEnabled)
            {
                RiderLabelsEnabled = riderLabelsEnabled;
                UpdateRiderLabels();
            }
        }

        /// <summary>
        /// Ignored when kudos are disabled locally. The sender is matched by uid among NetRider and
        /// RealRider entries only. With no match, FirstOrDefault yields a pair with a null Value
        /// and nothing is shown. A placeholder label ignores kudos, because the cast gives null.
        /// </summary>
        public void Handle(KudosReceivedMessage kudosReceivedMessage)
        {
            if (!RiderKudosEnabled)
            {
                return;
            }

            var kvp = riders.FirstOrDefault(r =>
            {
                if (r.Value.FirebaseUid == kudosReceivedMessage.SenderFirebaseUid)
                {
                    IRouteRider rider = r.Value;
                    return rider is NetRider || rider is RealRider;
                }
                return false;
            });

            if (kvp.Value != null && riderLabelViews.TryGetValue(kvp.Key, out RiderLabelBase riderLabelView))
            {
                (riderLabelView as RiderLabelView)?.ShowKudos(kudosReceivedMessage.Type);
            }
        }

        /// <summary>
        /// Only the first rider with the uid is checked. Returns null when no rider has that uid or
        /// the rider has no scene object.
        /// </summary>
        public ARLaneObject GetRiderObject(string firebaseUid)
        {
            var kvp = this.riders.FirstOrDefault(riders => riders.Value.FirebaseUid == firebaseUid);
            if (kvp.Value != null && riderObjects.TryGetValue(kvp.Key, out ARLaneObject riderObject))
            {
                return riderObject;
            }
            return null;
        }

        /// <summary>
        /// Lane is -1 for riders that already have an object and holds the computed lane for new
        /// ones. RemoveRidersOutside may push it and uses float.MaxValue to mark removal. Alpha is
        /// the lane fade copied into LaneVisibility.
        /// </summary>
        private class VisibleRiderItem
        {
            public IRouteRider Rider;
            public float ModelDistance;
            public float DeltaDistance;
            public bool ShowModel;

            public float Lane;
            public float Alpha;
        }
    }
}
