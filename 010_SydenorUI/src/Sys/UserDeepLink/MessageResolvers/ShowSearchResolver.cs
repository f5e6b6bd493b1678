/*
 * Handles the search deep link by navigating to the search screen with type All and both remaining
 * arguments null, so nothing from the message is used.
 */
namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    public class ShowSearchResolver : DeepLinkMessageResolverBase<Sydenor.Backend.Http.DeepLink.Messages.ShowSearchDeepLinkMessage>
    {
        protected override void Resolve(Sydenor.Backend.Http.DeepLink.Messages.ShowSearchDeepLinkMessage message)
        {
            global::Sydenor.UI.Common.ScreenSystem.Screens.NavigateTo(new global::Sydenor.Backend.ContentProvider.SearchScreenAddress(global::Sydenor.Backend.Search.SearchScreenType.All, null, null));
        }
    }
}
