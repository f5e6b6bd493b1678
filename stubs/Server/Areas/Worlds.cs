// Stand-in for the app's servers: the worlds (the BFF's /worlds, seeded from worlds.json): the
// list, a world's latest or given version, and its routes (routes of the catalog, with the edges of
// the world's road network they run on).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using SoldeTia.Bff.Model.Response.World;

namespace BackendStandIn.Areas
{
    public static class Worlds
    {
        public static void Map(ServerHost host)
        {
            var state = host.State;
            var bff = host.SignedInRoutes("BffApiUrl");
            var worlds = state.Seed<List<World>>("worlds.json");

            int Online(World world) => world.Routes.Sum(r => state.OnlineRiders(r.RouteId));
            IResult WithWorld(HttpContext context, string slug, int? version, Func<World, IResult> reply) =>
                worlds.FirstOrDefault(w => w.Slug == slug && (version == null || w.Version == version)) is { } world
                    ? reply(world)
                    : Replies.Error(context, StatusCodes.Status404NotFound, "world_not_found", $"No world {slug} of version {version?.ToString() ?? "any"}.");
            WorldDetailContractData Detail(World w) => new WorldDetailContractData
            {
                Id = w.Id, Slug = w.Slug, Version = w.Version, Name = w.Name, Description = w.Description, ThumbnailUrl = w.ThumbnailUrl, OnlineRidersCount = Online(w)
            };
            WorldRouteDetailContractData Route(World w, WorldRoute r)
            {
                var route = state.Route(r.RouteId);
                return new WorldRouteDetailContractData
                {
                    Guid = r.Guid, WorldSlug = w.Slug, WorldId = w.Id, RouteId = route.Id, Name = route.Name, DistanceMeters = route.DistanceMeters,
                    AscendedMeters = route.AscendedMeters, Thumbnail = route.Thumbnail, Edges = r.Edges, Description = route.Description,
                    Slope = new WorldRouteSlopeContractData { AvgPercent = route.Slope.AvgPercent, MaxPercent = route.Slope.MaxPercent },
                    SimplifiedGeometryPoints = route.SimplifiedGeometryPoints.Select(p => new RouteGeometryPointWorldRouteContractData
                    {
                        Latitude = p.Latitude, Longitude = p.Longitude, Distance = p.Distance, Altitude = p.Altitude
                    }).ToArray()
                };
            }

            bff.MapGet("/worlds", (Account rider) => Replies.Ok(worlds.GroupBy(w => w.Slug).Select(g => g.OrderBy(w => w.Version).Last()).Select(w => new WorldListItemContractData
            {
                Id = w.Id, Slug = w.Slug, Version = w.Version, Name = w.Name, ShortDescription = w.ShortDescription, ThumbnailUrl = w.ThumbnailUrl, OnlineRidersCount = Online(w)
            }).ToArray()));
            bff.MapGet("/worlds/{slug}", (HttpContext context, Account rider, string slug) =>
                WithWorld(context, slug, worlds.Where(w => w.Slug == slug).Select(w => (int?)w.Version).Max(), w => Replies.Ok(Detail(w))));
            bff.MapGet("/worlds/{slug}/{version:int}", (HttpContext context, Account rider, string slug, int version) =>
                WithWorld(context, slug, version, w => Replies.Ok(Detail(w))));
            bff.MapGet("/worlds/{slug}/{version:int}/routes", (HttpContext context, Account rider, string slug, int version) =>
                WithWorld(context, slug, version, w => Replies.Ok(w.Routes.Select(r => (WorldRouteListItemContractData)Route(w, r)).ToArray())));
            bff.MapGet("/worlds/{slug}/{version:int}/routes/{guid:guid}", (HttpContext context, Account rider, string slug, int version, Guid guid) =>
                WithWorld(context, slug, version, w => w.Routes.FirstOrDefault(r => r.Guid == guid) is { } route
                    ? Replies.Ok(Route(w, route))
                    : Replies.Error(context, StatusCodes.Status404NotFound, "world_route_not_found", $"The world {slug} has no route {guid}.")));
        }

        /// <summary>
        /// A world of worlds.json: a version of it, and its routes.
        /// </summary>
        public sealed class World
        {
            public int Id { get; set; }
            public string Slug { get; set; }
            public int Version { get; set; }
            public string Name { get; set; }
            public string ShortDescription { get; set; }
            public string Description { get; set; }
            public string ThumbnailUrl { get; set; }
            public List<WorldRoute> Routes { get; set; } = new List<WorldRoute>();
        }

        public sealed class WorldRoute
        {
            public Guid Guid { get; set; }
            public int RouteId { get; set; }
            public int[] Edges { get; set; } = Array.Empty<int>();
        }
    }
}
