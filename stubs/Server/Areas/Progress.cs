// Stand-in for the app's servers: what the rider's riding adds up to: personal records, this
// week's goals and their claims, and the training calendar's entries for today.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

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
                state.ClaimWeeklyGoal(rider, id)
                    ? Results.NoContent()
                    : Replies.Error(context, StatusCodes.Status422UnprocessableEntity, "goal_not_claimable", $"The weekly goal {id} is not completed or already claimed."));
            bff.MapGet("/training-calendar/planned-entries", (Account rider) => Replies.Ok(state.PlannedEntries(rider)));
        }
    }
}
