/*
 * Resolves workout collection deep links through the shared collection resolver base and adds no
 * behaviour of its own.
 */
using Sydenor.Backend.Workout.Deeplink;
using Sydenor.UI.Sys.UserDeepLink.MessageResolvers;

namespace Sydenor.UI.Workout.Deeplink
{

public class ShowWorkoutCollectionResolver : BaseShowCollectionResolver<ShowWorkoutCollectionDeepLinkMessage>
{
}

}
