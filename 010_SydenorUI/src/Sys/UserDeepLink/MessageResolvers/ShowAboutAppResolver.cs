/*
 * Pushes the about screen, created through UIScreen.CreateScreen with desktop, mobile and Apple TV
 * variants. Only after the push does it copy the message's flag that animates the rate-us button.
 */
using Sydenor.Backend.Http.DeepLink.Messages;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Menu;
using PeldaRia.UI;

namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    public class ShowAboutAppResolver : DeepLinkMessageResolverBase<ShowAboutAppDeepLinkMessage>
    {
        protected override void Resolve(ShowAboutAppDeepLinkMessage message)
        {
            var screen = UIScreen.CreateScreen<AboutScreenBase, AboutScreenDesktop, AboutScreenMobile, AboutScreenAppleTv>();
            Screens.Push(screen);
            screen.IsRateUsButtonAnimated = message.ShouldAnimateRateButton;
        }
    }
}
