/*
 * What the next ride is: a route or a workout.
 */
namespace Sydenor.UI.Training.Analytics
{
    public enum RideNextType
    {
        Route,
        Workout
    }
}
