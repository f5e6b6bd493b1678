// Stand-in for the app's servers: training plans (the BFF's /training-plans: the list filtered by
// tags and hours a week, the tag groups, a plan's detail, registering and unregistering) and the
// training calendar's days to come (/training-calendar/calendar-entries/upcoming).
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace BackendStandIn.Areas
{
    public static class Plans
    {
        public static void Map(ServerHost host)
        {
            var state = host.State;
            var bff = host.SignedInRoutes("BffApiUrl");

            bff.MapGet("/training-plans", (Account rider, int? offset, int? limit, string tagIds, string hoursPerWeek) =>
            {
                var tags = tagIds?.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                var hours = hoursPerWeek?.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(h => double.Parse(h, System.Globalization.CultureInfo.InvariantCulture)).ToList();
                return Replies.Ok(state.Plans.TrainingPlans
                    .Where(p => (tags == null || p.Tags.Any(t => tags.Contains(t.Id.ToString()))) && (hours == null || hours.Contains(p.HoursPerWeek)))
                    .Skip(offset ?? 0).Take(limit ?? 20).Select(p => state.Plan(p, rider)).ToList());
            });
            bff.MapGet("/training-plans/tags", (Account rider) => Replies.Ok(state.Plans.Tags));
            bff.MapGet("/training-plans/{id:int}", (HttpContext context, Account rider, int id) =>
                state.PlanById(id) is { } plan ? Replies.Ok(state.PlanDetail(plan, rider)) : NoPlan(context, id));
            foreach (var (path, register) in new[] { ("/training-plans/{id:int}/register", true), ("/training-plans/{id:int}/unregister", false) })
                bff.MapPost(path, (HttpContext context, Account rider, int id) =>
                {
                    if (state.PlanById(id) is not { } plan)
                        return NoPlan(context, id);
                    state.RegisterForPlan(plan, rider, register);
                    return Replies.Ok(state.PlanDetail(plan, rider));
                });
            bff.MapGet("/training-calendar/calendar-entries/upcoming", (Account rider, int? days) => Replies.Ok(state.UpcomingCalendar(rider, days ?? 7)));
        }

        private static IResult NoPlan(HttpContext context, int id) =>
            Replies.Error(context, StatusCodes.Status404NotFound, "training_plan_not_found", $"No training plan has the id {id}.");
    }
}
