/*
 * Picks a video selection, either from a route's details or from a list of its video generations.
 */
using System.Collections.Generic;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.Model;

namespace Sydenor.Backend.Route.Video.Selection
{
    public interface IRouteVideoSelector
    {
        RouteVideoSelection Select(RouteDetail route);
        RouteVideoSelection Select(IReadOnlyList<RouteVideoGeneration> generations);
    }
}
