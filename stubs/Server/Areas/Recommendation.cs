// Stand-in for the app's servers: recommendations (the BFF's /recommendation): the app reports the
// tiles a rider saw and the details the rider opened; after a route ride it asks what to ride next:
// the other routes, those the rider opened first, then those not ridden yet, then by how near
// their length is to the route just ridden.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Response;

namespace BackendStandIn.Areas
{
    public static class Recommendation
    {
        private const int RideNextCount = 3;

        public static void Map(ServerHost host)
        {
            var state = host.State;
            var bff = host.SignedInRoutes("BffApiUrl");

            bff.MapPost("/recommendation/viewport", (Account rider, ItemSeen body) => Seen(state, rider, body, false));
            bff.MapPost("/recommendation/detailview", (Account rider, ItemSeen body) => Seen(state, rider, body, true));
            bff.MapGet("/recommendation/ride-next/route/{routeId:int}", (HttpContext context, Account rider, int routeId) =>
            {
                var ridden = state.Route(routeId);
                if (ridden == null)
                    return Replies.Error(context, StatusCodes.Status404NotFound, "route_not_found", $"No route has the id {routeId}.");
                lock (state.Gate)
                {
                    var next = state.Routes.Where(r => r.Id != routeId)
                        .OrderByDescending(r => rider.OpenedItems.Contains(r.Id.ToString()))
                        .ThenBy(r => rider.Rides.Any(ride => ride.RouteId == r.Id))
                        .ThenBy(r => Math.Abs(r.DistanceMeters - ridden.DistanceMeters)).Take(RideNextCount)
                        .Select(r => JsonSerializer.Deserialize<ContentContractData>(state.RouteTile(r, rider), Replies.Json)).ToList();
                    var routesRidden = rider.Rides.Where(r => r.RouteId != null).Select(r => r.RouteId).Distinct().Count();
                    return Replies.Ok(new RideNextRecommendationContractData
                    {
                        Title = "Ride next", RideNextMode = RideNextModeContractData.Ride, RecommendedItems = next,
                        ProgressContract = new ProgressContractData { Current = routesRidden, Target = state.Routes.Count },
                        CurrentRouteCompletedBefore = rider.Rides.Count(r => r.RouteId == routeId) > 1
                    });
                }
            });
        }

        private static IResult Seen(ServerState state, Account rider, ItemSeen body, bool opened)
        {
            if (opened && !string.IsNullOrEmpty(body.ItemId))
                lock (state.Gate)
                    rider.OpenedItems.Add(body.ItemId);
            return Results.NoContent();
        }

        /// <summary>
        /// The body of a report of a seen item: { itemId, portion, sessionId, recommendationId,
        /// durationInSeconds, unixTimestamp }.
        /// </summary>
        public sealed class ItemSeen
        {
            public string ItemId { get; set; }
        }
    }
}

namespace BackendStandIn
{
    public sealed partial class Account
    {
        /// <summary>
        /// The items (by id) whose detail the rider opened from a recommendation.
        /// </summary>
        public HashSet<string> OpenedItems { get; set; } = new HashSet<string>();
    }
}
