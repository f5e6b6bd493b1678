using System;
using Sydenor.Backend.Workout.ControlWorkout;

namespace Sydenor.Backend.Utils.Training
{
    /// <summary>
    /// What a start-training command asks for: the route, and the event, workout or control
    /// workout ridden on it, or a spectator session. Each instance gets its own session id, which
    /// follows the ride into analytics and the companion app state.
    /// </summary>
    public class TrainingPrepareSettingsData
    {
        public Guid SessionId { get; } = Guid.NewGuid();

        public int RouteId { get; set; }

        /// <summary>
        /// 0 when no workout is ridden.
        /// </summary>
        public int WorkoutId { get; set; }

        /// <summary>
        /// Null or empty when no event is ridden.
        /// </summary>
        public string EventSessionId { get; set; }

        public int EventLapNumber { get; set; }

        public string EventPassword { get; set; }

        /// <summary>
        /// Spectating instead of riding.
        /// </summary>
        public bool WatchMode { get; set; }

        public ControlWorkoutType? ControlWorkoutType { get; set; }

        public double? ControlWorkoutTargetValue { get; set; }

        /// <summary>
        /// The rider to start beside (ride) or to follow (watch).
        /// </summary>
        public string TeleportToUserFirebaseUid { get; set; }

        public bool Tutorial { get; set; }

        public bool FocusMode { get; set; }

        public bool AsRideNext { get; set; }

        public bool AsLongTermChallengeStage { get; set; }

        public bool AsRouteCreatorPreview { get; set; }

        public string RouteCreatorPreviewFilePath { get; set; }

        public bool CountdownBeforeStart { get; set; }

        public bool StartPositionBasedOnSettings { get; set; } = true;

        public bool ForceTrainingSetupScreen { get; set; }

        public static TrainingPrepareSettingsData CreateRide(int routeId, bool countdownBeforeStart = false,
            bool asLongTermChallengeStage = false, bool forceTrainingSetupScreen = false,
            bool startPositionBasedOnSettings = true)
        {
            return new TrainingPrepareSettingsData
            {
                RouteId = routeId,
                CountdownBeforeStart = countdownBeforeStart,
                AsLongTermChallengeStage = asLongTermChallengeStage,
                ForceTrainingSetupScreen = forceTrainingSetupScreen,
                StartPositionBasedOnSettings = startPositionBasedOnSettings,
            };
        }

        /// <summary>
        /// A route id of 0 leaves the route to the workout.
        /// </summary>
        public static TrainingPrepareSettingsData CreateWorkout(int workoutId, int routeId, bool withCountdown = false)
        {
            return new TrainingPrepareSettingsData
            {
                WorkoutId = workoutId,
                RouteId = routeId,
                CountdownBeforeStart = withCountdown,
            };
        }

        /// <summary>
        /// A route id of 0 leaves the route to the event.
        /// </summary>
        public static TrainingPrepareSettingsData CreateEvent(string eventSessionId, int routeId = 0,
            int eventLapNumber = 0, string eventPassword = null)
        {
            return new TrainingPrepareSettingsData
            {
                EventSessionId = eventSessionId,
                RouteId = routeId,
                EventLapNumber = eventLapNumber,
                EventPassword = eventPassword,
            };
        }

        public static TrainingPrepareSettingsData CreateWatch(int routeId)
        {
            return new TrainingPrepareSettingsData
            {
                RouteId = routeId,
                WatchMode = true,
            };
        }

        /// <summary>
        /// Watches the friend's event, following the friend.
        /// </summary>
        public static TrainingPrepareSettingsData CreateFollowRider(string firebaseUid, int routeId, string eventSessionId)
        {
            return new TrainingPrepareSettingsData
            {
                RouteId = routeId,
                EventSessionId = eventSessionId,
                TeleportToUserFirebaseUid = firebaseUid,
                WatchMode = true,
            };
        }

        /// <summary>
        /// Rides the route, starting beside the friend.
        /// </summary>
        public static TrainingPrepareSettingsData CreateTeleportToRider(string firebaseUid, int routeId)
        {
            return new TrainingPrepareSettingsData
            {
                RouteId = routeId,
                TeleportToUserFirebaseUid = firebaseUid,
            };
        }

        /// <summary>
        /// Rides a route that the route creator saved to a local file.
        /// </summary>
        public static TrainingPrepareSettingsData CreateRouteCreatorPreview(string routeDetailFilePath)
        {
            return new TrainingPrepareSettingsData
            {
                AsRouteCreatorPreview = true,
                RouteCreatorPreviewFilePath = routeDetailFilePath,
            };
        }
    }
}
