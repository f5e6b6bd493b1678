/*
 * Handles the show-friends deep link by navigating to the friends overview screen. Nothing in the
 * message is read.
 */
namespace Sydenor.UI.Friend.DeepLink
{
    using Backend.ContentProvider;
    using Backend.Friend.DeepLink;
    using UI.Sys.UserDeepLink;
    using UI.Common.ScreenSystem;

    public class ShowFriendsResolver : DeepLinkMessageResolverBase<ShowFriendsDeepLinkMessage>
    {
        protected override void Resolve(ShowFriendsDeepLinkMessage message)
        {
            Screens.NavigateTo(new BasicScreenAddress(ScreenType.FriendsOverviewScreen));
        }
    }
}
