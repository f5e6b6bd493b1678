/*
 * Pairs a route collection's metadata with its route overviews, built from contract data or
 * supplied directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Route.Model;

namespace Sydenor.Backend.Route.RouteCollection.Model
{
	public class RouteCollectionDetail
	{
		public RouteCollectionDetail(RouteCollectionDetailContractData container)
		{
			// Routes are read first, so the container and its Routes must be non-null; the same
			// container also supplies the collection metadata.
			Routes = container.Routes.Select(routeData => new RouteOverview(routeData)).ToList();
			RouteCollection = new RouteCollection(container);
		}
	    
		public RouteCollectionDetail(IReadOnlyList<RouteOverview> routes, RouteCollection routeCollection)
		{
			Routes = routes ?? throw new ArgumentNullException(nameof(routes));
			RouteCollection = routeCollection ?? throw new ArgumentNullException(nameof(routeCollection));
		}

		public IReadOnlyList<RouteOverview> Routes { get; }
		public RouteCollection RouteCollection { get; }
	}
}
