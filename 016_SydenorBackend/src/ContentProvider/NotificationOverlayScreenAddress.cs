/*
 * Address of the notification screen, carrying no parameters.
 */
namespace Sydenor.Backend.ContentProvider
{
    public class NotificationOverlayScreenAddress: BaseScreenAddress
    {
        public NotificationOverlayScreenAddress() : base(ScreenType.NotificationScreen, AddressParameters.Empty)
        {
            // all done
        }
    }
}
