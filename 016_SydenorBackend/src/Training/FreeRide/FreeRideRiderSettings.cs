/*
 * Extends route rider settings with a target value, an optional control type, and a career
 * experience flag that defaults to true.
 */
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.Workout.ControlWorkout;

namespace Sydenor.Backend.Training.FreeRide
{
    public class FreeRideRiderSettings : BaseRouteRiderSettings
    {
        public double TargetValue { get; set; }
        public bool ShouldAccumulateCareerExperience { get; set; } = true;
        public ControlWorkoutType? ControlWorkoutType { get; set; }
    }
}
