// Stand-in for the app's servers: the career and the achievements (the BFF's /career and
// /achievements): the rider's career status, where riders stand, the achievements with the rider's
// progress and the countries ridden.
using Microsoft.AspNetCore.Builder;

namespace BackendStandIn.Areas
{
    public static class Career
    {
        public static void Map(ServerHost host)
        {
            var state = host.State;
            var bff = host.SignedInRoutes("BffApiUrl");

            bff.MapGet("/career/user-status", (Account rider) => Replies.Ok(state.CareerStatus(rider)));
            bff.MapGet("/career/user-overview", (Account rider) => Replies.Ok(state.CareerOverview()));
            bff.MapGet("/achievements", (Account rider) => Replies.Ok(state.Achievements(rider)));
            bff.MapGet("/achievements/country-progress", (Account rider) => Replies.Ok(state.CountryProgress(rider)));
        }
    }
}
