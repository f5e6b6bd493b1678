// Stand-in for the app's servers: events (the BFF's /events) and the invitations to them
// (/invitations/event): lists by kind, the search (event tiles), an event's detail in the app's
// wrapper, its riders, registering and unregistering; the rider's pending invitations, their
// number, one invitation with its event, and rejecting one. A refused registration is a 422.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;

namespace BackendStandIn.Areas
{
    public static class Events
    {
        public static void Map(ServerHost host)
        {
            var state = host.State;
            var bff = host.SignedInRoutes("BffApiUrl");

            bff.MapGet("/events", (Account rider, GetEventsContentType? content, int? offset, int? limit) =>
                Replies.Ok(state.EventsOf(rider, content ?? GetEventsContentType.Upcoming, offset ?? 0, limit ?? 20)));
            bff.MapGet("/events/search", (Account rider, [AsParameters] EventSearch search) =>
            {
                var (found, total) = state.SearchEvents(rider, search);
                return Replies.Ok(new JsonObject
                {
                    ["Items"] = new JsonArray(found.Select(e => state.Tile(new ContentItem { Event = e.Id }, rider)).ToArray()),
                    ["TotalCount"] = total
                });
            });
            bff.MapGet("/events/{id}", (HttpContext context, Account rider, string id) =>
                state.EventById(id) is { } item ? Replies.Ok(state.EventWrapper(item, rider)) : NoEvent(context, id));
            bff.MapGet("/events/{id}/riders", (HttpContext context, Account rider, string id) =>
                state.EventById(id) is { } item ? Replies.Ok(state.EventRiders(item)) : NoEvent(context, id));
            bff.MapPost("/events/{id}/register", async (HttpContext context, Account rider, string id) =>
            {
                if (state.EventById(id) is not { } item)
                    return NoEvent(context, id);
                var body = context.Request.ContentLength > 0 ? await context.Request.ReadFromJsonAsync<Dictionary<string, string>>() : null;
                return Registered(context, state, item, rider, state.Register(item, rider, true, body?.GetValueOrDefault("passphrase")));
            });
            bff.MapDelete("/events/{id}/unregister", (HttpContext context, Account rider, string id) =>
                state.EventById(id) is { } item ? Registered(context, state, item, rider, state.Register(item, rider, false, null)) : NoEvent(context, id));

            bff.MapGet("/invitations/event", (Account rider, int? offset, int? limit) =>
                Replies.Ok(state.InvitationsOf(rider).Skip(offset ?? 0).Take(limit ?? 20).Select(x => new EventInvitationContractData
                {
                    Id = x.Invitation.Id, FromFirebaseUid = x.Invitation.FromFirebaseUid, ToFirebaseUid = x.Invitation.ToFirebaseUid,
                    State = x.Invitation.State, CreatedAt = x.Invitation.CreatedAt, Event = state.EventDetail(x.Event, rider)
                }).ToList()));
            bff.MapGet("/invitations/event/count", (Account rider) => Replies.Ok(state.InvitationsOf(rider).Count));
            bff.MapGet("/invitations/event/{id}", (HttpContext context, Account rider, string id) =>
            {
                var (item, invitation) = state.Invitation(rider, id);
                return invitation == null ? NoInvitation(context, id) : Replies.Ok(new JsonObject
                {
                    ["Id"] = invitation.Id, ["FromFirebaseUid"] = invitation.FromFirebaseUid,
                    ["FromUserName"] = state.AccountByUid(invitation.FromFirebaseUid)?.Profile.UserName,
                    ["ToFirebaseUid"] = invitation.ToFirebaseUid, ["State"] = invitation.State,
                    ["EventDetail"] = state.EventWrapper(item, rider)
                });
            });
            bff.MapDelete("/invitations/event/{id}", (HttpContext context, Account rider, string id) =>
            {
                var (_, invitation) = state.Invitation(rider, id);
                if (invitation == null)
                    return NoInvitation(context, id);
                state.RejectInvitation(invitation);
                return Results.NoContent();
            });
        }

        /// <summary>
        /// The event after the rider's registration or its end (its open page told to load again),
        /// or the refusal.
        /// </summary>
        private static IResult Registered(HttpContext context, ServerState state, CatalogEvent item, Account rider, (string Code, string Reason) refusal)
        {
            if (refusal.Code != null)
                return Replies.Error(context, StatusCodes.Status422UnprocessableEntity, refusal.Code, refusal.Reason);
            state.PushPageUpdated(rider.Uid, "EventDetailScreen", "event-id", item.Id);
            return Replies.Ok(state.EventWrapper(item, rider));
        }

        private static IResult NoEvent(HttpContext context, string id) =>
            Replies.Error(context, StatusCodes.Status404NotFound, "event_not_found", $"No event has the id {id}.");

        private static IResult NoInvitation(HttpContext context, string id) =>
            Replies.Error(context, StatusCodes.Status404NotFound, "invitation_not_found", $"No invitation {id} was sent to the rider.");
    }
}
