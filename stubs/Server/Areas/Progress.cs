// Stand-in for the app's servers: what the rider's riding adds up to: personal records, this
// week's goals and their claims, and the training calendar's entries for today.
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using SoldeTia.Bff.Model.Content;

namespace BackendStandIn.Areas
{
    public static class Progress
    {
        public static void Map(ServerHost host)
        {
            var state = host.State;
            var bff = host.SignedInRoutes("BffApiUrl");

            bff.MapGet("/personal-records", (Account rider) => Replies.Ok(state.PersonalRecords(rider)));
            bff.MapGet("/weekly-goals", (Account rider) => Replies.Ok(state.WeeklyGoals(rider)));
            bff.MapPost("/weekly-goals/{id}/claim", (HttpContext context, Account rider, string id) =>
            {
                if (!state.ClaimWeeklyGoal(rider, id))
                    return Replies.Error(context, StatusCodes.Status422UnprocessableEntity, "goal_not_claimable", $"The weekly goal {id} is not completed or already claimed.");
                // The app drops the goals it keeps only once it has the answer, so the page's reload
                // is pushed a moment later (pushed with the answer, it reloads the goals kept).
                _ = Task.Delay(TimeSpan.FromSeconds(1)).ContinueWith(_ =>
                    state.PushContentUpdated(rider.Uid, new ContentAddress { Path = "WeeklyGoalsDetailScreen" }));
                return Results.NoContent();
            });
            bff.MapGet("/training-calendar/planned-entries", (Account rider) => Replies.Ok(state.PlannedEntries(rider)));
        }
    }
}
