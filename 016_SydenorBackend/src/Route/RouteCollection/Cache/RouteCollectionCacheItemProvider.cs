/*
 * Loads route collection lists from the BFF routes client for the cache, picking the request by
 * the cache key: one key fetches the user's collections, the other the global ones.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider.Advanced;
using Sydenor.Backend.Utils.DateTimeHelper;

namespace Sydenor.Backend.Route.RouteCollection.Cache
{
	public class RouteCollectionCacheItemProvider : BaseBffDetailCacheItemProvider<IList<RouteCollectionContractData>>
	{
		private readonly IBffRoutesClient routesClient;
		/// <summary>
		/// Cache key values; they are matched exactly, case included.
		/// </summary>
		public const string UserCollectionItemId = "UserCollectionItemId";
		public const string GlobalCollectionItemId = "GlobalCollectionItemId";

		public RouteCollectionCacheItemProvider(IBffRoutesClient routesClient, ICurrentDateTimeProvider currentDateTimeProvider, SydenorCacheSetup setup) : base(currentDateTimeProvider, setup)
		{
			this.routesClient = routesClient;
		}

		protected override async Task<IList<RouteCollectionContractData>> ResolveInternal(SydenorCacheStringKey id, System.Threading.CancellationToken ct)
		{
			// Any key other than the two constants throws ArgumentOutOfRangeException, so callers
			// must use UserCollectionItemId or GlobalCollectionItemId.
			return id.Key switch
			{
				UserCollectionItemId => await routesClient.GetRouteCollectionsAsync(ct),
				GlobalCollectionItemId => await routesClient.GetGlobalRouteCollectionsAsync(ct),
				_ => throw new ArgumentOutOfRangeException($"Id: {id} is not supported")
			};
		}
	}
}
