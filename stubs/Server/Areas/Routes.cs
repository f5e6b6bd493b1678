// Stand-in for the app's servers: the routes (the BFF's /routes): overviews by id, a route's
// detail, the search, the tags, the official and the rider's collections (and changes to the
// rider's own, which reload the collection's open page), ratings, segments with the riders' times,
// where a segment time would place, segment trophies and virtual partners.
using System.Collections.Generic;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;

namespace BackendStandIn.Areas
{
    public static class Routes
    {
        public static void Map(ServerHost host)
        {
            var state = host.State;
            var bff = host.SignedInRoutes("BffApiUrl");

            IResult WithRoute(HttpContext context, int id, System.Func<CatalogRoute, IResult> reply) =>
                state.Route(id) is { } route ? reply(route) : NoRoute(context, id);

            bff.MapGet("/routes", (Account rider, string routeIds) => Replies.Ok(state.RouteOverviews(routeIds)));
            bff.MapGet("/routes/{id:int}", (HttpContext context, Account rider, int id) =>
                WithRoute(context, id, route => Replies.Ok(state.RouteDetail(route, rider))));
            bff.MapGet("/routes/search", (Account rider, [AsParameters] RouteSearch search) => Replies.Ok(state.SearchRoutes(search, rider)));
            bff.MapGet("/routes/tags", (Account rider) => Replies.Ok(state.Tags.Routes));
            bff.MapGet("/routes/collections", (Account rider) => Replies.Ok(state.RouteCollections(rider, false)));
            bff.MapGet("/routes/collections/global", (Account rider) => Replies.Ok(state.RouteCollections(rider, true)));
            bff.MapPut("/routes/collections/{slug}", (HttpContext context, Account rider, string slug, UpdateRouteCollectionRequestBody body) =>
            {
                if (state.UpdateRouteCollection(rider, slug, body) is not { } collection)
                    return Replies.Error(context, StatusCodes.Status422UnprocessableEntity, "collection_not_editable", $"The collection {slug} is not the rider's own.");
                state.PushCollectionUpdated(rider.Uid, slug, "Route");
                return Replies.Ok(collection);
            });
            bff.MapPost("/routes/{id:int}/rate", (HttpContext context, Account rider, int id, RateRequest body) =>
                body.Rating is < 1 or > 5
                    ? Replies.Error(context, StatusCodes.Status422UnprocessableEntity, "invalid_rating", "A rating is 1 to 5.")
                    : WithRoute(context, id, route =>
                    {
                        state.RateRoute(rider, route, body.Rating);
                        return Results.NoContent();
                    }));
            bff.MapGet("/routes/{id:int}/segments", (HttpContext context, Account rider, int id) =>
                WithRoute(context, id, route => Replies.Ok(state.RouteSegments(route, rider))));
            bff.MapGet("/routes/segments/{segmentId}/expected-result", (HttpContext context, Account rider, string segmentId, double timeOnSegment, bool? includeLeaderboard) =>
                state.ExpectedResult(segmentId, timeOnSegment, includeLeaderboard ?? false, rider) is { } result
                    ? Replies.Ok(result)
                    : Replies.Error(context, StatusCodes.Status404NotFound, "segment_not_found", $"No segment has the id {segmentId}."));
            bff.MapGet("/routes/segments/trophies", (Account rider, int? offset, int? limit) => Replies.Ok(state.Trophies(rider, offset ?? 0, limit ?? 20)));
            bff.MapGet("/routes/{id:int}/virtual-partners-new", (HttpContext context, Account rider, int id, string username, bool? friendsOnly, double? wkg, int? timeSeconds, int? limit, int? offset) =>
                WithRoute(context, id, route => Replies.Ok(state.VirtualPartners(route, rider, username, friendsOnly ?? false, wkg, timeSeconds, limit ?? 10, offset ?? 0))));
        }

        private static IResult NoRoute(HttpContext context, int id) =>
            Replies.Error(context, StatusCodes.Status404NotFound, "route_not_found", $"No route has the id {id}.");

        /// <summary>
        /// The body of a rating: { rating: n }.
        /// </summary>
        public sealed class RateRequest
        {
            public int Rating { get; set; }
        }
    }
}
