// Stand-in for the app's servers: the subscription (the BFF's /subscription), unpaid unless a test
// set the rider paid: the overview, no daily pass, no free-meter budget; and whether this device
// may be used: one of the rider's first MaxDevices devices may (those in the device history, or a
// new one while the history holds fewer).
using System.Linq;
using Microsoft.AspNetCore.Builder;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response.Subscription;

namespace BackendStandIn.Areas
{
    public static class Subscription
    {
        public static void Map(ServerHost host)
        {
            var state = host.State;
            var bff = host.SignedInRoutes("BffApiUrl");

            bff.MapGet("/subscription/overview", (Account rider) => Replies.Ok(state.Subscription(rider)));
            bff.MapGet("/subscription/daily-pass", (Account rider) => Replies.Ok(new DailyPassContractData { HasAvailablePass = false }));
            bff.MapGet("/subscription/mileage-budget", (Account rider) => Replies.Ok(new MileageBudgetContractData { IsEligible = false }));
            bff.MapPost("/subscription/device-availability", (Account rider, DeviceAvailabilityRequestBody body) =>
            {
                lock (state.Gate)
                    return Replies.Ok(new DeviceAvailabilityContractData
                    {
                        IsAvailable = rider.Devices.Take(MaxDevices).Any(d => d.DeviceId == body.DeviceId) || rider.Devices.Count < MaxDevices
                    });
            });
        }

        private const int MaxDevices = 3;
    }
}
