/*
 * Workout visibility; Private is zero, so an unset value is Private.
 */
namespace Sydenor.Backend.Workout.Model
{
    public enum WorkoutAccess
    {
        Private = 0,
        Public = 1,
    }
}
