/*
 * Resolves a workouts deep link by navigating straight to the dashboard screen with its workout
 * tab selected, ignoring the message's contents.
 */
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Workout.Deeplink;
using Sydenor.UI.Sys.UserDeepLink;

namespace Sydenor.UI.Workout.Deeplink
{

public class ShowWorkoutsResolver : DeepLinkMessageResolverBase<ShowWorkoutsDeepLinkMessage>
{
    protected override void Resolve(ShowWorkoutsDeepLinkMessage message) =>
        Screens.NavigateTo(new DashboardScreenAddress(DashboardScreenTab.WorkoutTab));
}

}
