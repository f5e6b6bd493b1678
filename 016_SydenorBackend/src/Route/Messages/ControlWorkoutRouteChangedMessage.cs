/*
 * Immutable message carrying a route id and an optional route name, which stays null when omitted.
 */
namespace Sydenor.Backend.Route.Messages
{
    public class ControlWorkoutRouteChangedMessage
    {
        public int RouteId { get; }

        public string RouteName { get; }

        public ControlWorkoutRouteChangedMessage(int routeId, string routeName = null)
        {
            RouteId = routeId;
            RouteName = routeName;
        }
    }
}
