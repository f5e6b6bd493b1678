/*
 * Addresses the trophies screen, with no address parameters.
 */
using Sydenor.Backend.ContentProvider;

namespace Sydenor.Backend.Route.RouteSegments
{
    public class TrophiesScreenAddress : BaseScreenAddress
    {
        public TrophiesScreenAddress()
            : base(ScreenType.TrophiesScreen, AddressParameters.Empty)
        {
        }
    }
}
