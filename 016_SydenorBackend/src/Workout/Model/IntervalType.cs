/*
 * Interval shapes valued 0 to 3 in order; Unknown is 99.
 */
namespace Sydenor.Backend.Workout.Model
{
    public enum IntervalType
    {
        None,
        Constant,
        Ramp,
        FreeRide = 3,
        Unknown = 99
    }
}
