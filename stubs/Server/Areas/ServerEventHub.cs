// Stand-in for the app's servers: the server-event hub (/main). Each connection hears what is
// pushed to its user, and to the groups it joins (a club's chat). The areas that change the state
// push through the state's Push methods when another user or a group must hear of the change: a
// new notification (a friend request, an invitation), a friend's status, a club post, updated
// content (a page the user registered or joined on, a collection the user changed).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR;
using SoldeTia.Bff.Model.Content;
using BackendStandIn.Areas;

namespace BackendStandIn
{
    public sealed partial class ServerState
    {
        private IHubContext<ServerEventHub> serverEvents;
        private Action<string> serverEventsLog;

        /// <summary>
        /// The user's group of the server-event hub: every connection of that user.
        /// </summary>
        public static string UserGroup(string uid) => "user:" + uid;

        /// <summary>
        /// A group the app joins on the server-event hub (a club's chat, by the club's id).
        /// </summary>
        public static string JoinedGroup(string groupId) => "group:" + groupId;

        /// <summary>
        /// Tells the user of a change to an entity: name is the event ("notification-created",
        /// "activity-created", "challenge-joined", "subscription-initialized", …) and itemId the
        /// entity's id (for a notification, the notification's id).
        /// </summary>
        public void PushEntityUpdate(string uid, string name, string itemId) =>
            Push(UserGroup(uid), "EntityUpdate", new { Name = name, FirebaseUid = uid, ItemId = itemId });

        /// <summary>
        /// Tells the user that a friend's status changed (status as the app names it: "ONLINE",
        /// "OFFLINE", "RIDE", "GROUP_RIDE", "RACE", "WORKOUT"); entityId is what the friend rides.
        /// </summary>
        public void PushFriendStatusUpdated(string uid, string friendUid, string status, string entityId) =>
            Push(UserGroup(uid), "FriendStatusUpdated", new { FriendFirebaseUid = friendUid, Status = status, EntityId = entityId });

        /// <summary>
        /// Tells the members of a joined group (a club) of a change on its message board or feed:
        /// platform "CLUB_MESSAGEBOARD", "CLUB_FEED" or "COMMUNITY_FEED", eventType such as
        /// "POST_CREATED" or "COMMENT_CREATED"; parentId is the post a comment belongs to.
        /// </summary>
        public void PushMessagingPlatformUpdated(string groupId, string platform, string eventType, string messageId, string parentId) =>
            Push(JoinedGroup(groupId), "MessagingPlatformUpdated",
                new { Platform = platform, EventType = eventType, MessageId = messageId, ParentId = parentId, SocialGroupId = groupId });

        /// <summary>
        /// Tells the user that the content at these addresses changed, so the app loads it again.
        /// </summary>
        public void PushContentUpdated(string uid, params ContentAddress[] addresses) =>
            Push(UserGroup(uid), "ContentUpdated", new { Addresses = addresses, FirebaseUid = uid });

        /// <summary>
        /// Tells the user that a detail page (the screen's, with its one id parameter) changed for
        /// the user (registered, joined, left), so the app loads it again where it is open.
        /// </summary>
        public void PushPageUpdated(string uid, string screen, string idParameter, string id) =>
            PushContentUpdated(uid, new ContentAddress { Path = screen, Parameters = new Dictionary<string, string> { [idParameter] = id } });

        /// <summary>
        /// Tells the user that one of the user's collections (collection-type Route or Workout)
        /// changed, so its page and the composites listing the user's collections load again where
        /// they are open.
        /// </summary>
        public void PushCollectionUpdated(string uid, string slug, string type) =>
            PushContentUpdated(uid, CollectionListings(type == "Workout").Prepend(new ContentAddress
            {
                Path = "CollectionDetailScreen", Parameters = new Dictionary<string, string> { ["collection-slug"] = slug, ["collection-type"] = type }
            }).ToArray());

        internal void ConnectServerEvents(IHubContext<ServerEventHub> hub, Action<string> log)
        {
            serverEvents = hub;
            serverEventsLog = log;
        }

        private void Push(string group, string method, object payload)
        {
            serverEventsLog?.Invoke($"{DateTime.Now:HH:mm:ss.fff} push {method} to {group}");
            _ = serverEvents?.Clients.Group(group).SendAsync(method, payload);
        }
    }
}

namespace BackendStandIn.Areas
{
    public sealed class ServerEventHub : SignedInHub
    {
        public ServerEventHub(ServerHost host) : base(host)
        {
        }

        // In the user's group before the connection is logged; the user is online while connected.
        public override async Task OnConnectedAsync()
        {
            var user = State.SignedIn(Context.GetHttpContext());
            await Groups.AddToGroupAsync(Context.ConnectionId, ServerState.UserGroup(user.Uid));
            await base.OnConnectedAsync();
            State.ServerEventsConnected(user, true);
        }

        public override Task OnDisconnectedAsync(Exception exception)
        {
            State.ServerEventsConnected(User, false);
            return base.OnDisconnectedAsync(exception);
        }

        public async Task JoinGroup(string groupId)
        {
            await Groups.AddToGroupAsync(Context.ConnectionId, ServerState.JoinedGroup(groupId));
            Host.Log($"{DateTime.Now:HH:mm:ss.fff} hub /main: {User.Uid} joined group {groupId}");
        }

        public async Task LeaveGroup(string groupId)
        {
            await Groups.RemoveFromGroupAsync(Context.ConnectionId, ServerState.JoinedGroup(groupId));
            Host.Log($"{DateTime.Now:HH:mm:ss.fff} hub /main: {User.Uid} left group {groupId}");
        }
    }
}
