/*
 * Carries the workout id and the chosen route id for the processor that saves the route selection.
 */
namespace Sydenor.UI.Workout.Command
{
    using Sydenor.Backend.Sys.AppCommand;

    public class SelectRouteForWorkoutCommand : IAppCommand
    {
        public int RouteId { get; }
        public string WorkoutId { get; }

        public SelectRouteForWorkoutCommand(string workoutId, int routeId)
        {
            WorkoutId = workoutId;
            RouteId = routeId;
        }
    }
}
