/*
 * Navigates to the screen address carried by a go-to-address deep link.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Deeplink;
using Sydenor.UI.Common;
using Sydenor.UI.Common.ScreenSystem;

namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    public class GoToAddressResolver : DeepLinkMessageResolverBase<GoToAddressDeeplinkMessage>
    {
        protected override void Resolve(GoToAddressDeeplinkMessage message)
        {
            var addressType = message?.Address;
            if (addressType == null)
            {
                return;
            }

            // Only IScreenAddress values can be navigated to. Any other address type throws
            // ArgumentException, whereas a null address is silently ignored.
            if (addressType is not IScreenAddress screenAddress)
            {
                throw new System.ArgumentException($"Address is not a screen address: {addressType}", nameof(message));
            }

            // Dashboard addresses go through Screens.NavigateTo, and every other screen type is
            // pushed with Screens.Push.
            if (screenAddress.ScreenType == ScreenType.Dashboard)
            {
                Screens.NavigateTo(screenAddress);
            }
            else
            {
                Screens.Push(screenAddress);
            }
        }
    }
}
