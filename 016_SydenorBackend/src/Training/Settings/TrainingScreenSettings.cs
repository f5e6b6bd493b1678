using System;
using PeldaRia.AR;
using System.Collections.Generic;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Multiplayer.Model;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.PacePartner.Model;
using Sydenor.Backend.Route.RouteClimbs.Model;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.Backend.Route.VirtualPartner;
using Sydenor.Backend.Tutorial.Model;
using Sydenor.Backend.Workout.Model;

namespace Sydenor.Backend.Training.Settings
{
    // Summary:
    //     Setup object used by training screen
    public class TrainingScreenSettings
    {
        // Summary:
        //     Friends of the rider for the session
        public IReadOnlyList<FriendData> Friends;

        /// <summary>
        /// The private constructor makes the static factories the only way to build settings, so
        /// each activity type gets its own fixed mix of properties.
        /// </summary>
        private TrainingScreenSettings () { }

        // Summary:
        //     Session ID regardless of the activity type (independent of multiplayer SessionId)
        public Guid SessionId {private set; get;} = Guid.NewGuid ();

        // Summary:
        //     Selected route detail
        public RouteDetail Route { private set; get; }

        // Summary:
        //     Dynamic AR Zone (new format to support in multi ortho ARs)
        public ARData ArData { private set; get; }

        // Summary:
        //     Dynamic AR Route (new format to support in multi ortho ARs)
        public ARRoute ArRoute { private set; get; }

        // Summary:
        //     Active multiplayer session info
        public MultiplayerServerInfo MultiplayerServerInfo { private set; get; }

        // Summary:
        //     is Event Data for race and group ride
        public EventDetail EventData { private set; get; }

        // Summary:
        //     Ongoing event ride data
        public EventGroupRideDetail GroupRide { private set; get; }

        // Summary:
        //     Activity training type
        public ActivityTrainingType ActivityTrainingType { private set; get; }
        
        // Summary:
        //     A list of route segments to be ridden
        public List<RouteSegment> Segments { private set; get; }
        
        // Summary:
        //     A list of route climbs to be ridden
        public List<RouteClimb> Climbs { private set; get; }

        // Summary:
        //     Which virtual partners to add (if any)
        public List<VirtualPartnerRiderDefinition> VirtualPartners { get; private set; }
        
        // Summary:
        //     Which pace partners to add (if any)
        public List<PacePartnerRiderDefinition> PacePartners { get; private set; }

        // Summary:
        //     Workout template detail
        public WorkoutDetail Workout { private set; get; }

        // Summary:
        //     True if the ride starts as a ride in a row activity
        public bool AsRideNext { get; private set; }
        
        // Summary:
        //     True if the Long-term challenge stage starts as a ride in a row activity
        public bool AsLongTermChallengeStage { get; private set; }

        // Summary:
        //     Focus mode (ride without external factors)
        public bool FocusMode  {private set; get;}

        // Summary:
        //     Spectator mode
        public bool IsSpectator {private set; get;}

        // Summary:
        //     Whether it is ERG or Slope workout
        public bool IsControlWorkout =>
            ActivityTrainingType == ActivityTrainingType.PowerControlWorkout ||
            ActivityTrainingType == ActivityTrainingType.SlopeControlWorkout;

        // Summary:
        //     Uid to whom we need to teleport to
        public string TeleportToUserFirebaseUid {private set; get;}

        // Summary:
        //     Special handling of a ride tutorial. Flags all functionality.
        public RideTutorialScenario RideTutorialScenario {private set; get;}

        // Summary:
        //     RideSessionId is set when starting the ride, for other workflows it may be set later
        public Guid RideSessionId {private set; get;}

        // Summary:
        //     Power or slope which need to held for ERG and Slope workouts
        public double TargetValue {private set; get;}

        // Summary:
        //     Whether ride is an AR activity
        public bool IsArRoute =>
            ArRoute != null && ArData != null;

        // Summary:
        //     Whether ride is a Video activity
        public bool IsVideoRoute => Route?.IsVideoRoute ?? false;

        // Summary:
        //     Whether we need to teleport to the user by firebaseUid
        public bool ImmediateTeleportToUser=> !string.IsNullOrEmpty(TeleportToUserFirebaseUid);

        // Summary:
        //     The session id of the current activity,
        //     most likely for upcoming activities in a ride-in-a-row session
        public TrainingScreenSettings WithRideSessionId(Guid rideSessionId)
        {
            // This mutates the instance and returns the same object rather than a copy, so
            // anything else holding this reference also sees the new RideSessionId.
            RideSessionId = rideSessionId;
            return this;
        }

        // Summary:
        //     Factory method for races
        public static TrainingScreenSettings CreateRace(
            RouteDetail route,
            ARData ar,
            ARRoute arRoute,
            MultiplayerServerInfo serverInfo,
            EventRaceDetail race,
            Guid sessionId,
            IReadOnlyList<FriendData> friends,
            List<RouteSegment> segments = null,
            List<RouteClimb> climbs = null)
        {
            // Race settings store the race detail in EventData and leave GroupRide null.
            // IsDraftingEnabled and IsMultiLap read EventData for races.
            return new TrainingScreenSettings
            {
                Route = route,
                ArData = ar,
                ArRoute = arRoute,
                MultiplayerServerInfo = serverInfo,
                EventData = race,
                ActivityTrainingType = ActivityTrainingType.Race,
                SessionId = sessionId,
                Friends = friends,
                Segments = segments,
                Climbs = climbs,
            };
        }

        // Summary:
        //     Factory method for GroupRides
        public static TrainingScreenSettings CreateGroupRide(
            RouteDetail route,
            ARData ar,
            ARRoute arRoute,
            MultiplayerServerInfo serverInfo,
            EventGroupRideDetail ride,
            Guid sessionId,
            IReadOnlyList<FriendData> friends,
            List<RouteClimb> climbs = null)
        {
            // Group ride settings store the detail in GroupRide and leave EventData null.
            // CanChangeRealityLevel reads GroupRide.Mode without a null check, so ride must not be
            // null here.
            return new TrainingScreenSettings
            {
                Route = route,
                ArData = ar,
                ArRoute = arRoute,
                MultiplayerServerInfo = serverInfo,
                GroupRide = ride,
                ActivityTrainingType = ActivityTrainingType.GroupRide,
                SessionId = sessionId,
                Friends = friends,
                Climbs = climbs,
            };
        }

        // Summary:
        //     Factory method for Training modes
        public static TrainingScreenSettings CreateTraining(
            RouteDetail route,
            ARData ar,
            ARRoute arRoute,
            MultiplayerServerInfo serverInfo,
            List<RouteSegment> segments,
            List<RouteClimb> climbs,
            List<VirtualPartnerRiderDefinition> virtualPartners,
            List<PacePartnerRiderDefinition> pacePartners,
            string teleportToUserFirebaseUid,
            Guid sessionId,
            IReadOnlyList<FriendData> friends,
            bool asRideNext = false,
            bool asLongTermChallenge = false,
            bool focusMode = false,
            bool asCreatorPreview = false)
        {
            // A creator preview shares every field with a classic route ride and differs only in
            // its type. That type turns off multiplayer and chat and turns on auto start and pin
            // drag.
            var activityType = (asCreatorPreview ? ActivityTrainingType.CreatorPreview : ActivityTrainingType.Route);
            return new TrainingScreenSettings
            {
                Route = route,
                ArData = ar,
                ArRoute = arRoute,
                MultiplayerServerInfo = serverInfo,
                ActivityTrainingType = activityType,
                Segments = segments,
                Climbs = climbs,
                VirtualPartners = virtualPartners,
                PacePartners = pacePartners,
                SessionId = sessionId,
                TeleportToUserFirebaseUid = teleportToUserFirebaseUid,
                Friends = friends,
                AsRideNext = asRideNext,
                AsLongTermChallengeStage = asLongTermChallenge,
                FocusMode = focusMode
            };
        }

        // Summary:
        //     Factory method for tutorial
        public static TrainingScreenSettings CreateTutorial(
            RouteDetail route,
            ARData ar,
            ARRoute arRoute,
            Guid sessionId,
            RideTutorialScenario tutScenario)
        {
            // Without a scenario the tutorial falls back to a plain Route training with no server
            // info, segments, partners or friends. Every feature check then treats it as a classic
            // ride, not a tutorial.
            if (tutScenario == null)
                return CreateTraining(route, ar, arRoute, null, null, null, null, null, null, sessionId, null);
            
            // Friends, MultiplayerServerInfo and the segment lists stay null here, so consumers
            // must handle null collections for tutorials.
            return new TrainingScreenSettings
            {
                ActivityTrainingType = ActivityTrainingType.Tutorial,
                Route = route,
                ArData = ar,
                ArRoute = arRoute,
                RideTutorialScenario = tutScenario,
                SessionId = sessionId
            };
        }

        // Summary:
        //     Factory method for spectator settings
        public static TrainingScreenSettings CreateSpectator(
            RouteDetail route,
            ARData ar,
            ARRoute arRoute,
            MultiplayerServerInfo serverInfo,
            EventDetail eventData,
            IReadOnlyList<FriendData> friends,
            string teleportToUserFirebaseUid = null)
        {
            // SessionId is not passed, so it keeps the fresh Guid from the initializer.
            // ActivityTrainingType stays Unspecified, which the extension methods treat as watch
            // or spectate mode.
            return new TrainingScreenSettings
            {
                Route = route,
                ArData = ar,
                ArRoute = arRoute,
                MultiplayerServerInfo = serverInfo,
                EventData = eventData,
                TeleportToUserFirebaseUid = teleportToUserFirebaseUid,
                Friends = friends,
                IsSpectator = true,
            };
        }
        
        // Summary:
        //     Factory method for workout settings
        public static TrainingScreenSettings CreateWorkout(
            WorkoutDetail workout,
            RouteDetail route,
            ARData ar,
            ARRoute arRoute,
            MultiplayerServerInfo serverInfo,
            Guid sessionId)
        {
            // Workouts carry no segments, climbs, friends or partners; those properties stay null.
            return new TrainingScreenSettings
            {
                Workout = workout,
                Route = route,
                ActivityTrainingType = ActivityTrainingType.Workout,
                ArData = ar,
                ArRoute = arRoute,
                MultiplayerServerInfo = serverInfo,
                SessionId = sessionId
            };
        }

        // Summary:
        //     Factory method for power control workout settings
        public static TrainingScreenSettings CreatePowerControlWorkout(
            RouteDetail route, 
            ARData ar,
            ARRoute arRoute,
            MultiplayerServerInfo serverInfo,
            double targetPower,
            Guid sessionId)
        {
            // TargetValue holds power for this type and slope for the slope variant. Its unit
            // depends on ActivityTrainingType.
            return new TrainingScreenSettings
            {
                Route = route,
                ActivityTrainingType = ActivityTrainingType.PowerControlWorkout,
                ArData = ar,
                ArRoute = arRoute,
                MultiplayerServerInfo = serverInfo,
                TargetValue = targetPower, 
                SessionId = sessionId
            };
        }
        
        // Summary:
        //     Factory method for slope control workout settings
        public static TrainingScreenSettings CreateSlopeControlWorkout(
            RouteDetail route, 
            ARData ar,
            ARRoute arRoute,
            MultiplayerServerInfo serverInfo,
            double targetSlope,
            Guid sessionId)
        {
            // Same layout as the power control factory, but TargetValue is read as a slope.
            return new TrainingScreenSettings
            {
                Route = route,
                ActivityTrainingType = ActivityTrainingType.SlopeControlWorkout,
                ArData = ar,
                ArRoute = arRoute,
                MultiplayerServerInfo = serverInfo,
                TargetValue = targetSlope, 
                SessionId = sessionId
            };
        }
    }
}
