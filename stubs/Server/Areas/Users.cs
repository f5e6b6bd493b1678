// Stand-in for the app's servers: the signed-in rider (the BFF's /users): the profile and its
// changes, the training zones, the estimated FTP and its reset, the status the app reports (which
// reaches the rider's friends), the statistics, training score and progress, the segmentation
// profile, other riders' public profiles and the search for them, the data store (a JSON string
// in, the whole store as a JSON string out) and the devices the rider signs in on.
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using SoldeTia.Bff.Model.Requests;

namespace BackendStandIn.Areas
{
    public static class Users
    {
        public static void Map(ServerHost host)
        {
            var state = host.State;
            var bff = host.SignedInRoutes("BffApiUrl");

            bff.MapGet("/users", (Account rider) => Replies.Ok(rider.Profile));
            bff.MapPost("/users", (Account rider, UpdateUserDetailRequestBody body) =>
            {
                var ftp = rider.Profile.Ftp;
                var profile = state.UpdateProfile(rider, body.UserDetail);
                if (profile.Ftp != ftp)
                    state.PushFtpPagesUpdated(rider);
                return Replies.Ok(profile);
            });
            bff.MapGet("/users/zones", (Account rider) => Replies.Ok(state.Zones(rider)));
            bff.MapGet("/users/estimated-ftp", (Account rider) => Replies.Ok(new { EstimatedFtp = state.EstimatedFtp(rider) }));
            bff.MapPost("/users/reset-ftp", (Account rider) =>
            {
                var ftp = rider.Profile.Ftp;
                state.ResetFtp(rider);
                if (rider.Profile.Ftp != ftp)
                    state.PushFtpPagesUpdated(rider);
                return Results.NoContent();
            });
            bff.MapPost("/users/status-changed", (Account rider, UserStatusChangedRequestBody body) =>
            {
                state.SetStatus(rider, body);
                state.PushStatusToFriends(rider);
                return Results.NoContent();
            });
            bff.MapGet("/users/statistics", (Account rider) => Replies.Ok(state.Statistics(rider)));
            bff.MapPost("/users/statistics/custom-period-batch", (Account rider, UsersStatisticsRequestBody body) => Replies.Ok(state.Statistics(body)));
            bff.MapGet("/users/training-score", (Account rider) => Replies.Ok(state.TrainingScore(rider)));
            bff.MapGet("/users/progress", (Account rider) => Replies.Ok(state.Progress(rider)));
            bff.MapGet("/users/segmentation/profile", (Account rider) => Replies.Ok(rider.Segmentation));
            bff.MapGet("/users/search", (HttpContext context, Account rider, string username, string firebaseUids, int? limit, int? offset) =>
                string.IsNullOrWhiteSpace(username) && string.IsNullOrWhiteSpace(firebaseUids)
                    ? Replies.Error(context, StatusCodes.Status422UnprocessableEntity, "missing_filter", "Give a user name or user ids.")
                    : Replies.Ok(state.SearchRiders(username, firebaseUids, limit ?? 20, offset ?? 0)));
            bff.MapGet("/users/{uid}", (HttpContext context, Account rider, string uid) =>
            {
                var other = state.AccountByUid(uid);
                return other == null
                    ? Replies.Error(context, StatusCodes.Status404NotFound, "user_not_found", $"No rider has the id {uid}.")
                    : Replies.Ok(state.PublicProfile(other));
            });

            bff.MapGet("/users/datastore/get", (Account rider) =>
            {
                lock (state.Gate)
                    return Replies.Ok(rider.DataStore.ToJsonString());
            });
            bff.MapPost("/users/datastore/update", async (HttpContext context, Account rider) =>
            {
                // The body is the changes as a JSON string: a string value holding JSON.
                var changes = await System.Text.Json.JsonSerializer.DeserializeAsync<string>(context.Request.Body);
                try
                {
                    return Replies.Ok(state.UpdateDataStore(rider, changes ?? "{}"));
                }
                catch (System.Text.Json.JsonException e)
                {
                    return Replies.Error(context, StatusCodes.Status422UnprocessableEntity, "invalid_data_store", e.Message);
                }
            });
            bff.MapPost("/users/device-history", (Account rider, DeviceAvailabilityRequestBody body) =>
            {
                state.AddDevice(rider, body);
                return Results.NoContent();
            });
        }
    }
}
