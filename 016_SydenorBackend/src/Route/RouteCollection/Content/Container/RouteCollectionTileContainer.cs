/*
 * Pairs a route collection tile view model with its address by passing both unchanged to the
 * generic TileContainer base.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Route.RouteCollection.Model;

namespace Sydenor.Backend.Route.RouteCollection.Content.Container
{
    /// <summary>
    /// Stores information about route collection tile. 
    /// </summary>
    public class RouteCollectionTileContainer : TileContainer<RouteCollectionTileViewModel>
    {
        public RouteCollectionTileContainer(IAddressable address, RouteCollectionTileViewModel vm) : base(address, vm)
        {
        }
    }
}
