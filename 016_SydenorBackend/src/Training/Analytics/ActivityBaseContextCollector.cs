/*
 * Builds the shared analytics context attached to activity, tutorial-ride, performance and network
 * events. Init runs base.Init first, then lists the event names this context applies to and tags
 * them with EventVersion. Each fluent With method writes one named parameter through DataCollector
 * and returns the same instance, so calls chain. WithSettings fills route, event session, session,
 * workout and activity type from a TrainingPrepareSettingsData in one chain. The activity type
 * takes two steps: ConvertTrainingType picks an AnalyticTrainingType by a fixed priority, then
 * Convert turns it into the string sent as "activity_type".
 */
using System;
using JetBrains.Annotations;
using Sydenor.Backend.Utils.Training;
using Sydenor.Backend.Workout.ControlWorkout;
using PeldaRia.Analytics.Common;

namespace Sydenor.Backend.Training.Analytics
{
    [UsedImplicitly]
    public class ActivityBaseContextCollector : BaseGenericAnalyticsContextDataCollector
    {
        private const string EventVersion = "4-0-0";
        public override string ContextName { get; } = "activity_base_context";

        public override void Init(global::PeldaRia.Analytics.IAnalyticContextDataCollector contextDataCollector)
        {
            base.Init(contextDataCollector);
            // Seven event names are registered here; an event not listed is not given this
            // context's version by this chain.
            DataCollector
                .WithApplyFor("activity_start_requested")
                .WithApplyFor("activity_completed")
                .WithApplyFor("tutorial_ride_started")
                .WithApplyFor("tutorial_ride_completed")
                .WithApplyFor("activity_performance")
                .WithApplyFor("activity_video_performance")
                .WithApplyFor("activity_network_event")
                .WithVersion(EventVersion);
        }

        public ActivityBaseContextCollector WithSessionId(Guid sessionId)
        {
            // Guid.ToString() with no format gives the hyphenated 32-hex-digit form, so the id is
            // sent as text, not as a Guid value.
            DataCollector.WithParameterValue("training_session_id", sessionId.ToString());
            return this;
        }
        
        public ActivityBaseContextCollector WithStartUtc(DateTime dt)
        {
            DataCollector.WithParameterValue("start_utc", dt);
            return this;
        }

        public ActivityBaseContextCollector WithHourOffset(int hourOffset) 
        {
            // The key is used exactly as written; changing its spelling changes the parameter name
            // that events carry.
            DataCollector.WithParameterValue("hour_off_set", hourOffset);
            return this;
        }

        /// <summary>
        /// The public overload takes only the enum and forwards Convert's string to the private
        /// overload, so callers cannot send an arbitrary activity_type string.
        /// </summary>
        public ActivityBaseContextCollector WithTrainingType(AnalyticTrainingType trainingType) => 
            WithTrainingType(Convert(trainingType));

        public ActivityBaseContextCollector WithPowerSource(bool hasPowerSource)
        {
            DataCollector.WithParameterValue("power_source_connected", hasPowerSource);
            return this;
        }
        
        public ActivityBaseContextCollector WithRouteId(int routeId)
        {
            DataCollector.WithParameterValue("route_id", routeId);
            return this;
        }
        
        public ActivityBaseContextCollector WithWorkoutId(int? workoutId)
        {
            // Null is accepted; WithSettings passes null when the settings carry the default
            // workout id.
            DataCollector.WithParameterValue("workout_id", workoutId);
            return this;
        }

        public ActivityBaseContextCollector WithEventSessionId(string eventSessionId)
        {
            DataCollector.WithParameterValue("event_session_id", eventSessionId);
            return this;
        }

        private ActivityBaseContextCollector WithTrainingType(string trainingType)
        {
            DataCollector.WithParameterValue("activity_type", trainingType);
            return this;
        }

        /// <summary>
        /// Training and any unlisted enum value both map to "route", so a new AnalyticTrainingType
        /// value is reported as "route" until it gets its own arm.
        /// </summary>
        private static string Convert(AnalyticTrainingType trainingType) =>
            trainingType switch
            {
                AnalyticTrainingType.Workout => "workout",
                AnalyticTrainingType.Event => "event",
                AnalyticTrainingType.Training => "route",
                AnalyticTrainingType.FreeRide => "freeride",
                AnalyticTrainingType.PowerControlWorkout => "powerControlWorkout",
                AnalyticTrainingType.SlopeControlWorkout => "slopeControlWorkout",
                _ => "route"
            };

        public ActivityBaseContextCollector WithSettings(TrainingPrepareSettingsData settings)
        {
            // A WorkoutId equal to its default (0) is sent as null rather than 0, so rides without
            // a workout report no workout_id.
            return WithRouteId(settings.RouteId)
                .WithEventSessionId(settings.EventSessionId)
                .WithSessionId(settings.SessionId)
                .WithWorkoutId(settings.WorkoutId == default ? null : settings.WorkoutId)
                .WithTrainingType(ConvertTrainingType(settings));
        }

        /// <summary>
        /// Checks run in priority order: a non-empty EventSessionId wins over everything, then
        /// WorkoutId above 0, then Power or Slope control workouts, then WatchMode picks FreeRide
        /// or Training. Example: an empty EventSessionId, WorkoutId 12 and ControlWorkoutType Power
        /// give Workout, sent as "workout".
        /// </summary>
        private static AnalyticTrainingType ConvertTrainingType(TrainingPrepareSettingsData settings)
        {
            if (!string.IsNullOrEmpty(settings.EventSessionId))
            {
                return AnalyticTrainingType.Event;
            }

            // Only a positive id counts here; 0 or a negative id falls through to the
            // control-workout checks.
            if (settings.WorkoutId > 0)
            {
                return AnalyticTrainingType.Workout;
            }

            if (settings.ControlWorkoutType == ControlWorkoutType.Power)
            {
                return AnalyticTrainingType.PowerControlWorkout;
            }

            if (settings.ControlWorkoutType == ControlWorkoutType.Slope)
            {
                return AnalyticTrainingType.SlopeControlWorkout;
            }

            return settings.WatchMode ? AnalyticTrainingType.FreeRide : AnalyticTrainingType.Training;
        }
    }
}
