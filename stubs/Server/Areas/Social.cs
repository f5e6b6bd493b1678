// Stand-in for the app's servers: clubs, communities and their groups' pages (the BFF's /social):
// the rider's club and communities, the searches, a club's or community's detail, joining and
// leaving, join requests and invitations with their answers, members, the feed with comments and
// a pinned post (at its own address, left out of the feed's pages), the message board (the club
// chat) with what the rider read last, permissions, sharing, reports and a club's recruiting. A
// refusal is a 422 whose code names the reason as the app reads it (ALREADY_MEMBER_OF_ANOTHER_GROUP,
// NOT_MEMBER, PENDING_REQUEST_EXISTS, …); an unknown group, post or member a 404.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;

namespace BackendStandIn.Areas
{
    public static class Social
    {
        public static void Map(ServerHost host)
        {
            var state = host.State;
            var bff = host.SignedInRoutes("BffApiUrl");

            bff.MapGet("/social/user/club", (HttpContext context, Account rider) =>
                state.ClubOf(rider) is { } club ? Replies.Ok(state.ClubDetail(club, rider)) : NotFound(context, "The rider is in no club."));
            bff.MapGet("/social/user/communities", (Account rider) => Replies.Ok(state.CommunitiesOf(rider)));
            bff.MapGet("/social/clubs/search", (Account rider, [AsParameters] GroupSearch search) => Search(state, rider, true, search));
            bff.MapGet("/social/communities/search", (Account rider, [AsParameters] GroupSearch search) => Search(state, rider, false, search));
            bff.MapGet("/social/clubs/{id}/detail", (HttpContext context, Account rider, string id) =>
                WithGroup(context, state, id, true, club => Replies.Ok(state.ClubDetail(club, rider))));
            bff.MapGet("/social/communities/{id}/detail", (HttpContext context, Account rider, string id) =>
                WithGroup(context, state, id, false, community => Replies.Ok(state.CommunityDetail(community, rider))));
            bff.MapPost("/social/clubs/{id}/join", (HttpContext context, Account rider, string id) =>
                WithGroup(context, state, id, true, club => Refused(context, state.Join(club, rider)) ?? Replies.Ok(state.ClubDetail(club, rider))));
            bff.MapPost("/social/communities/{id}/join", (HttpContext context, Account rider, string id) =>
                WithGroup(context, state, id, false, community => Refused(context, state.Join(community, rider)) ?? Replies.Ok(state.CommunityDetail(community, rider))));
            bff.MapPost("/social/clubs/{id}/recruiting", (HttpContext context, Account rider, string id, bool isRecruiting) =>
                WithGroup(context, state, id, true, club =>
                {
                    if (!state.Permissions(club, rider).CanManageMembers.Allowed)
                        return Refused(context, "INSUFFICIENT_ROLE");
                    lock (state.Gate)
                        club.IsRecruiting = isRecruiting;
                    return Results.NoContent();
                }));
            bff.MapGet("/social/user/requests", (Account rider, GroupJoinRequestStatus? status, GroupJoinRequestType? type, int? offset, int? limit) =>
                Replies.Ok(state.JoinRequests(state.Groups, r => r.User.FirebaseUid == rider.Uid && (status == null || r.Status == status) && (type == null || r.Type == type),
                    offset ?? 0, limit ?? 20)));
            bff.MapPost("/social/report", (Account rider, CreateReportRequestBody body) => Replies.Ok(state.Report(rider, body)));

            var groups = bff.MapGroup("/social/groups/{id}");
            groups.MapPost("/leave", (HttpContext context, Account rider, string id) =>
                WithGroup(context, state, id, null, group => Refused(context, state.Leave(group, rider)) ?? Results.NoContent()));
            groups.MapGet("/permissions", (HttpContext context, Account rider, string id) =>
                WithGroup(context, state, id, null, group => Replies.Ok(state.Permissions(group, rider))));
            groups.MapPost("/share/{to}", (HttpContext context, Account rider, string id, string to) =>
                WithGroup(context, state, id, null, group =>
                {
                    if (state.AccountByUid(to) is not { } other)
                        return NotFound(context, $"No rider has the id {to}.");
                    state.Share(group, rider, other);
                    return Results.NoContent();
                }));
            MapRequests(groups, state);
            MapMembers(groups, state);
            MapFeed(groups, state);
            MapMessageboard(groups, state);
        }

        private static void MapRequests(RouteGroupBuilder groups, ServerState state)
        {
            groups.MapPost("/join-request", (HttpContext context, Account rider, string id) =>
                WithGroup(context, state, id, null, group => Answer(context, state.RequestToJoin(group, rider))));
            groups.MapGet("/join-requests", (HttpContext context, Account rider, string id, GroupJoinRequestStatus? status, GroupJoinRequestType? type, int? offset, int? limit) =>
                WithGroup(context, state, id, null, group => state.Permissions(group, rider).CanManageMembers.Allowed
                    ? Replies.Ok(state.JoinRequests(new[] { group }, r => (status == null || r.Status == status) && (type == null || r.Type == type), offset ?? 0, limit ?? 20))
                    : Refused(context, "INSUFFICIENT_ROLE")));
            foreach (var (path, type, status) in new[]
                     {
                         ("/join-requests/{request}/approve", GroupJoinRequestType.JoinRequest, GroupJoinRequestStatus.Approved),
                         ("/join-requests/{request}/decline", GroupJoinRequestType.JoinRequest, GroupJoinRequestStatus.Declined),
                         ("/join-requests/{request}/cancel", GroupJoinRequestType.JoinRequest, GroupJoinRequestStatus.Cancelled),
                         ("/invitations/{request}/accept", GroupJoinRequestType.Invitation, GroupJoinRequestStatus.Approved),
                         ("/invitations/{request}/decline", GroupJoinRequestType.Invitation, GroupJoinRequestStatus.Declined)
                     })
                groups.MapPost(path, (HttpContext context, Account rider, string id, string request) =>
                    WithGroup(context, state, id, null, group => Answer(context, state.Resolve(group, rider, request, type, status))));
            groups.MapPost("/invitations", (HttpContext context, Account rider, string id, string userId) =>
                WithGroup(context, state, id, null, group => state.AccountByUid(userId) is { } invited
                    ? Answer(context, state.Invite(group, rider, invited))
                    : NotFound(context, $"No rider has the id {userId}.")));
        }

        private static void MapMembers(RouteGroupBuilder groups, ServerState state)
        {
            groups.MapGet("/members", (HttpContext context, Account rider, string id, int? limit, int? offset, GroupUserRole? role, string sort, string order) =>
                WithGroup(context, state, id, null, group =>
                {
                    lock (state.Gate)
                    {
                        var members = group.Members.Where(m => role == null || m.Role == role);
                        members = sort == "role" ? members.OrderBy(m => m.Role).ThenBy(m => m.JoinedAt) : members.OrderBy(m => m.JoinedAt);
                        if (order == "desc")
                            members = members.Reverse();
                        return Replies.Ok(members.Skip(offset ?? 0).Take(limit ?? 20).Select(state.GroupUser).ToList());
                    }
                }));
            groups.MapGet("/members/{uid}", (HttpContext context, Account rider, string id, string uid) =>
                WithGroup(context, state, id, null, group =>
                {
                    lock (state.Gate)
                        return group.Member(uid) is { } member ? Replies.Ok(state.GroupUser(member)) : NotFound(context, $"{uid} is not a member of {id}.");
                }));
        }

        private static void MapFeed(RouteGroupBuilder groups, ServerState state)
        {
            groups.MapGet("/feed", (HttpContext context, Account rider, string id, string after, string before, int? limit) =>
                WithGroup(context, state, id, null, group =>
                {
                    lock (state.Gate)
                    {
                        var (items, cursors) = ServerState.Page(group.Feed.Where(p => !p.IsPinned).ToList(), p => p.Id, after, before, limit ?? 20);
                        return Replies.Ok(new GroupFeedContractData { Data = items.Select(p => state.Post(group, p)).ToList(), Cursors = cursors });
                    }
                }));
            groups.MapGet("/feed/pinned", (HttpContext context, Account rider, string id) =>
                WithGroup(context, state, id, null, group =>
                {
                    lock (state.Gate)
                        return group.Feed.FirstOrDefault(p => p.IsPinned) is { } post ? Replies.Ok(state.Post(group, post)) : NotFound(context, "No post is pinned.");
                }));
            groups.MapGet("/feed/{post}", (HttpContext context, Account rider, string id, string post) =>
                WithPost(context, state, id, post, (group, item) => Replies.Ok(state.Post(group, item))));
            groups.MapPost("/feed", (HttpContext context, Account rider, string id, PostGroupFeedPostRequestBody body) =>
                WithGroup(context, state, id, null, group => Written(context, state.Write(group, rider, null, body.Content, false), post => state.Post(group, post))));
            groups.MapDelete("/feed/{post}", (HttpContext context, Account rider, string id, string post) =>
                WithGroup(context, state, id, null, group =>
                    Refused(context, state.Delete(group, rider, group.Feed, post, null, group.IsClub ? "CLUB_FEED" : "COMMUNITY_FEED")) ?? Results.NoContent()));
            groups.MapPost("/feed/{post}/pin", (HttpContext context, Account rider, string id, string post) =>
                WithPost(context, state, id, post, (group, item) => Refused(context, state.Pin(group, rider, post, true)) ?? Replies.Ok(state.Post(group, item))));
            groups.MapDelete("/feed/{post}/pin", (HttpContext context, Account rider, string id, string post) =>
                WithPost(context, state, id, post, (group, item) => Refused(context, state.Pin(group, rider, post, false)) ?? Replies.Ok(state.Post(group, item))));
            groups.MapGet("/feed/{post}/comments", (HttpContext context, Account rider, string id, string post, string after, string before, int? limit) =>
                WithPost(context, state, id, post, (group, item) =>
                {
                    lock (state.Gate)
                    {
                        var (items, cursors) = ServerState.Page(item.Comments, c => c.Id, after, before, limit ?? 20);
                        return Replies.Ok(new GroupFeedCommentsContractData { Data = items.Select(c => state.Comment(item, c)).ToList(), Total = item.Comments.Count, Cursors = cursors });
                    }
                }));
            groups.MapPost("/feed/{post}/comments", (HttpContext context, Account rider, string id, string post, PostGroupFeedPostCommentRequestBody body) =>
                WithPost(context, state, id, post, (group, item) => Written(context, state.Write(group, rider, post, body.Content, false), comment => state.Comment(item, comment))));
            groups.MapDelete("/feed/{post}/comments/{comment}", (HttpContext context, Account rider, string id, string post, string comment) =>
                WithPost(context, state, id, post, (group, item) =>
                    Refused(context, state.Delete(group, rider, item.Comments, comment, post, group.IsClub ? "CLUB_FEED" : "COMMUNITY_FEED")) ?? Results.NoContent()));
        }

        private static void MapMessageboard(RouteGroupBuilder groups, ServerState state)
        {
            groups.MapGet("/messageboard/entries", (HttpContext context, Account rider, string id, string after, string before, int? limit, DateTime? newerPageOldestAt, string authorId) =>
                WithGroup(context, state, id, null, group =>
                {
                    lock (state.Gate)
                    {
                        var entries = group.Messageboard.Where(m => (authorId == null || m.Author == authorId)
                            && (newerPageOldestAt == null || m.CreatedAt >= newerPageOldestAt.Value.ToUniversalTime())).ToList();
                        var (items, cursors) = ServerState.Page(entries, m => m.Id, after, before, limit ?? 20);
                        return Replies.Ok(new GroupMessageboardEntriesContractData { Items = items.Select(m => state.BoardEntry(group, m)).ToList(), Cursors = cursors });
                    }
                }));
            groups.MapGet("/messageboard", (HttpContext context, Account rider, string id, string after, string before, int? limit, string authorId) =>
                WithGroup(context, state, id, null, group =>
                {
                    lock (state.Gate)
                    {
                        var messages = group.Messageboard.Where(m => m.Author != null && (authorId == null || m.Author == authorId)).ToList();
                        var (items, cursors) = ServerState.Page(messages, m => m.Id, after, before, limit ?? 20);
                        return Replies.Ok(new GroupMessageboardContractData { Data = items.Select(m => state.BoardMessage(group, m)).ToList(), Cursors = cursors });
                    }
                }));
            groups.MapPost("/messageboard", (HttpContext context, Account rider, string id, PostGroupMessageboardMessageRequestBody body) =>
                WithGroup(context, state, id, null, group => Written(context, state.Write(group, rider, null, body.Content, true), message => state.BoardMessage(group, message))));
            groups.MapDelete("/messageboard/{message}", (HttpContext context, Account rider, string id, string message) =>
                WithGroup(context, state, id, null, group => Refused(context, state.Delete(group, rider, group.Messageboard, message, null, "CLUB_MESSAGEBOARD")) ?? Results.NoContent()));
            groups.MapGet("/messageboard/last-read", (HttpContext context, Account rider, string id) =>
                WithGroup(context, state, id, null, group => Replies.Ok(state.LastRead(group, rider))));
            groups.MapPut("/messageboard/last-read", (HttpContext context, Account rider, string id, UpdateMessageboardLastReadRequestBody body) =>
                WithGroup(context, state, id, null, group => Replies.Ok(state.LastRead(group, rider, body.MessageId))));
        }

        private static IResult Search(ServerState state, Account rider, bool clubs, GroupSearch search)
        {
            var (found, total) = state.SearchGroups(rider, clubs, search);
            var items = found.Select(g => state.Tile(new ContentItem { Club = clubs ? g.Id : null, Community = clubs ? null : g.Id }, rider)).ToArray();
            return Replies.Ok(new JsonObject { ["Items"] = new JsonArray(items), ["TotalCount"] = total });
        }

        /// <summary>
        /// Runs the handler on the group of the id (a club when club is true, a community when
        /// false, either when null); a 404 when there is none.
        /// </summary>
        private static IResult WithGroup(HttpContext context, ServerState state, string id, bool? club, Func<SocialGroup, IResult> handler) =>
            state.Group(id) is { } group && (club == null || group.IsClub == club)
                ? handler(group)
                : NotFound(context, $"No {(club == true ? "club" : club == false ? "community" : "group")} has the id {id}.");

        private static IResult WithPost(HttpContext context, ServerState state, string id, string postId, Func<SocialGroup, GroupPost, IResult> handler) =>
            WithGroup(context, state, id, null, group =>
            {
                GroupPost post;
                lock (state.Gate)
                    post = group.Feed.FirstOrDefault(p => p.Id == postId);
                return post == null ? NotFound(context, $"No post {postId} is in {id}.") : handler(group, post);
            });

        private static IResult Answer(HttpContext context, (GroupJoinRequestContractData Request, string Refusal) result) =>
            Refused(context, result.Refusal) ?? Replies.Ok(result.Request);

        private static IResult Written(HttpContext context, (GroupPost Post, string Refusal) result, Func<GroupPost, object> reply) =>
            Refused(context, result.Refusal) ?? Replies.Ok(reply(result.Post));

        /// <summary>
        /// The 422 of a refusal, in the code the app reads; null when there is none.
        /// </summary>
        private static IResult Refused(HttpContext context, string code) =>
            code == null ? null : Replies.Error(context, StatusCodes.Status422UnprocessableEntity, code, $"Refused: {code}.");

        private static IResult NotFound(HttpContext context, string message) =>
            Replies.Error(context, StatusCodes.Status404NotFound, "not_found", message);
    }
}
