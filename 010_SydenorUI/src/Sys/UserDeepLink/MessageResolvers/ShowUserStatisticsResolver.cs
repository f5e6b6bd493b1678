/*
 * Handles the user-statistics deep link by navigating to a user profile screen address constructed
 * with true, without reading the message.
 */
namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    public class ShowUserStatisticsResolver : DeepLinkMessageResolverBase<Sydenor.Backend.Http.DeepLink.Messages.ShowUserStatisticsDeepLinkMessage>
    {
        protected override void Resolve(Sydenor.Backend.Http.DeepLink.Messages.ShowUserStatisticsDeepLinkMessage message)
        {
            global::Sydenor.UI.Common.ScreenSystem.Screens.NavigateTo(new global::Sydenor.Backend.User.Content.UserProfileScreenAddress(true));
        }
    }
}
