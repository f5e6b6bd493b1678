/*
 * Specializes TileContainer for route tiles, passing the address and view model straight to the
 * base constructor.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Route.Model;

namespace Sydenor.Backend.Route.Content.Container
{
	public class RouteTileContainer : TileContainer<RouteTileViewModel>
	{
		public RouteTileContainer(IAddressable address, RouteTileViewModel vm) : base(address, vm)
		{
		}
	}
}
