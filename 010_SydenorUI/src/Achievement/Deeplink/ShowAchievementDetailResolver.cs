/*
 * Handles the achievement-detail deep link by starting navigation to the achievements overview and
 * then to the detail of the achievement named in the message, issuing both calls in that order.
 */
using Sydenor.Backend.Achievement.Deeplink;
using Sydenor.Backend.Sys;
using Sydenor.UI.Sys.UserDeepLink;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Achievement.Deeplink
{
    public class ShowAchievementDetailResolver : DeepLinkMessageResolverBase<ShowAchievementDetailDeepLinkMessage>
    {
        protected override void Resolve(ShowAchievementDetailDeepLinkMessage message)
        {
            AddressRedirectionDeeplinkResolver.GoToAchievementsOverview().AsyncCall();
            AddressRedirectionDeeplinkResolver.GoToAchievementDetail(message.AchievementId).AsyncCall();
        }
    }
}
