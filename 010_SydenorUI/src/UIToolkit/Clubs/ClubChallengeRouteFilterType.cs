/*
 * Filter choices for routes in a club challenge, from all routes to finished routes.
 */
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Translation;

namespace Sydenor.UI.UIToolkit.Clubs
{
    public enum ClubChallengeRouteFilterType
    {
        AllRoutes,
        MyRoutes,
        AvailableRoutes,
        PickedRoutes,
        FinishedRoutes,
    }
}
