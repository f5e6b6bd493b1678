// Stand-in for the app's servers: the rides the app uploads (the BFF's /activity): the signed
// upload address, and on the CDN the PUT of the activity there (gzipped JSON; the rider's ride from
// then on, announced on the rider's server-event hub as "activity-created"); a ride to ride against
// as a virtual partner; the snapshots of a ride (a signed address each, the PUT of the image, the
// images of a session, those kept on the activity); the training load of a ride before its upload;
// the report of the distance ridden without a subscription (taken; nothing here reads it).
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using SoldeTia.Bff.Model.Requests;

namespace BackendStandIn.Areas
{
    public static class Activity
    {
        public static void Map(ServerHost host)
        {
            var state = host.State;
            var bff = host.SignedInRoutes("BffApiUrl");
            var cdn = host.Routes("CdnUrl");

            bff.MapGet("/activity/upload-url", (HttpContext context, Account rider, System.DateTime? finishedAt) =>
                Replies.Ok(state.ActivityUploadAddress(rider, context.Connection.RemoteIpAddress?.ToString())));
            cdn.MapPut("/uploads/activities/{token}", async (HttpContext context, string token) =>
            {
                Stream body = context.Request.Body;
                if (context.Request.Headers.ContentEncoding.ToString().Contains("gzip"))
                    body = new GZipStream(body, CompressionMode.Decompress);
                JsonObject activity;
                try
                {
                    activity = (await JsonNode.ParseAsync(body))?.AsObject();
                }
                catch (System.Exception e) when (e is System.Text.Json.JsonException or InvalidDataException or System.InvalidOperationException)
                {
                    return Replies.Error(context, StatusCodes.Status400BadRequest, "invalid_activity", e.Message);
                }
                if (state.StoreActivity(token, activity ?? new JsonObject()) is not { } stored)
                    return Replies.Error(context, StatusCodes.Status403Forbidden, "invalid_signature", "The upload address is unknown or used.");
                host.Log($"activity {stored.Ride.Id} of {stored.Rider.Uid}: {stored.Ride.DistanceMeters} m in {stored.Ride.DurationSeconds} s, {stored.Ride.AvgPowerWatts} W");
                state.PushEntityUpdate(stored.Rider.Uid, "activity-created", stored.Ride.Id);
                return Results.Ok();
            });
            bff.MapGet("/activity/{id}/virtual-partner", (HttpContext context, Account rider, string id) =>
                state.VirtualPartnerActivity(id) is { } activity
                    ? Replies.Ok(activity)
                    : Replies.Error(context, StatusCodes.Status404NotFound, "activity_not_found", $"No activity has the id {id}."));

            bff.MapGet("/activity/media/{sessionId}/upload-url", (Account rider, string sessionId, string mediaType) =>
                Replies.Ok(state.MediaUploadAddress(rider, sessionId, mediaType)));
            bff.MapGet("/activity/media/{sessionId}", (Account rider, string sessionId) => Replies.Ok(state.MediaOfSession(rider, sessionId)));
            bff.MapPost("/activity/media/{activityId}/persist", (HttpContext context, Account rider, string activityId, string activitySessionId, List<string> names) =>
                state.PersistMedia(rider, activityId, activitySessionId, names ?? new List<string>())
                    ? Results.NoContent()
                    : Replies.Error(context, StatusCodes.Status404NotFound, "activity_not_found", $"The rider has no activity {activityId}."));
            cdn.MapPut("/uploads/media/{sessionId}/{name}", async (HttpContext context, string sessionId, string name, string signature) =>
            {
                using var bytes = new MemoryStream();
                await context.Request.Body.CopyToAsync(bytes);
                return state.StoreMedia($"uploads/media/{sessionId}/{name}", signature, bytes.ToArray(), context.Request.ContentType)
                    ? Results.Ok()
                    : Replies.Error(context, StatusCodes.Status403Forbidden, "invalid_signature", "The upload address is unknown or used.");
            });
            cdn.MapGet("/uploads/media/{sessionId}/{name}", (HttpContext context, string sessionId, string name) =>
                state.Media($"uploads/media/{sessionId}/{name}") is { } image ? Results.Bytes(image.Bytes, image.ContentType) : Replies.NotFound(context));

            bff.MapPost("/users/training-load-preview", (HttpContext context, Account rider, TrainingLoadPreviewRequestBody body) =>
            {
                try
                {
                    return Replies.Ok(state.TrainingLoadPreview(rider, body));
                }
                catch (System.Exception e) when (e is System.FormatException or InvalidDataException)
                {
                    return Replies.Error(context, StatusCodes.Status422UnprocessableEntity, "invalid_power", e.Message);
                }
            });
            bff.MapPost("/subscription/ridden-distance", (Account rider, RiddenDistanceRequestBody body) => Results.NoContent());
        }
    }
}
