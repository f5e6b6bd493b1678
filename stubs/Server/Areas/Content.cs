// Stand-in for the app's servers: the content (the BFF's /content): a composite by its address
// (the Path and parameters[name] of the query) or a detail page made from the state (those of
// routes and workouts and the collections' pages from the catalog), more tiles of one by offset, and the sync of the
// workout of the day, which a content item can show. An unknown item of such a page is not found
// (a failed load to the app); another address with no content is answered with the error the app
// reads as "address not supported".
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace BackendStandIn.Areas
{
    public static class Content
    {
        public static void Map(ServerHost host)
        {
            var state = host.State;
            var bff = host.SignedInRoutes("BffApiUrl");

            bff.MapGet("/content", (HttpContext context, Account rider, string path) =>
            {
                var page = state.ContentAt(path, Parameters(context));
                return page != null ? Replies.Ok(state.ContentReply(page, rider))
                    : CatalogPage(state, path, Parameters(context), rider) is { } catalog ? Replies.Ok(catalog)
                    : state.DetailPage(path, Parameters(context), rider) is { } detail ? Replies.Ok(detail)
                    : state.FriendsPage(path, rider) is { } friends ? Replies.Ok(friends)
                    : state.ChallengeDetailPage(path, Parameters(context), rider) is { } challenge ? Replies.Ok(challenge)
                    : state.PlanDetailPage(path, Parameters(context), rider) is { } plan ? Replies.Ok(plan)
                    : state.AchievementsPage(path, Parameters(context), rider) is { } achievements ? Replies.Ok(achievements)
                    : ItemPages.Contains(path) ? Replies.Error(context, StatusCodes.Status404NotFound, "content_not_found", $"No item of {path} has these parameters.")
                    : NotSupported(context);
            });
            bff.MapGet("/content/load-more", (HttpContext context, Account rider, string path, int? limit, int? offset) =>
            {
                var page = state.ContentAt(path, Parameters(context));
                return page == null ? NotSupported(context) : Replies.Ok(new JsonArray(state.Tiles(page, rider, offset ?? 0, limit ?? page.PageSize).ToArray()));
            });
            bff.MapGet("/workouts/wod-sync", (Account rider) =>
            {
                state.SyncWorkoutOfTheDay(rider);
                return Results.NoContent();
            });
        }

        /// <summary>
        /// The pages the catalog makes: a route's or a workout's detail (by its id), a collection's
        /// page (by its slug and type) and the control workouts' pages; null for none.
        /// </summary>
        private static JsonObject CatalogPage(ServerState state, string path, Dictionary<string, string> parameters, Account rider)
        {
            int Id(string name) => int.TryParse(parameters.GetValueOrDefault(name), out var id) ? id : -1;
            return path switch
            {
                "RouteDetailScreen" => state.Route(Id("route-id")) is { } route ? state.RouteDetailPage(route, rider) : null,
                "WorkoutDetailScreen" => state.Workout(Id("workout-id"), rider) is { } workout ? state.WorkoutDetailPage(workout, rider) : null,
                "CollectionDetailScreen" => state.CollectionPage(parameters, rider),
                "PowerControlWorkoutDetailScreen" or "SlopeControlWorkoutDetailScreen" => state.ControlWorkoutPage(path, rider),
                _ => null
            };
        }

        /// <summary>
        /// The content parameters of the query: parameters[name]=value.
        /// </summary>
        private static Dictionary<string, string> Parameters(HttpContext context) =>
            context.Request.Query.Where(q => q.Key.StartsWith("parameters[") && q.Key.EndsWith("]"))
                .ToDictionary(q => q.Key.Substring("parameters[".Length, q.Key.Length - "parameters[".Length - 1), q => q.Value.ToString());

        /// <summary>
        /// The pages made of one item of the state (by its id or slug).
        /// </summary>
        private static readonly HashSet<string> ItemPages = new HashSet<string>
        {
            "RouteDetailScreen", "WorkoutDetailScreen", "CollectionDetailScreen", "EventDetailScreen", "ChallengeDetailScreen",
            "LongTermChallengeDetailScreen", "TrainingPlanDetailScreen", "AchievementDetailScreen"
        };

        private static IResult NotSupported(HttpContext context) =>
            Replies.Error(context, StatusCodes.Status422UnprocessableEntity, "ContentAddressNotSupported",
                $"No content is at {context.Request.Query["Path"]} with these parameters.");
    }
}
