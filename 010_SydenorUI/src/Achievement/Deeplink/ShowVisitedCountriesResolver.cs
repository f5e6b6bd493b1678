/*
 * Handles the visited-countries deep link by creating a new visited-countries info dialog and
 * showing it; the dialog's controller loads the country list itself once it starts.
 */
using Sydenor.Backend.Achievement.Deeplink;
using Sydenor.UI.Achievement.Dialog;
using Sydenor.UI.Common.Dialog;
using Sydenor.UI.Sys.UserDeepLink;
using PeldaRia.UI;

namespace Sydenor.UI.Achievement.Deeplink
{
    public class ShowVisitedCountriesResolver : DeepLinkMessageResolverBase<ShowVisitedCountriesDeeplinkMessage>
    {
        protected override void Resolve(ShowVisitedCountriesDeeplinkMessage message)
        {
            UIRect.Create<VisitedCountriesInfoDialog>().ShowDialog();
        }
    }
}
