/*
 * Resolves route detail contract data for the detail cache by asking the BFF routes client for one
 * route. Only the resolve step is defined here; the date-time provider and cache setup go straight
 * to the base provider.
 */
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider.Advanced;
using Sydenor.Backend.Utils.DateTimeHelper;

namespace Sydenor.Backend.Route.Cache
{
    public class RouteDetailCacheItemProvider : BaseBffDetailCacheItemProvider<RouteDetailContractData>
    {
        private readonly IBffRoutesClient routesClient;

        public RouteDetailCacheItemProvider(IBffRoutesClient routesClient,
            ICurrentDateTimeProvider currentDateTimeProvider, SydenorCacheSetup setup)
            : base(currentDateTimeProvider, setup)
        {
            this.routesClient = routesClient;
        }

        protected override async Task<RouteDetailContractData> ResolveInternal(SydenorCacheStringKey id,
            System.Threading.CancellationToken ct)
        {
            // The cache key's Key string serves as the route identifier for the request.
            // ConfigureAwait(false) lets the continuation run without the captured synchronization
            // context.
            return await routesClient.GetRouteDetailAsync(id.Key, ct)
                .ConfigureAwait(false);
        }
    }
}
