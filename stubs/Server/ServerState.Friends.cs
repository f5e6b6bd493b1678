// Stand-in for the app's servers: friends (seeded in accounts.json, each friendship on both riders)
// and friend requests. A request notifies the rider it is sent to, with its accept and reject deep
// links; accepting makes both riders friends and tells the sender. A friend's online state is what
// the friend's app last reported (ONLINE, RIDE on a route, WORKOUT, RACE or GROUP_RIDE in an
// event), ONLINE while the app holds its /main connection and reported nothing else, OFFLINE when
// the last one ends; a change of it reaches the rider's friends' /main connections. The friends overview page
// (FriendsOverviewScreen) holds a header with the counts and a grid of the online and of the offline
// friends, each grid also at its own address.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Content.Response.Friend;
using SoldeTia.Bff.Model.Response;

namespace BackendStandIn
{
    public sealed partial class ServerState
    {
        private readonly List<UserInteractionRequestContractData> friendRequests = new List<UserInteractionRequestContractData>();

        public const string Pending = "pending";
        public const string Accepted = "accepted";
        public const string Declined = "declined";

        public FriendContractData Friend(Account other)
        {
            lock (Gate)
            {
                var profile = PublicProfile(other);
                return new FriendContractData
                {
                    FirebaseUid = other.Uid, UserName = profile.UserName, AvatarUrl = profile.ProfileImageUrl, CareerLevel = profile.CareerLevel,
                    Gender = profile.UserGender, Age = profile.Age ?? 0, CountryCode = profile.CountryCode, Club = profile.Club,
                    OnlineState = OnlineState(other)
                };
            }
        }

        /// <summary>
        /// What the rider is doing, from the status the rider's app last reported: offline until it
        /// reports one or connects to /main.
        /// </summary>
        private FriendOnlineStateContractData OnlineState(Account rider)
        {
            var status = rider.Status;
            var state = new FriendOnlineStateContractData { State = FriendOnlineStateTypeContractData.Offline, StateChangedAt = status?.UpdatedAt ?? default };
            switch (status?.Status)
            {
                case "ONLINE":
                    state.State = FriendOnlineStateTypeContractData.Online;
                    break;
                case "RIDE" when int.TryParse(status.EntityId, out var routeId) && Routes.FirstOrDefault(r => r.Id == routeId) is { } route:
                    (state.State, state.EntityType, state.EntityId, state.EntityRouteId, state.EntityTitle, state.EntityImageUrl) =
                        (FriendOnlineStateTypeContractData.InTraining, FriendOnlineStateEntityTypeContractData.Route, status.EntityId, route.Id, route.Name, route.Thumbnail);
                    state.IsJoinable = true;
                    break;
                case "WORKOUT" when int.TryParse(status.EntityId, out var workoutId) && Workouts.FirstOrDefault(w => w.Id == workoutId) is { } workout:
                    (state.State, state.EntityType, state.EntityId, state.EntityTitle) =
                        (FriendOnlineStateTypeContractData.InWorkout, FriendOnlineStateEntityTypeContractData.Workout, status.EntityId, workout.Name);
                    break;
                case "RACE" or "GROUP_RIDE" when Events.FirstOrDefault(e => e.Id == status.EntityId) is { } entry:
                    (state.State, state.EntityType, state.EntityId, state.EntityRouteId, state.EntityTitle, state.EntityImageUrl) =
                        (FriendOnlineStateTypeContractData.InEvent, FriendOnlineStateEntityTypeContractData.Event, entry.Id, entry.Route.Id, entry.Title, entry.ImageUrl);
                    break;
                case null or "OFFLINE":
                    break;
                default:
                    state.State = FriendOnlineStateTypeContractData.Online;
                    break;
            }
            return state;
        }

        /// <summary>
        /// The online state of each of the given riders (comma-separated ids) that has an account.
        /// </summary>
        public List<UserStatusContractData> Statuses(string firebaseUids)
        {
            lock (Gate)
                return (firebaseUids ?? "").Split(',').Select(AccountByUid).Where(a => a != null).Select(a =>
                {
                    var state = OnlineState(a);
                    return new UserStatusContractData
                    {
                        FirebaseUid = a.Uid, OnlineState = (UserOnlineStateTypeContractData)state.State, EntityId = state.EntityId, UpdatedAt = a.Status?.UpdatedAt
                    };
                }).ToList();
        }

        public List<FriendContractData> Friends(Account rider, int offset, int limit)
        {
            lock (Gate)
                return rider.Friends.Select(AccountByUid).Where(a => a != null).OrderBy(a => a.Profile.UserName)
                    .Skip(offset).Take(limit).Select(Friend).ToList();
        }

        public FriendsCountsContractData FriendsCounts(Account rider)
        {
            var friends = Friends(rider, 0, int.MaxValue);
            var offline = friends.Count(f => f.OnlineState.State == FriendOnlineStateTypeContractData.Offline);
            return new FriendsCountsContractData { OnlineFriendsCount = friends.Count - offline, OfflineFriendsCount = offline };
        }

        /// <summary>
        /// The friends overview page or one of its two grids at the path; null at another path.
        /// </summary>
        public JsonObject FriendsPage(string path, Account rider)
        {
            const string page = "FriendsOverviewScreen";
            var friends = Friends(rider, 0, int.MaxValue);
            JsonObject Grid(bool online) => new JsonObject
            {
                ["Address"] = Node(new ContentAddress { Path = page + (online ? "/OnlineFriends" : "/OfflineFriends") }),
                ["CompositeContainerType"] = (int)ContentCompositeContainerType.Grid,
                ["MetaData"] = Node(new CompositeContainerMetaData { Title = online ? "Online" : "Offline" }),
                ["Preload"] = true,
                ["CanLoadMore"] = false,
                ["Containers"] = new JsonArray(friends.Where(f => (f.OnlineState.State != FriendOnlineStateTypeContractData.Offline) == online)
                    .Select(f => (JsonNode)new JsonObject
                    {
                        ["Address"] = Node(new ContentAddress { Path = "FriendDetailScreen", Parameters = new Dictionary<string, string> { ["friend-id"] = f.FirebaseUid } }),
                        ["EntityType"] = (int)ContentEntityType.Friend,
                        ["DataContainerType"] = (int)ContentDataContainerType.Tile,
                        ["Data"] = JsonSerializer.SerializeToNode(new FriendTileViewModelContractData { Data = f }, Replies.Json)
                    }).ToArray())
            };
            if (path == page + "/OnlineFriends" || path == page + "/OfflineFriends")
                return Grid(path.EndsWith("/OnlineFriends"));
            if (path != page)
                return null;
            var counts = FriendsCounts(rider);
            return new JsonObject
            {
                ["Address"] = Node(new ContentAddress { Path = page }),
                ["CompositeContainerType"] = (int)ContentCompositeContainerType.Page,
                ["Preload"] = true,
                ["CanLoadMore"] = false,
                ["Containers"] = new JsonArray(new JsonObject
                {
                    ["Address"] = Node(new ContentAddress { Path = page }),
                    ["EntityType"] = (int)ContentEntityType.Friend,
                    ["DataContainerType"] = (int)ContentDataContainerType.Header,
                    ["Data"] = JsonSerializer.SerializeToNode(new FriendsHeaderViewModelContractData
                    {
                        Title = "Friends", OnlineFriendsCount = counts.OnlineFriendsCount, OfflineFriendsCount = counts.OfflineFriendsCount
                    }, Replies.Json)
                }, Grid(true), Grid(false))
            };
        }

        /// <summary>
        /// The pending requests the rider sent or was sent, the newest first.
        /// </summary>
        public List<UserInteractionRequestContractData> FriendRequests(Account rider, int offset, int limit)
        {
            lock (Gate)
                return friendRequests.Where(r => r.State == Pending && (r.ToFirebaseUid == rider.Uid || r.FromFirebaseUid == rider.Uid))
                    .OrderByDescending(r => r.CreatedAt).Skip(offset).Take(limit).ToList();
        }

        /// <summary>
        /// Sends a friend request (the pending one if the rider already sent it) and notifies the
        /// rider it goes to; null with the reason when it cannot be sent.
        /// </summary>
        public (UserInteractionRequestContractData Request, string Refusal) SendFriendRequest(Account rider, Account to)
        {
            UserInteractionRequestContractData request;
            lock (Gate)
            {
                if (to == rider)
                    return (null, "A rider cannot befriend oneself.");
                if (rider.Friends.Contains(to.Uid))
                    return (null, $"{to.Profile.UserName} is a friend already.");
                request = friendRequests.FirstOrDefault(r => r.State == Pending && r.FromFirebaseUid == rider.Uid && r.ToFirebaseUid == to.Uid);
                if (request != null)
                    return (request, null);
                request = new UserInteractionRequestContractData
                {
                    Id = "friend-request-" + Guid.NewGuid().ToString("N"), Type = "friend", State = Pending,
                    FromFirebaseUid = rider.Uid, ToFirebaseUid = to.Uid, CreatedAt = DateTime.UtcNow
                };
                friendRequests.Add(request);
            }
            var name = rider.Profile.UserName;
            Notify(to, request.Id, $"{name} sent you a friend request.", rider.Profile.ProfileImageUrl, "New friend request",
                ("Accept", "com.sydenor://accept-friend-request?friend-request-id=" + request.Id, NotificationImpressionContractData.Positive, "Accepted"),
                ("Decline", "com.sydenor://reject-friend-request?friend-request-id=" + request.Id, NotificationImpressionContractData.Negative, "Declined"));
            return (request, null);
        }

        /// <summary>
        /// Answers a pending request sent to the rider: accepted, both are friends, the sender is
        /// notified and both hear of each other's status. Null when there is no such request.
        /// </summary>
        public UserInteractionRequestContractData AnswerFriendRequest(Account rider, string requestId, bool accept)
        {
            Account from;
            UserInteractionRequestContractData request;
            lock (Gate)
            {
                request = friendRequests.FirstOrDefault(r => r.Id == requestId && r.ToFirebaseUid == rider.Uid && r.State == Pending);
                from = request == null ? null : AccountByUid(request.FromFirebaseUid);
                if (from == null)
                    return null;
                request.State = accept ? Accepted : Declined;
                // However answered, the request's notification tells the answer instead of offering it.
                foreach (var notice in rider.Notifications.Where(n => n.EntityId == requestId))
                    notice.UserImpression = accept ? NotificationImpressionContractData.Positive : NotificationImpressionContractData.Negative;
                if (accept)
                {
                    rider.Friends.Add(from.Uid);
                    from.Friends.Add(rider.Uid);
                }
            }
            if (accept)
            {
                Notify(from, rider.Uid, $"{rider.Profile.UserName} accepted your friend request.", rider.Profile.ProfileImageUrl, null,
                    ("Show", "com.sydenor://show-friends"));
                PushFriendStatusUpdated(from.Uid, rider.Uid, rider.Status?.Status ?? "OFFLINE", rider.Status?.EntityId);
                PushFriendStatusUpdated(rider.Uid, from.Uid, from.Status?.Status ?? "OFFLINE", from.Status?.EntityId);
            }
            return request;
        }

        /// <summary>
        /// Tells the rider's friends the status the rider's app reported.
        /// </summary>
        public void PushStatusToFriends(Account rider)
        {
            List<string> friends;
            lock (Gate)
                friends = rider.Friends.ToList();
            foreach (var friend in friends)
                PushFriendStatusUpdated(friend, rider.Uid, rider.Status?.Status, rider.Status?.EntityId);
        }

        /// <summary>
        /// A /main connection of the rider's app began or ended: the first makes a rider who
        /// reported nothing (or offline) online, the end of the last makes the rider offline; the
        /// rider's friends hear of the change.
        /// </summary>
        public void ServerEventsConnected(Account rider, bool connected)
        {
            lock (Gate)
            {
                rider.ServerEventConnections += connected ? 1 : -1;
                var online = rider.Status?.Status is not (null or "OFFLINE");
                if (connected == online || (!connected && rider.ServerEventConnections > 0))
                    return;
                rider.Status = new RiderStatus { Status = connected ? "ONLINE" : "OFFLINE", UpdatedAt = DateTime.UtcNow };
            }
            PushStatusToFriends(rider);
        }
    }

    public sealed partial class Account
    {
        /// <summary>
        /// The ids of the rider's friends.
        /// </summary>
        public List<string> Friends { get; set; } = new List<string>();

        /// <summary>
        /// The rider's open /main connections.
        /// </summary>
        internal int ServerEventConnections;
    }
}
