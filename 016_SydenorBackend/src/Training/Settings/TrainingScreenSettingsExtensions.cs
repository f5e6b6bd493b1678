using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.User;

namespace Sydenor.Backend.Training.Settings
{
    /// <summary>
    /// Feature switches derived from ActivityTrainingType. Most checks are meant for the moment a
    /// ride starts, and the results are not re-evaluated later.
    /// </summary>
    public static class TrainingScreenSettingsExtensions
    {
        // Summary:
        //     Whether it is a classic ride
        public static bool IsClassicRide(this TrainingScreenSettings settings) => 
            settings.ActivityTrainingType == ActivityTrainingType.Route;

        // Summary:
        //     Whether it is a race
        public static bool IsRace(this TrainingScreenSettings settings) => 
           settings.ActivityTrainingType == ActivityTrainingType.Race;

        // Summary:
        //     Whether it is a race watch 
        public static bool IsRaceWatch(this TrainingScreenSettings settings) => 
            settings.ActivityTrainingType == ActivityTrainingType.Unspecified &&
            settings.EventData is EventRaceDetail;

        // Summary:
        //     Whether it is a group ride
        public static bool IsGroupRide(this TrainingScreenSettings settings) => 
            settings.ActivityTrainingType == ActivityTrainingType.GroupRide;

        // Summary:
        //     Whether it is a group ride watch 
        public static bool IsGroupRideWatch(this TrainingScreenSettings settings) => 
            settings.ActivityTrainingType == ActivityTrainingType.Unspecified &&
            settings.EventData is EventGroupRideDetail;

        // Summary:
        //     Whether it is a tutorial
        public static bool IsTutorial(this TrainingScreenSettings settings) => 
            settings.ActivityTrainingType == ActivityTrainingType.Tutorial;

        // Summary:
        //     Whether it is a workout-like training (Workout, FTP Test)
        public static bool IsWorkout(this TrainingScreenSettings settings)
        {
           switch (settings.ActivityTrainingType)
           {
               case ActivityTrainingType.Workout:
               case ActivityTrainingType.PowerControlWorkout:
               case ActivityTrainingType.SlopeControlWorkout:
               case ActivityTrainingType.WorkoutFtpTest: return true;
               default: return false;
            }
        }

        // Summary:
        //     Whether it is competitive mode activity
        public static bool IsCompetitiveMode(this TrainingScreenSettings settings)
        {
            switch (settings.ActivityTrainingType)
            {
                // Unspecified means spectating. Watching counts as competitive only when event
                // data is attached.
                case ActivityTrainingType.Unspecified: return settings.EventData != null;
                case ActivityTrainingType.Race:
                case ActivityTrainingType.GroupRide: return true;
                default: return false;
            }
        }

        // Summary:
        //     Whether it is a multi-lap race or watch or group ride
        public static bool IsMultiLap(this TrainingScreenSettings settings)
        {
            switch (settings.ActivityTrainingType)
            {
                case ActivityTrainingType.Unspecified: return settings.EventData?.IsMultiLap ?? false;
                // Unlike the watch branch this dereferences EventData directly, so a race built
                // with a null race detail would throw here.
                case ActivityTrainingType.Race: return settings.EventData.IsMultiLap;
                default: return false;
            }
        }
        
        // Summary:
        //     Whether activity is a race watch or a multi-lap race, so we need to send lap results
        public static bool CanReportLapResults(this TrainingScreenSettings settings) =>
            settings?.EventData is EventRaceDetail && IsMultiLap(settings);

        // Summary:
        //     Defines whether it is possible to use Drafting functionality for current context.
        //     It is accurate only when you start a ride and do not allow to change Drafting later.
        public static bool IsDraftingEnabled(this TrainingScreenSettings settings, IUserSettingsManager userSettingsManager)
        {
            // Group rides and races take drafting from the event, and default to enabled when the
            // detail is missing.
            if (settings.ActivityTrainingType == ActivityTrainingType.GroupRide)
                return settings.GroupRide?.Drafting ?? true;
            if (settings.ActivityTrainingType == ActivityTrainingType.Race)
                return settings.EventData?.Drafting ?? true;

            switch (settings.ActivityTrainingType) 
            {
                case ActivityTrainingType.Route:
                case ActivityTrainingType.Tutorial:
                    // Only an explicit false from remote settings disables drafting. A null
                    // manager or missing settings leaves it on.
                    if (userSettingsManager?.GetRemoteSettings()?.DraftingEnabled == false)
                        return false;
                    break;
                // SlopeControlWorkout is not listed here, so it falls to the default and drafting
                // is off.
                case ActivityTrainingType.Workout:
                case ActivityTrainingType.WorkoutFtpTest:
                case ActivityTrainingType.PowerControlWorkout:
                    return true;
                default:
                    return false;
            }
            return true;
        }

        // Summary:
        //     Defines whether it is possible to use Warmup functionality for the current context.
        //     It is accurate only when you start a ride and do not allow to change Warmup later.
        public static bool IsWarmupEnabled(this TrainingScreenSettings settings, IUserSettingsManager userSettingsManager)
        {
            switch (settings.ActivityTrainingType) 
            {
                case ActivityTrainingType.Unspecified: return false;
                case ActivityTrainingType.Route: 
                    // Warmup is skipped for ride-in-a-row continuations, while cooldown below
                    // ignores AsRideNext. Missing remote settings disable both.
                    return !settings.AsRideNext && (userSettingsManager?.GetRemoteSettings()?.WarmupCooldownEnabled ?? false);
                case ActivityTrainingType.Tutorial:
                case ActivityTrainingType.GroupRide:
                    return true;
                default:
                    return false;
            }
        }

        // Summary:
        //     Defines whether it is possible to use Cooldown functionality for the current context.
        //     It is accurate only when you start a ride and do not allow to change Cooldown later.
        public static bool IsCooldownEnabled(this TrainingScreenSettings settings, IUserSettingsManager userSettingsManager)
        {
            switch (settings.ActivityTrainingType) 
            {
                case ActivityTrainingType.Unspecified: return false;
                case ActivityTrainingType.Route:
                    return (userSettingsManager?.GetRemoteSettings()?.WarmupCooldownEnabled ?? false);
                case ActivityTrainingType.Tutorial:
                case ActivityTrainingType.GroupRide:
                    return true;
                default:
                    return false;
            }
        }

        // Summary:
        //     Whether Ride Next (Ride in a row) functionality is available
        public static bool IsRideNextEnabled(this TrainingScreenSettings settings, IUserSettingsManager userSettingsManager)
        {
            switch (settings.ActivityTrainingType)
            {
                // Missing remote settings turn Ride Next off, unlike drafting, which defaults to
                // on.
                case ActivityTrainingType.Route: return (userSettingsManager?.GetRemoteSettings()?.RideNextEnabled ?? false);
                case ActivityTrainingType.Tutorial: return true; // There is a Tutorial Session
                default:
                    return false;
            }
        }

        // Summary:
        //     Whether Continue from last ride position is available
        public static bool IsContinueFromLastPositionAvailable(this TrainingScreenSettings settings)
        {
            return
                !settings.ImmediateTeleportToUser &&
                settings.ActivityTrainingType == ActivityTrainingType.Route &&
                settings.Route?.RouteOverview?.Completion == Backend.Route.RouteCompletion.InProgress;
        }

        // Summary:
        //     Whether the context is AutoStart compatible
        public static bool CanAutoStart(this TrainingScreenSettings settings)
        {
            switch (settings.ActivityTrainingType)
            {
                case ActivityTrainingType.Route: return true;
                case ActivityTrainingType.CreatorPreview: return true;
                case ActivityTrainingType.Tutorial: return true;
                default:
                    return false;
            }
        }

        // Summary:
        //     Whether context allows adding virtual partners into the activity session
        public static bool AllowsInRideBotPartners(this TrainingScreenSettings settings)
        {
            switch (settings.ActivityTrainingType)
            {
                // Bot partners are only allowed on AR route rides outside focus mode.
                case ActivityTrainingType.Route: return (settings.Route?.IsAr ?? false) && !settings.FocusMode;
                default:
                    return false;
            }
        }

        // Summary:
        //     Whether context allows moving the user avatar toward speed
        public static bool CanPinDrag(this TrainingScreenSettings settings)
        {
            switch (settings.ActivityTrainingType)
            {
                case ActivityTrainingType.Route: return true;
                case ActivityTrainingType.CreatorPreview: return true;
                default:
                    return false;
            }
        }

        // Summary:
        // Whether context supports query for ride in the same place functionality
        public static bool CanFindRider(this TrainingScreenSettings settings)
        {
            switch (settings.ActivityTrainingType)
            {
                case ActivityTrainingType.FreeRide: return true;
                case ActivityTrainingType.Route: return true;
                default:
                    return false;
            }
        }

        // Summary:
        //     Whether context supports group rides virtual leader
        public static bool CanHaveVirtualLeader(this TrainingScreenSettings settings)
        {
            switch (settings.ActivityTrainingType)
            {
                case ActivityTrainingType.GroupRide: return true;
                default:
                    return false;
            }
        }

        // Summary:
        //     Whether the session can change RealityLevel property
        public static bool CanChangeRealityLevel(this TrainingScreenSettings settings)
        {
            switch (settings.ActivityTrainingType)
            {
                case ActivityTrainingType.FreeRide: return true;
                case ActivityTrainingType.Route: return true;
                case ActivityTrainingType.CreatorPreview: return true;
                // This dereferences GroupRide without a null check; group ride settings must be
                // built with a non-null ride.
                case ActivityTrainingType.GroupRide: return settings.GroupRide.Mode == GroupRideMode.Reality;
                default:
                    return false;
            }
        }

        // Summary:
        //     Whether context supports countdown functionality
        public static bool CanCountdown(this TrainingScreenSettings settings)
        {
            switch (settings.ActivityTrainingType)
            {
                case ActivityTrainingType.Route:
                    // A countdown is skipped when teleporting to a user or resuming from the last
                    // position, because the rider does not start from the route start.
                    return !settings.ImmediateTeleportToUser && !settings.IsContinueFromLastPositionAvailable();
                case ActivityTrainingType.Tutorial:
                case ActivityTrainingType.GroupRide:
                    return true;
                default: return false;
            }
        }

        // Summary:
        //     Whether session supports pause
        public static bool CanPause(this TrainingScreenSettings settings)
        {
            switch (settings.ActivityTrainingType)
            {
                case ActivityTrainingType.FreeRide: return true;
                case ActivityTrainingType.Route: return true;
                case ActivityTrainingType.Tutorial: return true;
                case ActivityTrainingType.Workout: return true;
                case ActivityTrainingType.CreatorPreview: return true;
                case ActivityTrainingType.PowerControlWorkout: return true;
                case ActivityTrainingType.SlopeControlWorkout: return true;
                default: return false;
            }
        }

        // Summary:
        //     Whether session supports auto-pause
        public static bool CanAutoPause(this TrainingScreenSettings settings)
        {
            switch (settings.ActivityTrainingType)
            {
                case ActivityTrainingType.Race: return false;
                case ActivityTrainingType.GroupRide: return false;
                case ActivityTrainingType.Tutorial: return false;
                // Every type not listed, including Unspecified and the workouts, allows auto
                // pause.
                default: return true;
            }
        }
        
        // Summary:
        //     Whether session supports Route Segments and Route Climbs
        public static bool CanHaveRouteSegments(this TrainingScreenSettings settings)
        {
            // && binds before ||, so this reads (classic ride on a non-video route) or focus mode.
            // A Route with a null Route detail compares null == false as false, so it still allows
            // segments.
            if (settings.ActivityTrainingType == ActivityTrainingType.Route && settings.Route?.IsVideoRoute == false || settings.FocusMode)
                return false;
                
            return true;
        }

        // Summary:
        //     Whether session supports multiplayer
        public static bool CanMultiplayer(this TrainingScreenSettings settings)
        {
            switch (settings.ActivityTrainingType)
            {
                case ActivityTrainingType.Unspecified: return false;
                case ActivityTrainingType.CreatorPreview:
                case ActivityTrainingType.PowerControlWorkout:
                case ActivityTrainingType.SlopeControlWorkout:
                    return false;
                default: return true;
            }
        }

        // Summary:
        //     Whether it CAN have chat activated
        public static bool SupportsChat(this TrainingScreenSettings settings)
        {
            // Focus mode overrides the type and always hides chat.
            if (settings.FocusMode)
                return false;
                
            switch (settings.ActivityTrainingType)
            {
                case ActivityTrainingType.CreatorPreview:
                case ActivityTrainingType.PowerControlWorkout:
                case ActivityTrainingType.SlopeControlWorkout:
                    return false;
                default: return true;
            }
        }
        
        // Summary:
        //     Whether the ride runs through the training orchestrator. The screen that shows it picks
        //     its orchestrated controller by the same feature flag; the focus screen has none.
        public static bool SupportsOrchestratedTraining(this TrainingScreenSettings settings, IFeatureFlagManager featureFlagManager)
        {
            if (settings.IsSpectator)
                return featureFlagManager.GetBool(FeatureFlag.NewSpectatorUITemporaryViaOrchestrator);

            if (settings.IsControlWorkout)
                return featureFlagManager.GetBool(FeatureFlag.WorkoutOrchestratedChanges);

            if (settings.Workout != null)
                return featureFlagManager.GetBool(FeatureFlag.WorkoutBffOrchestration);

            if (settings.ActivityTrainingType == ActivityTrainingType.Route && settings.FocusMode)
                return false;

            return featureFlagManager.GetBool(FeatureFlag.OrchestratedTrainingScreen);
        }

        // Summary:
        //     Error-prone method for Classic Ride UI
        public static RideScreenVariant ToRideScreenVariant(this TrainingScreenSettings settings)
        {
            // The order matters. Workout types are checked first, then Tutorial, then Unspecified
            // as Watch, and every other type, including races and group rides, maps to Route.
            if (settings.IsWorkout())
                return RideScreenVariant.Workout;
            
            if (settings.IsTutorial())
                return RideScreenVariant.Tutorial;
            
            if (settings.ActivityTrainingType == ActivityTrainingType.Unspecified)
                return RideScreenVariant.Watch;
            
            return RideScreenVariant.Route;
        }
    }
}
