/*
 * Handles the slope control workout deep link by starting an asynchronous redirect to that
 * workout's detail screen, without reading the message's contents.
 */
using Sydenor.Backend.Workout.Deeplink;
using Sydenor.UI.Sys.UserDeepLink;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Workout.Deeplink
{

public class ShowSlopeControlWorkoutResolver : DeepLinkMessageResolverBase<ShowSlopeControlWorkoutDeepLinkMessage>
{
    protected override void Resolve(ShowSlopeControlWorkoutDeepLinkMessage message) =>
        Backend.Sys.AddressRedirectionDeeplinkResolver.GoToSlopeControlWorkoutDetail().AsyncCall();
}

}
