// Stand-in for the app's servers: the rider's notifications (the BFF's /notifications): the latest
// (whose unseen pop-ups the app shows), the notification center's history page by page, marking
// them seen and keeping the rider's answer to one. They are written in camelCase: the app's reader
// looks up "content", "notificationCenter" and "popUp" by those names.
using System;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace BackendStandIn.Areas
{
    public static class Notifications
    {
        private static readonly JsonSerializerOptions CamelCase = new JsonSerializerOptions(Replies.Json) { PropertyNamingPolicy = JsonNamingPolicy.CamelCase };

        public static void Map(ServerHost host)
        {
            var state = host.State;
            var bff = host.SignedInRoutes("BffApiUrl");

            bff.MapGet("/notifications", (Account rider, string sessionId) => Results.Json(state.LatestNotificationsOf(rider), CamelCase));
            bff.MapGet("/notifications/history", (Account rider, string sessionId, DateTime? createdBefore, int? offset, int? limit) =>
                Results.Json(state.NotificationHistory(rider, createdBefore?.ToUniversalTime() ?? DateTime.UtcNow, offset ?? 0, limit ?? 20), CamelCase));
            bff.MapPost("/notifications/seen", (Account rider, SeenBody body) =>
            {
                state.SetNotificationsSeen(rider, body.NotificationIds ?? Array.Empty<string>());
                return Results.NoContent();
            });
            bff.MapPost("/notifications/impression", (HttpContext context, Account rider, ImpressionBody body) =>
                state.SetNotificationImpression(rider, body.NotificationId, body.Impression)
                    ? Results.NoContent()
                    : Replies.Error(context, StatusCodes.Status422UnprocessableEntity, "unknown_notification", $"No notification {body.NotificationId} takes the impression {body.Impression}."));
        }

        public sealed class SeenBody
        {
            public string[] NotificationIds { get; set; }
        }

        public sealed class ImpressionBody
        {
            public string NotificationId { get; set; }
            public string Impression { get; set; }
        }
    }
}
