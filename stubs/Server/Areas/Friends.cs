// Stand-in for the app's servers: the rider's friends (the BFF's /friends): the list with each
// friend's online state, one friend, the online and offline counts, the pending requests, and
// sending, accepting and rejecting a request; the online state of given riders (/users/status).
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace BackendStandIn.Areas
{
    public static class Friends
    {
        public static void Map(ServerHost host)
        {
            var state = host.State;
            var bff = host.SignedInRoutes("BffApiUrl");

            bff.MapGet("/friends", (Account rider, int? offset, int? limit) => Replies.Ok(state.Friends(rider, offset ?? 0, limit ?? 20)));
            bff.MapGet("/users/status", (Account rider, string firebaseUids) => Replies.Ok(state.Statuses(firebaseUids)));
            bff.MapGet("/friends/counts", (Account rider) => Replies.Ok(state.FriendsCounts(rider)));
            bff.MapGet("/friends/requests", (Account rider, int? offset, int? limit) => Replies.Ok(state.FriendRequests(rider, offset ?? 0, limit ?? 20)));
            bff.MapGet("/friends/{uid}", (HttpContext context, Account rider, string uid) =>
            {
                bool friend;
                lock (state.Gate)
                    friend = rider.Friends.Contains(uid);
                return friend && state.AccountByUid(uid) is { } other
                    ? Replies.Ok(state.Friend(other))
                    : Replies.Error(context, StatusCodes.Status404NotFound, "friend_not_found", $"{uid} is not a friend of the rider.");
            });
            bff.MapPost("/friends/request", (HttpContext context, Account rider, FriendRequestBody body) =>
            {
                var to = state.AccountByUid(body.FirebaseUid);
                if (to == null)
                    return Replies.Error(context, StatusCodes.Status404NotFound, "user_not_found", $"No rider has the id {body.FirebaseUid}.");
                var (request, refusal) = state.SendFriendRequest(rider, to);
                return request == null ? Replies.Error(context, StatusCodes.Status422UnprocessableEntity, "friend_request_refused", refusal) : Replies.Ok(request);
            });
            bff.MapPost("/friends/request/{id}/accept", (HttpContext context, Account rider, string id) =>
                state.AnswerFriendRequest(rider, id, true) is { } request && state.AccountByUid(request.FromFirebaseUid) is { } friend
                    ? Replies.Ok(state.Friend(friend))
                    : NoRequest(context, id));
            bff.MapDelete("/friends/request/{id}/reject", (HttpContext context, Account rider, string id) =>
                state.AnswerFriendRequest(rider, id, false) != null ? Results.NoContent() : NoRequest(context, id));
        }

        private static IResult NoRequest(HttpContext context, string id) =>
            Replies.Error(context, StatusCodes.Status404NotFound, "friend_request_not_found", $"No pending friend request {id} was sent to the rider.");

        public sealed class FriendRequestBody
        {
            public string FirebaseUid { get; set; }
        }
    }
}
