/*
 * Handles the show-profile deep link by navigating to the basic user-profile screen address,
 * without reading anything from the message.
 */
namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    public class ShowProfileResolver : DeepLinkMessageResolverBase<Sydenor.Backend.Http.DeepLink.Messages.ShowProfileDeepLinkMessage>
    {
        protected override void Resolve(Sydenor.Backend.Http.DeepLink.Messages.ShowProfileDeepLinkMessage message)
        {
            global::Sydenor.UI.Common.ScreenSystem.Screens.NavigateTo(new global::Sydenor.Backend.ContentProvider.BasicScreenAddress(global::Sydenor.Backend.ContentProvider.ScreenType.UserProfile));
        }
    }
}
