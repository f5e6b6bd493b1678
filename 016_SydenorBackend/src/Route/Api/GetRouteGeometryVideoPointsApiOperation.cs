/*
 * A CDN operation that fetches route geometry video points from the given URL and parses the JSON
 * with RouteDataFactory.ParseRouteGeometry; a malformed or relative URL throws in the constructor.
 */
using System;
using System.Threading;
using Sydenor.Backend.Http.RequestManager;
using Sydenor.Backend.Route.Detail;

namespace Sydenor.Backend.Route.Api {

  public class GetRouteGeometryVideoPointsApiOperation : BaseCdnOperation<RouteGeometryVideoPointsData> {

    public GetRouteGeometryVideoPointsApiOperation(string url, CancellationToken ct = default) 
      : base(new Uri(url), cancellationToken: ct) {
    }

    protected override RouteGeometryVideoPointsData ParseResponseData(string jsonData) {
      return RouteDataFactory.ParseRouteGeometry(jsonData);
    }
  }
}
