/*
 * Downloads route geometry and video points from a CDN URL and parses the JSON body with
 * RouteDataFactory.ParseRouteGeometry, the same parser the geometry cache uses for its stored
 * files.
 */
using System;
using System.Threading;
using Sydenor.Backend.Http.RequestManager;
using Sydenor.Backend.Route.Detail;

namespace Sydenor.Backend.Route.Api
{
    public class GetRouteGeometryVideoPointsCdnOperation : BaseCdnOperation<RouteGeometryVideoPointsData>
    {
        /// <summary>
        /// new Uri(url) throws for a null or malformed url, so no operation is built from a bad
        /// address.
        /// </summary>
        public GetRouteGeometryVideoPointsCdnOperation(
            string url, CancellationToken ct = default(CancellationToken))
            : base(new Uri(url), System.Net.Http.HttpCompletionOption.ResponseContentRead, null, ct)
        {
        }

        protected override RouteGeometryVideoPointsData ParseResponseData(string jsonData)
        {
            return RouteDataFactory.ParseRouteGeometry(jsonData);
        }
    }
}
