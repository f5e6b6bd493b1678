/*
 * Turns route overviews into route tile containers that share one address, each wrapping a view
 * model built with the given video detail flag. If addShowMore is set, it then calls AddShowMore
 * with the same address on the list.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Route.Content.Container;
using Sydenor.Backend.Route.Model;

namespace Sydenor.Backend.Route.Content
{
	public static class RouteContentExtension
	{
		public static List<IContentContainer> ToContainerData(this IEnumerable<RouteOverview> routes, IAddressable address, bool addShowMore = false, bool showDetailedVideoInfo = false)
		{
			var items = routes
				.Select(route => new RouteTileContainer(
					address,
					new RouteTileViewModel(route, showDetailedVideoInfo: showDetailedVideoInfo))
				).ToList<IContentContainer>();

			if(addShowMore)
				items.AddShowMore(address);

			return items;
		}
	}
}
