/*
 * Runs a watch-only ride screen. It creates a network watch controller that fits the event (group
 * ride, race or free ride) and gathers connected network riders, plus an optional virtual
 * group-ride leader, into one dictionary keyed by generated ids. Each frame it advances those
 * riders, feeds the riders update resolver and pushes the followed rider and sorted riders to the
 * app-state provider. One followed rider id, with -1 meaning none, drives the video position and
 * the screen; it changes by hand, on disconnect or finish, or through a throttled auto-follow of
 * the leading rider. Awake must resolve services before Initialize builds the network controller
 * and virtual leader, and Start hands both to the screen and turns the camera back on.
 */
using Sydenor.Backend.User;
using PeldaRia.Utils.Threading;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BelsadexForUnity;
using MPCommon.Model;
using PeldaRia.AR;
using PeldaRia.Assetbundles;
using PeldaRia.Utils;
using PeldaRia.Utils.Clocks;
using PeldaRia.GeoMaths;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Multiplayer.Model;
using Sydenor.Backend.Multiplayer.Message;
using Sydenor.Backend.Network;
using Sydenor.Backend.Network.SignalR.AppState.Models;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.Chat;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Training.Analytics;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Translation;
using Sydenor.Backend.AnalyticsNew.Model;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Logging.Metrics;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Sys;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.Sys.RemoteAnalytics.Basic;
using Sydenor.UI.Training;
using Sydenor.UI.Training.AR;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.UI.UIToolkit.Training;
using UnityEngine;

namespace Sydenor.UI.Spectator
{
    public class SpectatorScreenController : BaseRouteTrainingScreenController, 
        ISpectatorScreenController,
        IHandle<CompAppActionMessage>,
        IHandle<UserBannedMessage>
    {
        /// <summary>
        /// Holds network riders and the one virtual leader, if any, under ids from GenerateRiderId.
        /// AddRider also registers each rider with ridersUpdateResolver, and
        /// NetworkController_RiderRemoved removes it from both, so the two collections stay in
        /// step.
        /// </summary>
        private readonly Dictionary<int, IRouteRider> riders = new Dictionary<int, IRouteRider>();
        /// <summary>
        /// -1 stands for "no rider followed" throughout: FollowRider sets it when the id is not
        /// found, and GetNearestRiderId returns it when no candidate is left.
        /// </summary>
        private int followedRiderId = -1;
        private int virtualGroupLeaderRiderId = -1;
        /// <summary>
        /// Both timestamps are Clock.Now values compared through Clock.SecondsSince; the check
        /// stamp is updated only when a check finds nothing to change.
        /// </summary>
        private TimeSpan lastFollowingFirstRiderCheckTimestamp = TimeSpan.Zero;
        private TimeSpan lastAutoFollowActionTimestamp = TimeSpan.Zero;
        /// <summary>
        /// In seconds: the leading rider is looked up at most once every 5 s.
        /// </summary>
        private const int CheckFollowingFirstRiderInterval = 5;
        /// <summary>
        /// In seconds: after an automatic switch, no further automatic switch happens for 30 s.
        /// </summary>
        private const int AutoFollowChangeFirstRiderInterval = 30;
        private EventFinish eventFinish;
        private IAvatarInfoManager avatarInfoManager;
        private IAssetInstanceManager assetInstanceManager;
        private IMetricManager metricManager;
        private ITrainingAnalyticsManager trainingAnalyticsManager;
        private IPanoramaUsedEventDataCollector panoramaUsedEventDataCollector;

        public bool FollowLeader
        {
            get => userSettingsRemote.FollowLeader;
            set
            {
                // Writes and saves only on a real change, so setting the same value again causes
                // no remote save.
                if (userSettingsRemote.FollowLeader != value)
                {
                    if (value)
                    {
                        // Clearing the last auto-switch time removes the 30 s lock, so the next
                        // eligible check can switch right away instead of waiting out an earlier
                        // switch.
                        lastAutoFollowActionTimestamp = TimeSpan.Zero;
                    }

                    userSettingsRemote.FollowLeader = value;
                    userSettingsManager.SaveRemoteSettings(s => s.FollowLeader = value);
                }
            }
        }

        /// <summary>
        /// True for any event, group rides included, not only races.
        /// </summary>
        public bool IsOnlineRace => EventData != null;

        private SpectatorTrainingScreen Screen => screen as SpectatorTrainingScreen;
        private EventDetail EventData => settings?.EventData;
        private EventGroupRideDetail GroupRide => EventData as EventGroupRideDetail;
        private IRouteRider FollowedRider => riders.GetValueOrDefault(followedRiderId);

        /// <summary>
        /// Seconds since the event start on the server clock, negative before the start. It is NaN
        /// without an event, so comparisons such as OnlineRaceTime &gt; 0 come out false.
        /// </summary>
        public double OnlineRaceTime =>
            IsOnlineRace
                ? serverTimeSync.GetServerTimeSince(EventData.StartTimeUtc)
                : double.NaN;
        private bool VirtualGroupRideLeaderExists => virtualGroupLeaderRiderId > -1;

        public override RideScreenVariant RideScreenVariant => RideScreenVariant.Watch;
        public RideScreenVariant MainWidgetScreenVariant => RideScreenVariant.Route;
        public RideScreenVariant NearbyRidersWidgetScreenVariant => RideScreenVariant.Route;

        public override void Initialize(TrainingScreenSettings trainingScreenSettings, CancellationToken ct,
            Action<TrainingPreparedResult, TrainingScreen> prepareFinished)
        {
            // Base initialization runs first because settings, RouteData and EventData, used
            // below, come from it.
            base.Initialize(trainingScreenSettings, ct, prepareFinished);
            if (trainingScreenSettings.Route == null)
            {
                throw new ArgumentNullException(nameof(trainingScreenSettings.Route));
            }

            if (trainingScreenSettings.MultiplayerServerInfo == null)
            {
                throw new ArgumentNullException(nameof(trainingScreenSettings.MultiplayerServerInfo));
            }

            // Must be built before InitNetworkController, which passes it to the race watch
            // controller, and before Start passes it to Screen.Init.
            eventFinish = RouteUtils.InitEventFinishFromRoute(RouteData, trainingScreenSettings.IsRaceWatch());
            InitNetworkController(trainingScreenSettings.MultiplayerServerInfo);
            InitVirtualLeader();
            panoramaUsedEventDataCollector = new BasicPanoramaUsedEventDataCollector(analyticEventManager);
            // Asks for finish results only once a race has run for more than 10 s; a race watched
            // from its start does not ask here.
            if (networkController.IsRace && OnlineRaceTime > 10f)
            {
                RequestEventFinishResults();
            }

            if (settings.ImmediateTeleportToUser)
            {
                // The teleport coroutine resolves the target through FollowRider(string) and shows
                // a warning toast on any result other than Success.
                StartCoroutine(TryTeleportToUser(trainingScreenSettings.TeleportToUserFirebaseUid, FollowRider,
                    tr => { ShowTeleportToast(tr); }));
            }

            signalRAppStateProvider?.SetTrainingSessionPhase(AppTrainingSessionPhaseType.Active);
            // Joins the ride chat in spectator mode without awaiting it.
            JoinRideChatAsync(RideChatMode.Spectator).AsyncCall(memberName: nameof(Initialize));
        }

        private void ShowTeleportToast(TeleportResult result)
        {
            if (result != TeleportResult.Success)
            {
                new Toast(I18n.Get("TeleportToFriendFailedErrorMessage"), ToastStyle.Warning).Show(hideDuplicates: true);
            }
        }

        public override void Close()
        {
            base.Close();
            // Panorama analytics are sent only when an AR controller exists and the panorama was
            // passed.
            if (trainingARController != null && trainingARController.PassedPanorama)
            {
                panoramaUsedEventDataCollector
                    .withRouteId(RouteData.Id)
                    .withAllowPanorama(userSettingsManager.GetRemoteSettings().AllowPanorama)
                    .withMode(AnalyticPanoramaModeType.Spectator)
                    .SendAsync()
                    .AsyncCall(memberName: nameof(Close));
            }

            if (networkController != null)
            {
                // The controller is disposed, its events are unsubscribed and the field is
                // cleared. The null check then skips this block on a second Close, and Update
                // stops calling it.
                networkController.Dispose();
                networkController.MultiplayerClientDataManager.RiderConnected -= NetworkController_RiderConnected;
                networkController.MultiplayerClientDataManager.RiderRemoved -= NetworkController_RiderRemoved;
                networkController.ClientConnectionStateChanged -= NetworkController_ConnectionStateChanged;
                networkController = null;
            }

            signalRAppStateProvider?.EndTrainingSessionState();
            EndFrameRateMonitoring();
            SendPerformanceAndTrainingAnalyticEventsAsync().AsyncCall(memberName: nameof(Close));
        }

        /// <summary>
        /// The two sends run in sequence, so performance events go out only after the
        /// activity-completed send has finished.
        /// </summary>
        private async Task SendPerformanceAndTrainingAnalyticEventsAsync()
        {
            await trainingAnalyticsManager.SendActivityCompletedAsync();
            await SendPerformanceAnalyticEventsAsync();
        }

        protected override void Awake()
        {
            base.Awake();
            SetCrashHandlerScreenName("spectator");
            // Initialize relies on these fields: metricManager is passed to the network controller
            // and the two avatar managers build the virtual leader.
            avatarInfoManager = IoC.Get<IAvatarInfoManager>();
            assetInstanceManager = IoC.Get<IAssetInstanceManager>();
            trainingAnalyticsManager = IoC.Get<ITrainingAnalyticsManager>();
            metricManager = IoC.Get<IMetricManager>();
        }

        private void Start()
        {
            // Uses networkController and eventFinish, which Initialize creates, so Initialize has
            // to run before Start.
            Screen.Init(settings, ridersUpdateResolver, networkController, careerManager, eventFinish, customizationManager,
                userSettingsManager, rideChatController);
            // A virtual leader, when present, is followed from the start.
            if (VirtualGroupRideLeaderExists)
            {
                FollowVirtualGroupRideLeader();
            }

            // The camera was turned off in InitVideo. It is turned on again only after the screen
            // is set up and a first rider may be followed, so no unplaced frame shows.
            // A route without a video has none: InitVideo leaves it null.
            if (video != null)
            {
                video.UnityCamera.enabled = true;
            }
        }

        protected override void Update()
        {
            base.Update();
            networkController?.Update();
            CheckRidersCount();
            // AR plays only once an online event has begun; before the start, and outside any
            // event (NaN time), it stays paused.
            if (trainingARController != null)
            {
                if (IsOnlineRace && OnlineRaceTime > 0)
                {
                    trainingARController.Resume();
                }
                else
                {
                    trainingARController.Pause();
                }
            }

            var currentSeconds = Clock.Now.TotalSeconds;
            foreach (var rider in riders.Values)
            {
                // Network riders get zero elapsed time with the current clock seconds. Other
                // riders, such as the virtual leader, are advanced by the event's elapsed time and
                // not at all outside an online event.
                if (rider is NetRider)
                {
                    rider.Update(0f, currentSeconds);
                    continue;
                }

                if (IsOnlineRace)
                {
                    rider.Update(OnlineRaceTime, currentSeconds);
                }
            }

            // The group ride leader's Firebase uid is mapped to a local rider id, giving -1 when
            // there is no group ride or no such rider.
            var leaderId = GroupRide?.LeaderId;
            var leaderRiderId = ridersUpdateResolver.GetRiderWithFirebaseUid(leaderId)?.Id ?? -1;
            // The followed id and leader id, plus the AR rider keys when AR runs (null otherwise),
            // let the resolver sort and mark riders for this frame.
            ridersUpdateResolver.Update(followedRiderId, leaderRiderId, false, trainingARController != null ? trainingARController.ArRiders.Keys : null);
            CheckFirstRiderFollowing();
            // -OnlineRaceTime < 45 holds from 45 s before the start onwards. For example, a time
            // of -30 gives 30 < 45 and locks idle animations. Nothing in this class unlocks them
            // again.
            if (EventData != null && trainingARController != null && -OnlineRaceTime < 45)
            {
                trainingARController.LockIdleAnimations = true;
            }

            signalRAppStateProvider?.UpdateTrainingRideData(FollowedRider, ridersUpdateResolver.SortedRiders);
        }

        protected override void InitVideo()
        {
            base.InitVideo();
            if (video != null)
            {
                // Kept off until Start turns it back on.
                video.UnityCamera.enabled = false;
            }
        }

        void IHandle<CompAppActionMessage>.Handle(CompAppActionMessage message)
        {
            // A companion app Stop action closes the whole screen through Close.
            if (message.Action == CompAppIncomingActionType.Stop)
            {
                Close();
            }
        }

        public TeleportResult FollowRider(string firebaseUid)
        {
            // Uses the first rider with a matching uid. When none matches, FollowRider(-1) still
            // runs, which clears the current follow before the failure is returned.
            var rider = riders.Values.FirstOrDefault(r => r.FirebaseUid == firebaseUid);
            FollowRider(rider?.Id ?? -1);
            if (rider == null)
            {
                return TeleportResult.UnknownFailure;
            }

            return TeleportResult.Success;
        }

        public void FollowRider(int riderId)
        {
            // A found rider is attached to the video and the video jumps to that rider's frame. An
            // unknown id, -1 included, detaches the video rider. The screen is told in both cases,
            // receiving null when no rider was found.
            if (riders.TryGetValue(riderId, out var rider))
            {
                followedRiderId = riderId;
                if (video != null)
                {
                    video.Rider = rider;
                    var frame = GetFrameForSkip(rider);
                    video.VideoPlayer.Seek(frame);
                }
            }
            else
            {
                followedRiderId = -1;
                if (video != null)
                {
                    video.Rider = null;
                }
            }

            // The direct cast assumes every rider found in the dictionary is a SydenorRider; a
            // rider of another type would throw here.
            Screen.FollowRider((SydenorRider) rider);
        }

        public IList<IRouteRider> GetRidersList()
        {
            // Keeps the resolver's sort order and leaves out riders that have finished.
            return ridersUpdateResolver.SortedRiders.Where(r => !r.IsAtFinish).ToList();
        }

        private void RequestEventFinishResults()
        {
            // Repeats the race check so the request is safe from any caller.
            if (networkController.IsRace)
            {
                networkController.MultiplayerClientDataManager.RequestFinishEventFinishResults();
            }
        }

        private void FollowVirtualGroupRideLeader()
        {
            FollowRider(virtualGroupLeaderRiderId);
        }

        private void NetworkController_RiderConnected(NetRider rider)
        {
            // A rider whose uid is already present is dropped without being added or subscribed.
            if (riders.Values.Any(r => r.FirebaseUid == rider.FirebaseUid))
            {
                return;
            }

            rider.FinishLineCrossed += Rider_FinishLineCrossed;
            rider.Id = GenerateRiderId();
            if (IsMultiLap)
            {
                // On a multi-lap event the rider is told the lap count and lap length so its lap
                // distance wraps per lap.
                rider.SetMultiLap(EventData.Laps, RouteData.RouteOverview.LapDistanceMeters);
            }

            AddRider(rider);
            // Only a rider that is alone in the dictionary is followed automatically. With a
            // virtual leader present the count is already above 1, so the first network rider is
            // not followed.
            if (riders.Count == 1)
            {
                FollowRider(rider.Id);
            }
        }

        private void NetworkController_RiderRemoved(NetRider rider)
        {
            // Unsubscribes and removes the rider from both collections. If it was followed,
            // following moves to the nearest unfinished rider or is cleared. The ban handler goes
            // through this same path.
            rider.FinishLineCrossed -= Rider_FinishLineCrossed;
            riders.Remove(rider.Id);
            ridersUpdateResolver.RemoveRider(rider.Id);
            if (followedRiderId == rider.Id)
            {
                FollowRider(GetNearestRiderId(rider));
            }
        }

        private void InitVirtualLeader()
        {
            // A virtual leader is made only in competitive mode, for a group ride that carries a
            // virtual leader setting.
            if (!IsCompetitiveMode)
            {
                return;
            }

            if (!(EventData is EventGroupRideDetail groupRide))
            {
                return;
            }

            if (groupRide.VirtualLeaderSetting == null)
            {
                return;
            }

            var trajectory = new Trajectory();
            // The trajectory pairs each geometry point with its route distance in the same order,
            // so the virtual rider can be placed by distance along the route.
            var distances = settings.Route.Geometry.Select(x => x.Distance).ToArray();
            var geoPoints = settings.Route.Geometry.Select(x =>
                    new GeoPoint(x.Latitude, x.Longitude, x.Altitude))
                .ToArray();
            trajectory.Load(geoPoints, distances);
            var rider = groupRide.VirtualLeaderSetting;
            UserAvatarSetup setup = null;
            if (!string.IsNullOrEmpty(rider.FirebaseUId))
            {
                setup = avatarInfoManager.GetAnyUserAvatarSetup(rider.FirebaseUId);
            }

            // A missing uid, or a uid with no stored setup, falls back to a gender-based preset.
            if (setup == null)
            {
                var preset = assetInstanceManager.GetPresetData(VirtualRider.GetAvatarPreset(rider.Gender));
                setup = new UserAvatarSetupBuilder()
                    .WithPreset(preset)
                    .Build();
            }

            // Female uses the female forced preset and any other gender the male one. The event's
            // value takes precedence over the group ride's, and the forced preset replaces the
            // avatar only when one is set.
            var forcedPresetId = rider.Gender == UserGender.Female
                ? settings.EventData?.ForcePresetFemaleId ?? settings.GroupRide?.ForcePresetFemaleId
                : settings.EventData?.ForcePresetMaleId ?? settings.GroupRide?.ForcePresetMaleId;

            if (forcedPresetId != null)
            {
                setup = assetInstanceManager.ApplyForcedPreset(setup, (int)forcedPresetId);
            }

            // The setting object itself receives the avatar and route before it is wrapped in the
            // VirtualRider.
            rider.AvatarSetup = setup;
            rider.Route = trajectory;
            var ghostRider = new VirtualRider(rider);
            virtualGroupLeaderRiderId = GenerateRiderId();
            ghostRider.Id = virtualGroupLeaderRiderId;
            AddRider(ghostRider);
        }

        private void AddRider(IRouteRider rider)
        {
            // Dictionary.Add throws on a duplicate id, so ids have to come from GenerateRiderId.
            riders.Add(rider.Id, rider);
            ridersUpdateResolver.AddRider(rider);
        }

        private void InitNetworkController(MultiplayerServerInfo serverInfo)
        {
            var networkControllerSetting = GetNetworkControllerSettings(serverInfo);
            if (EventData != null)
            {
                // Group rides and free rides pass the user's Firebase uid, while races instead
                // pass eventFinish.
                if (GroupRide != null)
                {
                    networkController = NetworkControllerWatch.CreateNetworkWatchControllerForGroupRide(serverTimeSync,
                        EventData, networkControllerSetting, messenger, metricManager, userProfileManager.GetUser().FirebaseUid);
                }
                else
                {
                    networkController = NetworkControllerWatch.CreateNetworkWatchControllerForRace(serverTimeSync,
                        EventData, eventFinish, networkControllerSetting, messenger, metricManager);
                }
            }
            else
            {
                networkController = NetworkControllerWatch.CreateNetworkWatchControllerForRide(networkControllerSetting, messenger, metricManager,
                    userProfileManager.GetUser().FirebaseUid);
            }

            // These subscriptions are removed in Close in the same order after the controller is
            // disposed.
            networkController.MultiplayerClientDataManager.RiderConnected += NetworkController_RiderConnected;
            networkController.MultiplayerClientDataManager.RiderRemoved += NetworkController_RiderRemoved;
            networkController.ClientConnectionStateChanged += NetworkController_ConnectionStateChanged;
            kudosManager.SetNewSession(null);
        }

        private void Rider_FinishLineCrossed(IRouteRider rider)
        {
            // When the followed rider finishes, following moves to the nearest unfinished rider,
            // since finished riders are excluded there.
            if (followedRiderId == rider.Id)
            {
                FollowRider(GetNearestRiderId(rider));
            }
        }

        private float GetFrameForSkip(IRouteRider rider)
        {
            // With AR the camera trails the rider by a follow distance, so the frame is taken that
            // far behind. For example, a lap distance of 100 m with an 8 m follow distance gives
            // the frame at 92 m, and a rider at 5 m gives 0. Lap distance keeps the frame within
            // the current lap on multi-lap routes.
            if (trainingARController != null)
            {
                var playerPos =
                    TrainingARController.GetCameraFollowDistance(trainingARController.RiderCameraDistance);
                var riderPos = (float)rider.LapDistance;
                var delta = Mathf.Max(0, riderPos - playerPos);
                return video.VideoPlayerControl.VideoSyncSource.GetVideoFrameAtDistance(delta);
            }

            // Negative lap distances are clamped to 0 so the lookup never asks for a point before
            // the route start.
            var distance = Mathf.Max(0, (float)rider.LapDistance);
            return video.VideoPlayerControl.VideoSyncSource.GetVideoFrameAtDistance(distance);
        }

        private int GenerateRiderId()
        {
            // The generator receives the current keys; AddRider would throw if it returned one
            // already in use.
            return IdGenerator.GenerateId(riders.Keys);
        }

        public void FollowNearestRider()
        {
            // When nothing is followed the reference distance is 0, so the unfinished rider
            // closest to the route start is chosen.
            FollowRider(GetNearestRiderId(FollowedRider));
        }

        private int GetNearestRiderId(IRouteRider disconnectedRider)
        {
            // Picks the unfinished rider whose route distance is closest to the reference rider's.
            // For example, a reference at 1000 m with riders at 950 m and 1100 m picks 950 m (50
            // vs 100). With a null reference no id is excluded, because an int never equals null.
            var nearest = riders.Values.Where(rider => rider.Id != disconnectedRider?.Id && !rider.IsAtFinish)
                .OrderBy(rider => Math.Abs(rider.RouteDistance - (disconnectedRider?.RouteDistance ?? 0))).FirstOrDefault();
            return nearest?.Id ?? -1;
        }

        private void CheckRidersCount()
        {
            // Runs every frame; the virtual leader counts as a rider, so it alone keeps the dialog
            // hidden.
            Screen.HandleNoRiderDialog(riders.Count == 0);
        }
        
        private void CheckFirstRiderFollowing()
        {
            if (!FollowLeader)
            {
                return;
            }

            // After an automatic switch, these checks stay suppressed for 30 s. A switch at t=100
            // blocks them until t=130, and since the check stamp was not updated by the switch,
            // the next check then runs at once.
            if (Clock.SecondsSince(lastAutoFollowActionTimestamp) < AutoFollowChangeFirstRiderInterval)
            {
                return;
            }
        
            if (Clock.SecondsSince(lastFollowingFirstRiderCheckTimestamp) < CheckFollowingFirstRiderInterval)
            {
                return;
            }

            // The leading rider is the unfinished one with the greatest route distance.
            var firstRider = riders.Values
                .Where(u => !u.IsAtFinish)
                .OrderByDescending(u => u.RouteDistance)
                .FirstOrDefault();
            
            // When there is no leader or it is already followed, only the check stamp moves,
            // delaying the next look by 5 s.
            if (firstRider == null || followedRiderId == firstRider.Id)
            {
                lastFollowingFirstRiderCheckTimestamp = Clock.Now;
                return;
            }

            FollowRider(firstRider.Id);
            lastAutoFollowActionTimestamp = Clock.Now;
        }

        void IHandle<UserBannedMessage>.Handle(UserBannedMessage message)
        {
            // Bans without a uid are ignored, as are all bans while the anticheat-support flag is
            // on. Only network riders can be removed, never the virtual leader.
            if (string.IsNullOrEmpty(message?.FirebaseUid))
            {
                return;
            }
            
            if (featureFlagManager.GetBool(FeatureFlag.DisableAnticheatSupport))
            {
                return;
            }
            
            if (riders.Values.FirstOrDefault(r => r.FirebaseUid == message.FirebaseUid) is not NetRider bannedUser)
            {
                return;
            }
            
            // The banned rider is removed through the disconnect path, and the screen then shows
            // the ban notice.
            NetworkController_RiderRemoved(bannedUser);
            
            Screen.HandleUserBanned(message.UserName, message.IsMainRider);
        }
        
        /// <summary>
        /// This and the following overrides have empty bodies, so these base-class hooks for the
        /// user's own riding, input, kudos, laps and screenshots do nothing on the watch screen.
        /// </summary>
        protected override void InitTraining()
        {
        }

        protected override void InitTestRidersController()
        {
        }

        protected override void InitMovingChecker()
        {
        }

        protected override void OnMovingChanged(bool moving)
        {
        }

        protected override void UpdateShiftingControlsVisibility()
        {
        }

        protected override void UpdateDrafting()
        {
        }

        public override void HandleIncrease()
        {
        }

        public override void HandleDecrease()
        {
        }

        protected override void HandleScreenshot()
        {
        }

        protected override void HandleKudos()
        {
        }

        protected override void HandleCreateLap()
        {
        }

        protected override ActivitySummaryViewModel CreateSummary(ITrainingActivity activity)
        {
            // No activity summary is produced on the watch screen.
            return null;
        }
    }
}
