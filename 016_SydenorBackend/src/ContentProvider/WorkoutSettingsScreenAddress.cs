/*
 * Workout settings screen address. The workout and route ids are kept only as parameters, so they
 * count in equality and have no properties of their own.
 */
namespace Sydenor.Backend.ContentProvider
{
    public class WorkoutSettingsScreenAddress : BaseScreenAddress
    {
        public WorkoutSettingsScreenAddress(int workoutId, int routeId)
            : base(ScreenType.WorkoutSettingsScreen,
                AddressParameters.Builder()
                                 .Add("workout-id", workoutId)
                                 .Add("route-id", routeId).Build())
        {
            // all done
        }
    }
}
