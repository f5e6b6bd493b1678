/*
 * Handles the achievements deep link by navigating the screen system to the achievements screen;
 * no field of the message is read, so every such link leads to the same screen.
 */
using Sydenor.Backend.Achievement.Content;
using Sydenor.Backend.Achievement.Deeplink;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Sys.UserDeepLink;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Achievement.Deeplink
{
    public class ShowAchievementsResolver : DeepLinkMessageResolverBase<ShowAchievementsDeepLinkMessage>
    {
        protected override void Resolve(ShowAchievementsDeepLinkMessage message)
        {
            Screens.NavigateTo(new AchievementsScreenAddress());
        }
    }
}
