// Stand-in for the app's servers: the workouts (the BFF's /workouts): overviews, a workout's detail,
// the route the rider chooses for it (reloading its open page), the search, the tags, changes to the rider's collections
// (which reload the collection's open page), the import of a workout file (multipart "file"; a file
// with no workout is a 400), the rider's changes to and deletion of an imported workout, and the
// sync with an outside provider (none is connected here).
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using SoldeTia.Bff.Model.Response;

namespace BackendStandIn.Areas
{
    public static class Workouts
    {
        public static void Map(ServerHost host)
        {
            var state = host.State;
            var bff = host.SignedInRoutes("BffApiUrl");

            IResult NoWorkout(HttpContext context, int id) =>
                Replies.Error(context, StatusCodes.Status404NotFound, "workout_not_found", $"No workout has the id {id}.");
            IResult Own(HttpContext context, Account rider, int id, System.Func<CatalogWorkout, IResult> change) =>
                state.Workout(id, rider) is not { } workout ? NoWorkout(context, id)
                : workout.Owner != rider.Uid ? Replies.Error(context, StatusCodes.Status403Forbidden, "not_owner", "Only the rider who imported a workout changes it.")
                : change(workout);

            bff.MapGet("/workouts", (Account rider, string workoutIds) => Replies.Ok(state.WorkoutOverviews(workoutIds, rider)));
            bff.MapGet("/workouts/{id:int}", (HttpContext context, Account rider, int id) =>
                state.Workout(id, rider) is { } workout ? Replies.Ok(state.WorkoutDetail(workout, rider)) : NoWorkout(context, id));
            bff.MapPut("/workouts/{id:int}", (HttpContext context, Account rider, int id, WorkoutChange body) => Own(context, rider, id, workout =>
            {
                lock (state.Gate)
                {
                    workout.Name = string.IsNullOrWhiteSpace(body.Name) ? workout.Name : body.Name.Trim();
                    workout.Description = body.Description ?? workout.Description;
                }
                return Replies.Ok(state.WorkoutDetail(workout, rider));
            }));
            bff.MapDelete("/workouts/{id:int}", (HttpContext context, Account rider, int id) => Own(context, rider, id, workout =>
            {
                lock (state.Gate)
                    state.Workouts.Remove(workout);
                return Results.NoContent();
            }));
            bff.MapPut("/workouts/{id:int}/route", (HttpContext context, Account rider, int id, WorkoutChange body) =>
                state.Workout(id, rider) is not { } workout ? NoWorkout(context, id)
                : !workout.RouteCanBeChanged || state.Route(body.RouteId) == null
                    ? Replies.Error(context, StatusCodes.Status422UnprocessableEntity, "route_not_allowed", $"The workout cannot be ridden on route {body.RouteId}.")
                    : Chosen(state, rider, workout, body.RouteId));
            bff.MapGet("/workouts/search-new", (Account rider, string searchQuery, int? minDuration, int? maxDuration, string searchRange, string workoutTags, int? offset, int? limit) =>
                Replies.Ok(state.SearchWorkouts(searchQuery, minDuration, maxDuration, searchRange, workoutTags, offset ?? 0, limit ?? 48, rider)));
            bff.MapGet("/workouts/tags", (Account rider) => Replies.Ok(state.Tags.Workouts));
            bff.MapPut("/workouts/collections/{slug}", (HttpContext context, Account rider, string slug, CollectionChange body) =>
            {
                if (state.UpdateWorkoutCollection(rider, slug, body.AddWorkoutIds, body.RemoveWorkoutIds) is not { } collection)
                    return Replies.Error(context, StatusCodes.Status422UnprocessableEntity, "collection_not_editable", $"The collection {slug} is not the rider's own.");
                state.PushCollectionUpdated(rider.Uid, slug, "Workout");
                return Replies.Ok(collection);
            });
            bff.MapPost("/workouts/import", async (HttpContext context, Account rider) =>
            {
                var file = context.Request.HasFormContentType ? (await context.Request.ReadFormAsync()).Files.GetFile("file") : null;
                if (file == null)
                    return Replies.Error(context, StatusCodes.Status400BadRequest, "missing_file", "Send the workout as the multipart part \"file\".");
                using var reader = new StreamReader(file.OpenReadStream());
                var workout = state.ImportWorkout(rider, file.FileName, await reader.ReadToEndAsync());
                return workout == null
                    ? Replies.Error(context, StatusCodes.Status400BadRequest, "invalid_workout_file", $"{file.FileName} holds no workout.")
                    : Replies.Ok(new ImportWorkoutDialogContractData { WorkoutId = workout.Id, Name = workout.Name, Description = workout.Description, Segments = workout.Intervals });
            }).DisableAntiforgery();
            bff.MapPost("/workouts/external-sync/{providerId}", (HttpContext context, Account rider, string providerId) =>
                Replies.Error(context, StatusCodes.Status422UnprocessableEntity, "provider_not_connected", $"The rider has not connected {providerId}."));
        }

        private static IResult Chosen(ServerState state, Account rider, CatalogWorkout workout, int routeId)
        {
            lock (state.Gate)
                rider.WorkoutRoutes[workout.Id] = routeId;
            state.PushPageUpdated(rider.Uid, "WorkoutDetailScreen", "workout-id", workout.Id.ToString());
            return Replies.Ok(state.WorkoutDetail(workout, rider));
        }

        /// <summary>
        /// The body of a workout's change: { name, description } or { routeId }.
        /// </summary>
        public sealed class WorkoutChange
        {
            public string Name { get; set; }
            public string Description { get; set; }
            public int RouteId { get; set; }
        }

        /// <summary>
        /// The body of a collection's change: { addWorkoutIds, removeWorkoutIds }.
        /// </summary>
        public sealed class CollectionChange
        {
            public string[] AddWorkoutIds { get; set; }
            public string[] RemoveWorkoutIds { get; set; }
        }
    }
}
