/*
 * Pairs a route segment leaderboard tile view model with its address by passing both unchanged to
 * the generic TileContainer base.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Route.RouteSegments.Model;

namespace Sydenor.Backend.Route.RouteSegments.Content
{
    /// <summary>
    /// Stores information about route segment leaderboard tile.
    /// </summary>
    public class RouteSegmentLeaderboardTileContainer : TileContainer<RouteSegmentLeaderboardTileViewModel>
    {
        public RouteSegmentLeaderboardTileContainer(IAddressable address, RouteSegmentLeaderboardTileViewModel vm) : base(address, vm)
        {
        }
    }
}
