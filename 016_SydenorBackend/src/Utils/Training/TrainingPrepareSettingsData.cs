using System;
using Sydenor.Backend.Workout.ControlWorkout;

namespace Sydenor.Backend.Utils.Training
{
    // Summary:
    //     What the user asked to start (route, workout, event, watch, control workout); the
    //     training screen settings are built from it once the data is loaded
    public class TrainingPrepareSettingsData
    {
        // Summary:
        //     Session ID of the training about to start, kept through analytics and app state
        public Guid SessionId { get; set; } = Guid.NewGuid();

        // Summary:
        //     Route to ride; 0 lets a workout use its recommended route, an event uses its own
        public int RouteId { get; set; }

        // Summary:
        //     Workout to ride; 0 or less means no workout
        public int WorkoutId { get; set; }

        // Summary:
        //     Event to join or watch; null or empty means no event
        public string EventSessionId { get; set; }

        // Summary:
        //     Lap of the event the ride starts at
        public int EventLapNumber { get; set; }

        // Summary:
        //     Password of a private event
        public string EventPassword { get; set; }

        // Summary:
        //     Spectating instead of riding
        public bool WatchMode { get; set; }

        // Summary:
        //     Ride tutorial
        public bool Tutorial { get; set; }

        // Summary:
        //     Rider to start next to (or to follow when watching)
        public string TeleportToUserFirebaseUid { get; set; }

        // Summary:
        //     Control workout kind; null for every other activity
        public ControlWorkoutType? ControlWorkoutType { get; set; }

        // Summary:
        //     Starting target of a control workout (power or slope)
        public double? ControlWorkoutTargetValue { get; set; }

        // Summary:
        //     Countdown requested before the workout starts
        public bool WithCountdown { get; set; }

        // Summary:
        //     Started from the ride-next screen of a previous ride
        public bool AsRideNext { get; set; }

        // Summary:
        //     Started as a stage of a long term challenge
        public bool AsLongTermChallengeStage { get; set; }

        // Summary:
        //     Focus mode requested
        public bool FocusMode { get; set; }

        // Summary:
        //     Preview of a route from the route creator, read from a local file
        public bool AsRouteCreatorPreview { get; set; }

        // Summary:
        //     Local route detail file of a route creator preview
        public string RouteCreatorPreviewFilePath { get; set; }

        // Summary:
        //     Factory method for a route ride
        public static TrainingPrepareSettingsData CreateRide(int routeId, bool asRideNext = false,
            bool asLongTermChallengeStage = false, bool focusMode = false)
        {
            return new TrainingPrepareSettingsData
            {
                RouteId = routeId,
                AsRideNext = asRideNext,
                AsLongTermChallengeStage = asLongTermChallengeStage,
                FocusMode = focusMode
            };
        }

        // Summary:
        //     Factory method for a workout; route 0 means the workout's recommended route
        public static TrainingPrepareSettingsData CreateWorkout(int workoutId, int routeId = 0, bool withCountdown = false)
        {
            return new TrainingPrepareSettingsData
            {
                WorkoutId = workoutId,
                RouteId = routeId,
                WithCountdown = withCountdown
            };
        }

        // Summary:
        //     Factory method for riding an event
        public static TrainingPrepareSettingsData CreateEvent(string eventSessionId, int routeId = 0,
            int eventLapNumber = 0, string eventPassword = null)
        {
            return new TrainingPrepareSettingsData
            {
                EventSessionId = eventSessionId,
                RouteId = routeId,
                EventLapNumber = eventLapNumber,
                EventPassword = eventPassword
            };
        }

        // Summary:
        //     Factory method for watching a route
        public static TrainingPrepareSettingsData CreateWatch(int routeId)
        {
            return new TrainingPrepareSettingsData
            {
                RouteId = routeId,
                WatchMode = true
            };
        }

        // Summary:
        //     Factory method for riding a route next to a friend
        public static TrainingPrepareSettingsData CreateTeleportToRider(string friendFirebaseUid, int routeId)
        {
            return new TrainingPrepareSettingsData
            {
                RouteId = routeId,
                TeleportToUserFirebaseUid = friendFirebaseUid
            };
        }

        // Summary:
        //     Factory method for watching a friend ride an event
        public static TrainingPrepareSettingsData CreateFollowRider(string friendFirebaseUid, int routeId, string eventSessionId)
        {
            return new TrainingPrepareSettingsData
            {
                RouteId = routeId,
                EventSessionId = eventSessionId,
                TeleportToUserFirebaseUid = friendFirebaseUid,
                WatchMode = true
            };
        }

        // Summary:
        //     Factory method for previewing a route from the route creator
        public static TrainingPrepareSettingsData CreateRouteCreatorPreview(string routeDetailFilePath)
        {
            return new TrainingPrepareSettingsData
            {
                AsRouteCreatorPreview = true,
                RouteCreatorPreviewFilePath = routeDetailFilePath
            };
        }
    }
}
