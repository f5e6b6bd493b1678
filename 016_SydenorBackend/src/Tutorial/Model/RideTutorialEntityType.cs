/*
 * Two tutorial targets; Route is zero and so the default.
 */
namespace Sydenor.Backend.Tutorial.Model
{
    public enum RideTutorialEntityType
    {
        Route,
        Workout
    }
}
