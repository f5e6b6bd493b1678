/*
 * Builds the TrainingScreenSettings used to start a ride, with a spectator path and a riding path.
 * The riding path fetches event, workout and route details in that order, asks for multiplayer
 * server info, runs the start checks (subscription, reverse trial, event registration and entry),
 * and loads AR data and avatar prefabs. It then picks a TrainingScreenSettings factory method from
 * the event type, workout, control workout type or tutorial flag, and falls back to free training.
 * Required steps go through TrainingStartUtils.HandleMandatoryTaskAsync with a network and a
 * service failure reason; extras such as partners, friends and multiplayer info go through
 * HandleOptionalTaskAsync with a warning text. The class's own checks fail by throwing
 * TrainingStartException, and its only fields are readonly dependencies set once in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client.Model.Exceptions;
using Sydenor.Backend.AR;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Event;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Friend;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Multiplayer;
using Sydenor.Backend.Multiplayer.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.PacePartner.Model;
using Sydenor.Backend.Route.VirtualPartner;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training.Riders.VirtualPartner;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Backend.Utils.Training;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Workout.ControlWorkout;
using Sydenor.Backend.Workout.Model;
using Sydenor.Backend.Translation;
using PeldaRia.AR;
using PeldaRia.Logging;
using Sydenor.Backend.User;
using Sydenor.Backend.User.ReverseTrial;
using Sydenor.Backend.User.Subscription;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Tutorial;
using ILogger = NLog.ILogger;

namespace Sydenor.UI.Training.Settings
{
    /// <summary>
    /// Stateless apart from its injected managers, so one instance can serve repeated
    /// CreateSettingsAsync calls; each call fetches fresh data.
    /// </summary>
    public class TrainingScreenSettingsFactory : ITrainingScreenSettingsFactory
    {
        /// <summary>
        /// Used only by the AR loading path, to log corrupted or failed AR files.
        /// </summary>
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        
        // Mandatory managers - 'not nullable'
        private readonly Backend.AR.ARManager arManager;
        private readonly IAvatarInfoManager avatarInfoManager;
        private readonly IAssetInstanceManager assetInstanceManager;
        private readonly IUserSubscriptionManager userSubscriptionManager;
        private readonly IUserSettingsManager userSettingsManager;
        private readonly IUserProfileManager userProfileManager;
        private readonly IRouteManager routeManager;
        private readonly IEventManager eventManager;
        private readonly IVirtualPartnerManager virtualPartnerManager;
        private readonly IWorkoutManager workoutManager;
        private readonly IServerDateTimeProvider serverDateTimeProvider;
        private readonly DeviceSetManager deviceSetManager;
        private readonly ReverseTrialManager reverseTrialManager;
        private readonly IMultiplayerDataManager multiplayerDataManager;
        private readonly IFriendManager friendsManager;
        private readonly IRideTutorialManager rideTutorialManager;
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly IUserAvatarManager userAvatarManager;
        
        /// <summary>
        /// Every dependency is required: a null argument throws ArgumentNullException naming that
        /// parameter, so no method below needs to null-check its managers.
        /// </summary>
        public TrainingScreenSettingsFactory(
            IUserSettingsManager userSettingsManager, 
            IUserSubscriptionManager userSubscriptionManager,
            IRouteManager routeManager, 
            IEventManager eventManager, 
            IWorkoutManager workoutManager,
            ARManager arManager, 
            IAvatarInfoManager avatarInfoManager, 
            IAssetInstanceManager assetInstanceManager,
            IVirtualPartnerManager virtualPartnerManager,
            IServerDateTimeProvider serverDateTimeProvider,
            DeviceSetManager deviceSetManager,
            ReverseTrialManager reverseTrialManager,
            IMultiplayerDataManager multiplayerDataManager,
            IUserProfileManager userProfileManager,
            IFriendManager friendsManager,
            IRideTutorialManager rideTutorialManager,
            IFeatureFlagManager featureFlagManager,
            IUserAvatarManager userAvatarManager)
        {
            // Mandatory stuff
            this.routeManager = routeManager ?? throw new ArgumentNullException(nameof(routeManager));
            this.arManager = arManager ?? throw new ArgumentNullException(nameof(arManager));
            this.avatarInfoManager = avatarInfoManager ?? throw new ArgumentNullException(nameof(avatarInfoManager));
            this.assetInstanceManager = assetInstanceManager ?? throw new ArgumentNullException(nameof(assetInstanceManager));
            this.userSettingsManager = userSettingsManager ?? throw new ArgumentNullException(nameof(userSettingsManager));
            this.userSubscriptionManager = userSubscriptionManager ?? throw new ArgumentNullException(nameof(userSubscriptionManager));
            this.eventManager = eventManager ?? throw new ArgumentNullException(nameof(eventManager));
            this.workoutManager = workoutManager ?? throw new ArgumentNullException(nameof(workoutManager));
            this.virtualPartnerManager = virtualPartnerManager ?? throw new ArgumentNullException(nameof(virtualPartnerManager));
            this.serverDateTimeProvider = serverDateTimeProvider ?? throw new ArgumentNullException(nameof(serverDateTimeProvider));
            this.deviceSetManager = deviceSetManager ?? throw new ArgumentNullException(nameof(deviceSetManager));
            this.reverseTrialManager = reverseTrialManager ?? throw new ArgumentNullException(nameof(reverseTrialManager));
            this.multiplayerDataManager = multiplayerDataManager ?? throw new ArgumentNullException(nameof(multiplayerDataManager));
            this.userProfileManager = userProfileManager ?? throw new ArgumentNullException(nameof(userProfileManager));
            this.friendsManager = friendsManager ?? throw new ArgumentNullException(nameof(friendsManager));
            this.rideTutorialManager = rideTutorialManager ?? throw new ArgumentNullException(nameof(rideTutorialManager));
            this.featureFlagManager = featureFlagManager ?? throw new ArgumentNullException(nameof(featureFlagManager));
            this.userAvatarManager = userAvatarManager ?? throw new ArgumentNullException(nameof(userAvatarManager));
        }

        /// <summary>
        /// Entry point. WatchMode selects the spectator path, which skips workouts and all
        /// subscription and registration checks; any other request takes the riding path.
        /// </summary>
        public async Task<TrainingScreenSettings> CreateSettingsAsync(TrainingPrepareSettingsData settings, CancellationToken token = default)
        {
            if (settings.WatchMode)
            {
                return await CreateWatchSettingsAsync(settings, token);
            }

            return await CreateTrainingSettingsAsync(settings, token);
        }

        /// <summary>
        /// The order of steps matters: the route depends on the event and workout, and multiplayer
        /// info needs the route id. Permission checks run before the AR download and avatar
        /// prefetch, so a refused start does not load those files.
        /// </summary>
        private async Task<TrainingScreenSettings> CreateTrainingSettingsAsync(TrainingPrepareSettingsData settings, CancellationToken ct)
        {
            // Event and workout come first because TryGetRouteDetailAsync takes the event's route
            // before settings.RouteId and uses the workout's recommended route when no id is set.
            var eventData = await TryGetEventDetailAsync(settings, ct);
            var workoutData = await TryGetWorkoutDetailAsync(settings, ct);
            var routeData = await TryGetRouteDetailAsync(settings, eventData, workoutData, ct);
            
            // We need to check any multiplayer rides first
            var serverInfo = await TryGetMultiplayerServerInfo(routeData.Id, settings, eventData);
            
            // Can throw TrainingStartException for subscription, reverse trial, registration,
            // entry, time sync or smart trainer rules; it also auto-registers the user for an
            // event they are not yet registered for.
            await CheckPermissionsToStartAsync(settings, eventData, ct);

            // The route creator preview flag is passed on so the AR file is fetched for the
            // preview rather than the published route.
            var (arData, arRoute) = await TryGetArDataAsync(routeData, settings.AsRouteCreatorPreview, ct);

            // Events win over everything else: a group ride or race returns here even when a
            // workout id or control workout type is also set. A workout is used only when there is
            // no event.
            switch (eventData)
            {
                case EventGroupRideDetail eventGroupRideDetail:
                    return TrainingScreenSettings.CreateGroupRide(routeData, arData, arRoute, serverInfo, eventGroupRideDetail, settings.SessionId, await TryGetFriendsListAsync(ct), routeData.RouteClimbs);
                case EventRaceDetail eventRaceDetail:
                    // Races also receive the route segments; group rides get only the climbs.
                    return TrainingScreenSettings.CreateRace(routeData, arData, arRoute, serverInfo, eventRaceDetail, settings.SessionId, await TryGetFriendsListAsync(ct), routeData.RouteSegments, routeData.RouteClimbs);
                case null when workoutData != null:
                    return TrainingScreenSettings.CreateWorkout(workoutData, routeData, arData, arRoute, serverInfo, settings.SessionId);
            }

            // Reached only when there is no event and no workout, since the workout case has
            // already returned. A missing target value becomes 0 through GetValueOrDefault.
            if (eventData == null && settings.ControlWorkoutType == ControlWorkoutType.Power)
            {
                return TrainingScreenSettings.CreatePowerControlWorkout(routeData, arData, arRoute, serverInfo,
                    settings.ControlWorkoutTargetValue.GetValueOrDefault(), settings.SessionId);
            }

            // Same rules as the power case, with Power checked first, so one request cannot
            // produce both kinds of control workout.
            if (eventData == null && settings.ControlWorkoutType == ControlWorkoutType.Slope)
            {
                return TrainingScreenSettings.CreateSlopeControlWorkout(routeData, arData, arRoute, serverInfo,
                    settings.ControlWorkoutTargetValue.GetValueOrDefault(), settings.SessionId);
            }

            // The tutorial gets no server info; TryGetMultiplayerServerInfo returns null for
            // tutorials anyway. ChooseTutorialRideAsync returns a tuple whose first element is
            // discarded, and its rider and entity types select the scenario.
            if (eventData == null && settings.Tutorial)
            {
                var (_, riderType, entityType) = await rideTutorialManager.ChooseTutorialRideAsync(ct);
                var scenario = rideTutorialManager.GetRideTutorialScenario(riderType, entityType);
                return TrainingScreenSettings.CreateTutorial(routeData, arData, arRoute, settings.SessionId, scenario);
            }
            
            // Free training is the fallback when no earlier case matched. The awaited arguments
            // run one after another in argument order: virtual partners, pace partners, then
            // friends. These are optional, so a failure in any of them does not stop the start.
            return TrainingScreenSettings.CreateTraining(
                routeData,
                arData,
                arRoute,
                serverInfo,
                routeData.RouteSegments,
                routeData.RouteClimbs,
                await TryGetVirtualPartnersAsync(routeData.Id, ct),
                await TryGetPacePartnersAsync(routeData.Id),
                settings.TeleportToUserFirebaseUid,
                settings.SessionId,
                await TryGetFriendsListAsync(ct),
                settings.AsRideNext,
                settings.AsLongTermChallengeStage,
                ShouldOpenFocusMode(settings, routeData),
                settings.AsRouteCreatorPreview
            );
        }

        /// <summary>
        /// Spectator path: no workout is fetched, CheckPermissionsToStartAsync is not run, and AR
        /// data is always loaded without the creator preview flag.
        /// </summary>
        private async Task<TrainingScreenSettings> CreateWatchSettingsAsync(TrainingPrepareSettingsData settings,
            CancellationToken ct)
        {
            var eventData = await TryGetEventDetailAsync(settings, ct);
            // A null workout means the route comes from the event or from settings.RouteId.
            var routeData = await TryGetRouteDetailAsync(settings, eventData, null, ct);
            
            // We need to check any multiplayer rides first
            var serverInfo = await TryGetMultiplayerServerInfo(routeData.Id, settings, eventData);

            // Checks run after the route and server info are fetched; a null event passes, so
            // watching a plain route is allowed.
            await CheckEventWatchableAsync(eventData);

            var (arData, arRoute) = await TryGetArDataAsync(routeData, false, ct);

            // eventData may be null here and is passed as is.
            return TrainingScreenSettings.CreateSpectator(routeData, arData, arRoute, serverInfo, eventData, await TryGetFriendsListAsync(ct), settings.TeleportToUserFirebaseUid);
        }

        /// <summary>
        /// Runs in this order: subscription, cancellation check, then auto-registration and entry
        /// checks for events. Non-event rides stop after the subscription check.
        /// </summary>
        private async Task CheckPermissionsToStartAsync(TrainingPrepareSettingsData settings, EventDetail? eventData, CancellationToken ct)
        {
            // Cannot do these things for a tutorial
            if (settings.Tutorial)
            {
                // Tutorials skip every check, including the subscription check.
                return;
            }
            // Subscription check
            if (AppConfig.CheckSubscription)
            {
                // Computed before the subscription check because the reverse trial free-meters
                // path allows only activities available in the paused state.
                var isActivityAvailableInPausedState = IsActivityAvailableInPausedState(eventData);
                await CheckSubscriptionAsync(isActivityAvailableInPausedState);
            }

            // Cancellation is checked after the subscription step, so a cancel during the
            // subscription fetch does not go on to registration.
            ct.ThrowIfCancellationRequested();

            // Event auto-register + check
            if (eventData == null)
            {
                return;
            }

            // An unregistered user is registered automatically, then CheckEventEnterableAsync
            // still runs, so registration alone does not allow entry.
            if (!eventData.IsUserRegistered)
            {
                await TryRegisterToEventAsync(eventData, ct);
                ct.ThrowIfCancellationRequested();
            }

            await CheckEventEnterableAsync(eventData);
            ct.ThrowIfCancellationRequested();
        }

        private static bool IsActivityAvailableInPausedState(EventDetail eventData)
        {
            // True only when there is no event. Any event, race or group ride, yields false, which
            // later makes a free-meters reverse trial throw
            // SubscriptionReverseTrialNotValidActivity.
            return eventData == null; // Race events can not be available in the paused state
        }

        /// <summary>
        /// Returns quietly when the subscription is valid or a reverse trial covers the ride;
        /// otherwise it throws with the most specific reason: device not allowed, then expired,
        /// then Unknown.
        /// </summary>
        private async Task CheckSubscriptionAsync(bool isActivityAvailableInPausedState)
        {
            // The fetch goes through HandleMandatoryTaskAsync, so a failed call becomes a start
            // failure with the network or service reason instead of being skipped.
            var subscription = await TrainingStartUtils.HandleMandatoryTaskAsync(
                () => userSubscriptionManager.GetUserSubscriptionAsync(true), 
                TrainingStartFailureReason.SubscriptionFetchNetworkError, 
                TrainingStartFailureReason.SubscriptionFetchServiceError);

            // The development flag IgnoreNumberOfDevicesCheck switches to the validity property
            // that leaves out the device count.
            var subscriptionCheck = AppConfig.Development.IgnoreNumberOfDevicesCheck ? subscription.IsValidWithoutDeviceCheck : subscription.IsValid;
            if (subscriptionCheck)
            {
                return;   
            }
            
            // Checked before the reverse trial, so a blocked device fails even if a daily pass or
            // free meters would cover the ride.
            if (!subscription.DeviceAllowed && !AppConfig.Development.IgnoreNumberOfDevicesCheck)
            {
                throw new TrainingStartException(TrainingStartFailureReason.SubscriptionDeviceNotAllowed);
            }

            // Reached only when the subscription is invalid and the device is allowed; a reverse
            // trial can still let the ride start.
            if (await TryCheckReverseTrial(isActivityAvailableInPausedState))
            {
                return;
            }

            if (subscription.IsExpired)
            {
                throw new TrainingStartException(TrainingStartFailureReason.SubscriptionExpired);
            }
            else
            {
                throw new TrainingStartException(TrainingStartFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Returns true when a daily pass is active, false when there is neither a daily pass nor
        /// free meters, and otherwise validates the free-meters case. For example, a non-event ride
        /// with MetersAvailable 500 returns true, while MetersAvailable 0 throws
        /// SubscriptionReverseTrialNoMetersAvailable.
        /// </summary>
        private async Task<bool> TryCheckReverseTrial(bool isActivityAvailableInPausedState)
        {
            // The daily pass is checked first and needs no activity check, so events are allowed
            // under a daily pass.
            if (await reverseTrialManager.TryRefreshIsInDailyPassAsync())
            {
                return true;
            }

            if (!await reverseTrialManager.TryRefreshIsInFreeMetersAsync())
            {
                return false;    
            }
            
            if (!isActivityAvailableInPausedState)
            {
                throw new TrainingStartException(TrainingStartFailureReason.SubscriptionReverseTrialNotValidActivity);
            }
            
            // Called before MetersAvailable is read, so the meters check sees the state prepared
            // for this training.
            reverseTrialManager.PrepareTraining();

            // Zero or negative meters throws instead of returning false, so the caller's expired
            // or unknown reasons are not used here.
            if (reverseTrialManager.MetersAvailable <= 0)
            {
                throw new TrainingStartException(TrainingStartFailureReason.SubscriptionReverseTrialNoMetersAvailable);
            }

            return true;
        }

        /// <summary>
        /// Returns (null, null) for non-AR routes. For AR routes it returns both values or throws.
        /// The attempt parameter limits recursion: a corrupted file is deleted and fetched again
        /// once.
        /// </summary>
        private async Task<(ARData?, ARRoute?)> TryGetArDataAsync(RouteDetail route, bool isRouteCreatorPreview, CancellationToken ct, int attempt = 0)
        {
            if (!route.IsAr)
            {
                return (null, null);
            }

            // Clear the AR cache if needed, before starting the training.
            arManager.ClearCacheByCapacity();
            
            // The cache is trimmed first, then the file is fetched or found locally; a null or
            // empty path leads to ARDataFetchGeneralError below.
            var arPath = await TrainingStartUtils.HandleMandatoryTaskAsync(
                () => arManager.GetARFileAsync(route, isRouteCreatorPreview, ct), 
                TrainingStartFailureReason.ARDataFetchNetworkError, 
                TrainingStartFailureReason.ARDataFetchServiceError);
            
            ct.ThrowIfCancellationRequested();

            ARData? arData = null;

            // With an empty path nothing is loaded, arData stays null, and the throw below runs.
            if (!string.IsNullOrEmpty(arPath))
            {
                try
                {
                    arData = await arManager.LoadARData(arPath, ct);
                }
                catch (Exception ex) when (ex is JsonException or IOException)
                {
                    // On the first call (attempt 0) a JSON or IO failure removes the local file
                    // and retries with attempt 1. If the retry fails the same way, only an error
                    // is logged, and the null arData then throws ARDataFetchGeneralError.
                    if (attempt < 1)
                    {
                        Log.Warn(ex, "ArData for route: {RouteId} are corrupted, file will be removed", route.Id);

                        arManager.RemoveArFile(route.Id);
                        attempt++;
                        return await TryGetArDataAsync(route, isRouteCreatorPreview, ct, attempt);
                    }
                    
                    Log.Error(ex ,"ArData for route: {RouteId} are corrupted and too many attempts", route.Id);
                }
                catch (OperationCanceledException)
                {
                    // pass through
                }
                catch (Exception ex)
                {
                    // Any other load failure is logged and swallowed, so it also ends in the
                    // ARDataFetchGeneralError throw.
                    Log.Error(ex ,"LoadARData failed for route: {RouteId}", route.Id);
                    // Pass through
                }
                // A cancellation swallowed by the catch above is raised here, so a cancelled start
                // is reported as cancellation, not as an AR failure.
                ct.ThrowIfCancellationRequested();
            }

            // ArData load failed, we cant continue
            if (arData == null)
            {
                // Reached on an empty path, a failed load or a second corrupt read.
                throw new TrainingStartException(TrainingStartFailureReason.ARDataFetchGeneralError);
            }

            // The ARRoute is built from the loaded route and version inside Task.Run, so the
            // construction runs on the thread pool, and its failures are mapped to the AR fetch
            // reasons.
            var arRoute = await TrainingStartUtils.HandleMandatoryTaskAsync(
                () => Task.Run(() =>
                {
                    return new ARRoute(arData.Route, arData.Version);
                }, ct),
                TrainingStartFailureReason.ARDataFetchNetworkError,
                TrainingStartFailureReason.ARDataFetchServiceError);
            ct.ThrowIfCancellationRequested();

            // Prefetch avatar data
            await TrainingStartUtils.HandleMandatoryTaskAsync(
                () => PrefetchAvatarDataAsync(ct),
                TrainingStartFailureReason.AvatarFetchNetworkError,
                TrainingStartFailureReason.AvatarFetchServiceError);

            // The avatar prefetch above must succeed before this returns, so an AR ride never
            // starts without the user and default prefabs.
            return (arData, arRoute);
        }

        /// <summary>
        /// Loads the current user's avatar prefabs first, then the default ones. Either load
        /// returning false throws AvatarFetchGeneralError, so true is the only value it returns.
        /// </summary>
        private async Task<bool> PrefetchAvatarDataAsync(CancellationToken ct)
        {
            var setup = await avatarInfoManager.GetCurrentUserAvatarSetupAsync(ct);
            ct.ThrowIfCancellationRequested();
            var userPrefabsLoaded = await assetInstanceManager.LoadPrefabsAsync(setup, true, ct);
            ct.ThrowIfCancellationRequested();

            if (!userPrefabsLoaded)
            {
                throw new TrainingStartException(TrainingStartFailureReason.AvatarFetchGeneralError);
            }
            
            var defaultPrefabsLoaded = await assetInstanceManager.LoadDefaultPrefabsAsync(ct);
            ct.ThrowIfCancellationRequested();
            if (!defaultPrefabsLoaded)
            {
                throw new TrainingStartException(TrainingStartFailureReason.AvatarFetchGeneralError);
            }
            
            return true;
        }

        /// <summary>
        /// Route id priority: the event's route, then settings.RouteId, then the workout's
        /// recommended route, then a fixed fallback id. Creator previews bypass all of this and
        /// load from the preview file.
        /// </summary>
        private async Task<RouteDetail> TryGetRouteDetailAsync(TrainingPrepareSettingsData settings, EventDetail? eventData, WorkoutDetail? workout, CancellationToken ct)
        {
            // The preview route returns straight away, skipping the null, consistency and
            // multi-lap steps below.
            if(settings.AsRouteCreatorPreview) {
                return await TrainingStartUtils.HandleMandatoryTaskAsync(
                    () => routeManager.GetCreatorPreviewRouteDetail(settings.RouteCreatorPreviewFilePath, ct),
                    TrainingStartFailureReason.RouteFetchNetworkError,
                    TrainingStartFailureReason.RouteFetchServiceError
                );
            }
            var routeId = eventData?.Route.Id ?? settings.RouteId;
            // Workout with no Id set as route - we use default route
            if (workout != null && routeId == 0)
            {
                // Only a workout with routeId 0 gets a substitute: its recommended route id if
                // present, or else the built-in fallback id.
                routeId = workout.RecommendedRouteDetail?.Id ?? 93582;
            }
            var routeData = await TrainingStartUtils.HandleMandatoryTaskAsync(
                () => routeManager.GetRouteDetailAsync(routeId, false, ct),
                TrainingStartFailureReason.RouteFetchNetworkError,
                TrainingStartFailureReason.RouteFetchServiceError);

            // A null result is treated as a service error, the same as a failed fetch.
            if (routeData == null)
            {
                throw new TrainingStartException(TrainingStartFailureReason.RouteFetchServiceError);
            }

            // A route that fails CheckConsistency throws RouteConsistencyCheck, so no inconsistent
            // route reaches the settings.
            if (!routeData.CheckConsistency())
            {
                throw new TrainingStartException(TrainingStartFailureReason.RouteConsistencyCheck);
            }
            
            if (eventData?.IsMultiLap ?? false)
            {
                // Multi-lap events replace the route with a version expanded by eventData.Laps;
                // IsMultiLap null or false keeps the single-lap route.
                routeData = routeData.ToMultiLapRouteDetail(eventData.Laps);
            }

            return routeData;
        }

        /// <summary>
        /// Null or empty EventSessionId means no event and returns null. Otherwise the event is
        /// fetched fresh, and a null result is a service error.
        /// </summary>
        private async Task<EventDetail?> TryGetEventDetailAsync(TrainingPrepareSettingsData settings, CancellationToken ct)
        {
            if (string.IsNullOrEmpty(settings.EventSessionId))
            {
                return null;
            }
            
            var eventData = await TrainingStartUtils.HandleMandatoryTaskAsync(
                () => eventManager.GetFreshEventDetailAsync(settings.EventSessionId, ct),
                TrainingStartFailureReason.EventFetchNetworkError,
                TrainingStartFailureReason.EventFetchServiceError);
            ct.ThrowIfCancellationRequested();

            if (eventData == null)
            {
                throw new TrainingStartException(TrainingStartFailureReason.EventFetchServiceError);
            }

            return eventData;
        }

        private async Task<WorkoutDetail?> TryGetWorkoutDetailAsync(TrainingPrepareSettingsData settings, CancellationToken ct)
        {
            // A WorkoutId of zero or below means no workout was requested.
            if (settings.WorkoutId <= 0)
            {
                return null;
            }

            var workoutData = await TrainingStartUtils.HandleMandatoryTaskAsync(
                () => workoutManager.GetWorkoutAsync(settings.WorkoutId, ct),
                TrainingStartFailureReason.WorkoutFetchNetworkError,
                TrainingStartFailureReason.WorkoutFetchServiceError);

            ct.ThrowIfCancellationRequested();

            // A requested workout that comes back null fails the start instead of falling back to
            // free training.
            if (workoutData == null)
            {
                throw new TrainingStartException(TrainingStartFailureReason.WorkoutFetchServiceError);
            }

            return workoutData;
        }

        /// <summary>
        /// The local setting PersonalBestVirtualRider decides whether the user's personal best
        /// rider is included. A failure only produces the localized warning.
        /// </summary>
        private async Task<List<VirtualPartnerRiderDefinition>> TryGetVirtualPartnersAsync(int routeId, CancellationToken ct)
        {
            var includePr = userSettingsManager.GetLocalSettings().PersonalBestVirtualRider;
            
            return await TrainingStartUtils.HandleOptionalTaskAsync(
                () => virtualPartnerManager.GetVirtualPartnerRiderDefinitions(routeId, includePr, ct),
                I18n.Get("TrainingStartWarningVirtualPartners")
                );
        }

        private async Task<List<PacePartnerRiderDefinition>> TryGetPacePartnersAsync(int routeId)
        {
            // Returns null when no pace partners are configured. Otherwise it returns one
            // definition per fixed entry, using its Wkg, and one per adaptive id, using NaN for
            // Wkg, all with the user's FTP and weight.
            return await TrainingStartUtils.HandleOptionalTaskAsync<List<PacePartnerRiderDefinition>>(
                async () =>
                {
                    var remoteSettings = userSettingsManager.GetRemoteSettings();
                    var (ppSettings, adaptivePpSettings) = (remoteSettings.PacePartners, remoteSettings.AdaptivePacePartners);
                    // `!(x?.Length > 0)` is true for both null and empty arrays, so the user
                    // profile is fetched only when at least one list has entries.
                    if (!(ppSettings?.Length > 0) && !(adaptivePpSettings?.Length > 0))
                        return null;

                    var user = await userProfileManager.GetUserAsync();
                    // A null fixed list yields an empty list, so adaptive ids can still be added.
                    // For example, two fixed entries and one adaptive id give three definitions,
                    // the last with NaN Wkg.
                    var list = ppSettings?
                        .Select(x => new PacePartnerRiderDefinition(x.Id, user.Ftp, user.Weight,
                            x.Wkg))
                        .ToList() ?? new List<PacePartnerRiderDefinition>();

                    if (adaptivePpSettings?.Length > 0)
                    {
                        list.AddRange(from id in adaptivePpSettings
                            select new PacePartnerRiderDefinition(id, user.Ftp, user.Weight, float.NaN));
                    }

                    return list;
                },
                I18n.Get("TrainingStartWarningPacePartners")
                );
        }

        // Used when starting an event BEFORE the event start time
        private async Task CheckEventEnterableAsync(EventDetail eventData)
        {
            // IsEnterable is checked first, then server time sync, then the smart trainer rule.
            if (!eventData.IsEnterable)
            {
                throw new TrainingStartException(TrainingStartFailureReason.EventNotEnterable);
            }

            await CheckTimeSynchronizationAsync();

            // A null device set or a missing resistance controller both count as no smart control.
            var hasSmartControl = deviceSetManager.BikeDeviceSet?.ResistanceController != null;
            if (eventData.IsOnlySmartTrainers && !hasSmartControl)
            {
                throw new TrainingStartException(TrainingStartFailureReason.EventOnlySmartTrainersAllowed);
            }
        }

        // Used when joining an event AFTER the event started
        private async Task CheckEventWatchableAsync(EventDetail? eventData)
        {
            // A null event is allowed and skips both the watchability and time sync checks.
            if (eventData == null)
            {
                return;
            }
            if (!eventData.IsWatchable)
            {
                throw new TrainingStartException(TrainingStartFailureReason.EventNotWatchable);
            }

            await CheckTimeSynchronizationAsync();
        }

        /// <summary>
        /// Syncs at most once per call: if the provider is already synchronized nothing happens,
        /// and if one sync attempt leaves it unsynchronized the start fails.
        /// </summary>
        private async Task CheckTimeSynchronizationAsync()
        {
            if (serverDateTimeProvider.ServerTimeSynchronized)
            {
                return;
            }

            await serverDateTimeProvider.SynchronizeServerTimeAsync();
            if (!serverDateTimeProvider.ServerTimeSynchronized)
            {
                throw new TrainingStartException(TrainingStartFailureReason.TimeSynchronizationFailed);
            }
        }

        /// <summary>
        /// Registers through HandleMandatoryTaskAsync. A BFF error with code "400" becomes
        /// EventRegistrationsClosed, keeping the original exception as the inner exception.
        /// </summary>
        private async Task TryRegisterToEventAsync(EventDetail eventData, CancellationToken ct)
        {
            try
            {
                await TrainingStartUtils.HandleMandatoryTaskAsync(
                    () => eventManager.RegisterAsync(eventData.Id, null, null, ct),
                    TrainingStartFailureReason.EventFetchNetworkError,
                    TrainingStartFailureReason.EventFetchServiceError);
            }
            catch (BffApiErrorException ex)
            {
                if (ex.Error.Code == "400")
                {
                    throw new TrainingStartException(TrainingStartFailureReason.EventRegistrationsClosed, ex);
                }
                
                // Any other BFF error code is rethrown unchanged.
                throw;
            }
        }
        
        private async Task<IReadOnlyList<FriendData>> TryGetFriendsListAsync(
            CancellationToken ct = default)
        {
            // Optional: a failure does not stop the start. The warning passed is the method name,
            // not a localized text.
            return await TrainingStartUtils.HandleOptionalTaskAsync(
                () => friendsManager.GetAllFriendsAsync(ct),
                nameof(TryGetFriendsListAsync));
        }

        private bool ShouldOpenFocusMode(TrainingPrepareSettingsData settings, RouteDetail routeDetail) 
        {
            // An explicit focus mode request wins over the route type and the feature flag.
            if (settings.FocusMode) return true; // Focus Mode requested via settings

            if (routeDetail.IsVideoRoute) return false; // video routes cannot be ranch routes 
            // Focus mode opens unless the map view flag is on. A null manager or missing
            // flag counts as off, so focus mode opens.
            return !(featureFlagManager?.GetBool(FeatureFlag.MapView, false) ?? false); //remotely controlled RANCH user group
        }

        /// <summary>
        /// Tutorials get null. Events ask for the event's server info and other rides ask for the
        /// route's. Failures are optional and only produce the localized warning.
        /// </summary>
        private async Task<MultiplayerServerInfo?> TryGetMultiplayerServerInfo(int routeId, TrainingPrepareSettingsData settings, EventDetail? eventData)
        {
            if (settings.Tutorial)
            {
                return null;
            }
            
            var isEvent = eventData != null;
            // The task starts here, before HandleOptionalTaskAsync runs; the lambda below returns
            // this task that is already running. The `!` is safe because this branch runs only
            // when isEvent is true.
            Task<MultiplayerServerInfo?> multiplayerInfoTask = isEvent ? multiplayerDataManager.GetEventInfoAsync(eventData!) : multiplayerDataManager.GetRouteInfoAsync(routeId);

            return await TrainingStartUtils.HandleOptionalTaskAsync(
                // ReSharper disable once AccessToModifiedClosure
                () => multiplayerInfoTask,
                I18n.Get("TrainingStartWarningMultiplayerInfo"));
        }
    }
}
