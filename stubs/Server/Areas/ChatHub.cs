// Stand-in for the app's servers: the ride chat hub (/chat). A connection joins one room at a time
// (a route's, an event's or a group ride's id) and gets its user's mute list, then the room's recent
// posts as its history options ask; a post goes to everyone in the room, the sender too, and
// stays in the room's history. Muting is kept per account and the app hides the muted riders'
// posts itself (the history's by the mute list it holds when the history comes).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR;
using BackendStandIn.Areas;

namespace BackendStandIn
{
    public sealed partial class ServerState
    {
        /// <summary>
        /// The posts of each ride chat room, oldest first.
        /// </summary>
        public Dictionary<string, List<ChatPost>> ChatRooms { get; } = new Dictionary<string, List<ChatPost>>();

        /// <summary>
        /// The riders each user has muted in the ride chat.
        /// </summary>
        public Dictionary<string, HashSet<string>> ChatMutes { get; } = new Dictionary<string, HashSet<string>>();
    }
}

namespace BackendStandIn.Areas
{
    public sealed class ChatHub : SignedInHub
    {
        private const string RoomKey = "room";
        private const string ModeKey = "mode";
        private const string NameKey = "name";

        public ChatHub(ServerHost host) : base(host)
        {
        }

        private string Room => Context.Items.TryGetValue(RoomKey, out var room) ? (string)room : null;

        public async Task JoinRoom(ChatRoomInput room)
        {
            if (string.IsNullOrEmpty(room?.Id))
            {
                await Clients.Caller.SendAsync("RoomJoined", false);
                return;
            }
            if (Room != null)
                await Groups.RemoveFromGroupAsync(Context.ConnectionId, RoomGroup(Room));
            await Groups.AddToGroupAsync(Context.ConnectionId, RoomGroup(room.Id));
            Context.Items[RoomKey] = room.Id;
            Context.Items[ModeKey] = room.UserType;
            Context.Items[NameKey] = string.IsNullOrEmpty(room.Username) ? User.Profile.UserName : room.Username;
            await Clients.Caller.SendAsync("RoomJoined", true);

            List<ChatPost> history = null;
            string[] muted;
            lock (State.Gate)
            {
                if (room.HistoryOptions != null && State.ChatRooms.TryGetValue(room.Id, out var posts))
                {
                    var since = room.HistoryOptions.OldestTimestamp ?? DateTimeOffset.MinValue;
                    history = posts.Where(p => p.Timestamp >= since).ToList();
                    if (room.HistoryOptions.MaxMessages is int max)
                        history = history.Skip(Math.Max(0, history.Count - max)).ToList();
                }
                muted = MuteList();
            }
            await Clients.Caller.SendAsync("MuteListUpdated", muted);
            if (room.HistoryOptions != null)
                await Clients.Caller.SendAsync("HistoryReceived", history ?? new List<ChatPost>());
        }

        public async Task LeaveRoom(string roomId)
        {
            if (Room == roomId)
            {
                await Groups.RemoveFromGroupAsync(Context.ConnectionId, RoomGroup(roomId));
                Context.Items.Remove(RoomKey);
            }
            // Not being in the room is what the leave asks for.
            await Clients.Caller.SendAsync("RoomLeft", true);
        }

        public async Task SendMessage(ChatMessageInput message)
        {
            if (Room == null || message?.RoomId != Room || string.IsNullOrWhiteSpace(message.Content))
                return;
            var post = new ChatPost
            {
                FirebaseUid = User.Uid, RoomId = Room, UserType = (byte)Context.Items[ModeKey], Content = message.Content,
                Timestamp = DateTimeOffset.UtcNow, Username = (string)Context.Items[NameKey]
            };
            lock (State.Gate)
            {
                if (!State.ChatRooms.TryGetValue(Room, out var posts))
                    State.ChatRooms[Room] = posts = new List<ChatPost>();
                posts.Add(post);
            }
            await Clients.Group(RoomGroup(Room)).SendAsync("MessageReceived", post);
        }

        public Task MuteUser(string uid) => ChangeMutes(mutes => mutes.Add(uid));

        public Task UnmuteUser(string uid) => ChangeMutes(mutes => mutes.Remove(uid));

        private async Task ChangeMutes(Action<HashSet<string>> change)
        {
            string[] muted;
            lock (State.Gate)
            {
                if (!State.ChatMutes.TryGetValue(User.Uid, out var mutes))
                    State.ChatMutes[User.Uid] = mutes = new HashSet<string>();
                change(mutes);
                muted = MuteList();
            }
            await Clients.Caller.SendAsync("MuteListUpdated", muted);
        }

        private string[] MuteList() =>
            State.ChatMutes.TryGetValue(User.Uid, out var mutes) ? mutes.ToArray() : Array.Empty<string>();

        private static string RoomGroup(string roomId) => "room:" + roomId;
    }

    /// <summary>
    /// A ride chat post, as the app reads it.
    /// </summary>
    public sealed class ChatPost
    {
        public string FirebaseUid { get; set; }
        public string RoomId { get; set; }
        public byte UserType { get; set; }
        public string Content { get; set; }
        public DateTimeOffset Timestamp { get; set; }
        public string Username { get; set; }
    }

    /// <summary>
    /// A join: the room, how the user rides (the app's ride chat mode), the name to post under and
    /// which history to send (none without options).
    /// </summary>
    public sealed class ChatRoomInput
    {
        public string Id { get; set; }
        public byte UserType { get; set; }
        public string Username { get; set; }
        public ChatHistoryOptions HistoryOptions { get; set; }
    }

    public sealed class ChatHistoryOptions
    {
        public int? MaxMessages { get; set; }
        public DateTimeOffset? OldestTimestamp { get; set; }
    }

    public sealed class ChatMessageInput
    {
        public string RoomId { get; set; }
        public string Content { get; set; }
    }
}
