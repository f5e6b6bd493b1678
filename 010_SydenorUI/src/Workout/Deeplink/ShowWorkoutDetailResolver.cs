/*
 * Resolves a workout detail deep link by starting an asynchronous redirect to the detail screen of
 * the workout whose id the message carries.
 */
using Sydenor.Backend.Sys;
using Sydenor.Backend.Workout.Deeplink;
using Sydenor.UI.Sys.UserDeepLink;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Workout.Deeplink
{

public class ShowWorkoutDetailResolver : DeepLinkMessageResolverBase<ShowWorkoutDetailDeepLinkMessage>
{
    protected override void Resolve(ShowWorkoutDetailDeepLinkMessage message) =>
        AddressRedirectionDeeplinkResolver.GoToWorkoutDetail(message.WorkoutId).AsyncCall();
}

}
