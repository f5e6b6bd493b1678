/*
 * Adds a route-completion check to ITrainingActivity.
 */
using System;

namespace Sydenor.Backend.Activity.Model
{
    public static class TrainingActivityExtensions
    {
        #region Private Constants + Statics

        private const double RouteCompletedTolerance = 0.01; // 1%

        #endregion

        #region Methods

        /// <summary>
        /// True only for non-workout activity types whose completion is within 0.01 of 1, so 0.995
        /// passes and 0.98 fails. Unlike IsWorkout, a Route carrying a WorkoutId can still pass.
        /// </summary>
        public static bool IsRouteCompleted(this ITrainingActivity activity)
            => activity.ActivityType != ActivityTrainingType.Workout &&
               activity.ActivityType != ActivityTrainingType.WorkoutFtpTest &&
               activity.ActivityType != ActivityTrainingType.PowerControlWorkout &&
               activity.ActivityType != ActivityTrainingType.SlopeControlWorkout &&
               activity.CompletionPercentage is { } &&
               Math.Abs(activity.CompletionPercentage.GetValueOrDefault() - 1) < RouteCompletedTolerance;

        #endregion
    }
}
