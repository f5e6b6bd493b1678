/*
 * Connects the chat room of one training session to the UI. Callers build the controller and call
 * Init with the ride mode, which subscribes to the event aggregator, creates MessageQueue and
 * loads friend requests, friends and the current user. They may then call SetTraining, and call
 * JoinRoom. Hub replies arrive as aggregator messages, and the Handle methods turn them into
 * events; JoinRoom and LeaveRoom wait on those events for up to ten seconds. Incoming posts are
 * filtered by the mute set in ChatUserOptionsController, labelled with a name and user-type flags,
 * kept in a queue capped at 500 and raised to listeners. Sends pass ChatCooldownController's rate
 * limit first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Friend;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Network.SignalR.Hubs.Chat;
using Sydenor.Backend.Network.SignalR.Hubs.Chat.Messages;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Social.Util;
using Sydenor.Backend.Career;

namespace Sydenor.Backend.Social.Training.RideChat
{
    /// <summary>
    /// Manages chat functionality for a given training session
    /// Handles incoming and outcomming chat messages of a specific training session
    /// </summary>
    public class RideChatController : IDisposable,
        IHandle<ChatRoomJoinedMessage>,
        IHandle<ChatRoomLeftMessage>,
        IHandle<ChatNewPostMessage>,
        IHandle<ChatPreviousPostsMessage>,
        IHandle<ChatMuteListUpdatedMessage>
    {
        protected static readonly NLog.ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();
        /// <summary>
        /// Cap on MessageQueue: once 500 messages are held, the next one evicts the oldest, so the
        /// 501st post pushes out the first.
        /// </summary>
        private const int MaxMessageCount = 500;
        private IUserProfileManager userProfileManager;
        private IFriendManager friendManager;
        /// <summary>
        /// Friend UIDs used by IsFriend and to set the Friend flag. They come from the constructor
        /// list or, when that list is empty, are fetched in Init.
        /// </summary>
        private List<string> friendsFirebaseUid = new();
        /// <summary>
        /// Loaded in Init and extended by AddFriendRequestStatus; GetFriendRequestStatus searches
        /// it.
        /// </summary>
        private List<UserInteractionRequestData> friendRequestsList = new();

        private IEventAggregator messenger;
        /// <summary>
        /// Raised by Handle(ChatRoomJoinedMessage); JoinRoom attaches a handler here only while it
        /// waits for the reply.
        /// </summary>
        public event Action<bool> OnRoomJoined;
        public event Action<bool> OnRoomLeft;
        public event Action<ChatMessageData> OnChatMessageReceived;
        public event Action<List<ChatMessageData>> OnChatPreviousMessagesReceived;
        /// <summary>
        /// Raised when AddMessageToQueue evicts the oldest message, so views can drop it too.
        /// </summary>
        public event Action<ChatMessageData> OnChatMessageRemovedFromQueue;

        private IRidersTraining<IRouteRider> baseTraining;
        private ISignalRAppStateProvider signalRAppStateProvider;
        private ChatHub hub;
        public bool IsInRoom => hub.IsInRoom;
        private ChatCooldownController cooldownController;
        private ChatUserOptionsController userOptionsController;

        public ChatUserOptionsController UserOptionsController => userOptionsController;
        public RideChatWidgetState CurrentChatWidgetState { get; set; }
        private RideChatMode userRideMode;
        public bool IsRideChatOpen { get; set; } = false;
        /// <summary>
        /// Null until Init runs. Init must run before any post is handled, because
        /// AddMessageToQueue uses this queue.
        /// </summary>
        public Queue<ChatMessageData> MessageQueue { get; private set; }

        private IUserProfile user;
        /// <summary>
        /// Set only by SetTraining for a group ride, and compared in GetUserType to set the
        /// GroupRideLeader flag.
        /// </summary>
        private string leaderFirebaseUid;

        /// <summary>
        /// Takes its services from the container; the friends are fetched in Init.
        /// </summary>
        public RideChatController()
            : this(IoC.Get<IEventAggregator>(), IoC.Get<IFeatureFlagManager>(), IoC.Get<ChatHub>(),
                IoC.Get<IUserProfileManager>(), IoC.Get<IFriendManager>(), IoC.Get<ISignalRAppStateProvider>(),
                IoC.Get<CareerManager>(), null)
        {
        }

        /// <summary>
        /// A null or empty friends list leaves friendsFirebaseUid empty, and Init then fetches the
        /// friends itself. The cooldown controller reads its limits from the feature flags here,
        /// once per RideChatController.
        /// </summary>
        public RideChatController(IEventAggregator messenger, IFeatureFlagManager featureFlagManager,
            ChatHub chatHub, IUserProfileManager userProfileManager, IFriendManager friendManager,
            ISignalRAppStateProvider signalRAppStateProvider, CareerManager careerManager,
            IReadOnlyList<FriendData> friends)
        {
            this.messenger = messenger;
            hub = chatHub;
            this.userProfileManager = userProfileManager;
            this.friendManager = friendManager;
            this.signalRAppStateProvider = signalRAppStateProvider;
            cooldownController = new ChatCooldownController(featureFlagManager);
            userOptionsController = new ChatUserOptionsController(friendManager, userProfileManager, careerManager);
            friendsFirebaseUid = friends?.Select(f => f.FirebaseUid)?.ToList() ?? new List<string>();
        }

        /// <summary>
        /// Subscription and queue creation happen before the first await. user is assigned only at
        /// the end, and JoinRoom and GetUserType read it, so Init should finish before the room is
        /// joined.
        /// </summary>
        public async Task Init(RideChatMode rideMode)
        {
            userRideMode = rideMode;
            messenger?.SubscribeBeginOnUIThread(this);
            MessageQueue = new Queue<ChatMessageData>();
            var requests = await friendManager.GetFriendRequestsListAsync();
            friendRequestsList = requests.ToList();
            // Fetches friends only when the constructor supplied none.
            if (!friendsFirebaseUid.Any())
            {
                var friends = await friendManager.GetAllFriendsAsync();
                friendsFirebaseUid = friends.Select(f => f.FirebaseUid).ToList();
            }

            var user = await userProfileManager.GetUserAsync();
            this.user = user;
        }

        public void SetTraining(ITraining trainingToSet)
        {
            // The as-cast yields null for other training types; GetUserName then skips the rider
            // lookup and asks the profile manager.
            baseTraining = trainingToSet as IRidersTraining<IRouteRider>;
            // Only a group ride supplies a leader id.
            if (trainingToSet is GroupRideTraining groupRideTraining)
            {
                leaderFirebaseUid = groupRideTraining.GetLeaderId();
            }
        }

        public void Dispose()
        {
            messenger?.Unsubscribe(this);
            // Empties the mute set so a later room starts without the previous mute list.
            userOptionsController.ClearMutedUsers();
        }

        /// <summary>
        /// Turns the hub's asynchronous join reply into a result. A local handler on OnRoomJoined
        /// completes tcs with the flag from ChatRoomJoinedMessage. It is attached before the hub
        /// call so an early reply is still caught, and it is detached in finally.
        /// </summary>
        public async Task<bool> JoinRoom(string roomId, ChatHistoryOptions historyOptions,
            CancellationToken cancellationToken = default)
        {
            var tcs = new TaskCompletionSource<bool>();
            void OnRoomJoined(bool success)
            {
                tcs.TrySetResult(success);
            }

            this.OnRoomJoined += OnRoomJoined;
            try
            {
                await hub.JoinRoom(roomId, userRideMode, user.Username, historyOptions).ConfigureAwait(false);
                // The linked source ends the wait after ten seconds or when the caller cancels.
                // Either case completes tcs with false instead of throwing. TrySetResult lets the
                // reply or the timeout win, whichever comes first.
                using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                cts.CancelAfter(TimeSpan.FromSeconds(10));
                using var registration = cts.Token.Register(() => tcs.TrySetResult(false));
                var success = await tcs.Task.ConfigureAwait(false);
                if (success)
                {
                    // The room and ride mode are recorded in the app state only on a successful
                    // join.
                    signalRAppStateProvider?.SetChat(roomId, userRideMode);
                }

                Log.Info($"JoinRoom result: {success}");
                return success;
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "JoinRoom failed");
                // Any exception from the hub call or the wait is logged and reported as false.
                return false;
            }
            finally
            {
                this.OnRoomJoined -= OnRoomJoined;
            }
        }

        /// <summary>
        /// Same wait-for-reply pattern as JoinRoom, using OnRoomLeft. It does not touch the app
        /// state provider.
        /// </summary>
        public async Task<bool> LeaveRoom(CancellationToken cancellationToken = default)
        {
            var tcs = new TaskCompletionSource<bool>();
            void OnRoomLeft(bool success)
            {
                tcs.TrySetResult(success);
            }

            this.OnRoomLeft += OnRoomLeft;
            try
            {
                await hub.LeaveRoom().ConfigureAwait(false);
                using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                cts.CancelAfter(TimeSpan.FromSeconds(10));
                using var registration = cts.Token.Register(() => tcs.TrySetResult(false));
                var success = await tcs.Task.ConfigureAwait(false);
                Log.Info($"LeaveRoom result: {success}");
                return success;
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "LeaveRoom failed");
                return false;
            }
            finally
            {
                this.OnRoomLeft -= OnRoomLeft;
            }
        }

        /// <summary>
        /// Leaves without waiting for the room-left reply, then unsubscribes and clears the mute
        /// set through Dispose.
        /// </summary>
        public async Task EndAsync()
        {
            await hub.LeaveRoom();
            Dispose();
        }

        public async Task<ChatSendMessageResult> SendRoomMessage(string message)
        {
            // The cooldown check runs before the hub call. A refused message never reaches the
            // hub, and one that passes counts toward the rate window even if the hub send then
            // fails.
            if (!cooldownController.TryRegister(DateTime.UtcNow))
            {
                Log.Info("SendRoomMessage: rate limit reached, cooldown active");
                return ChatSendMessageResult.CooldownError;
            }

            var success = await hub.SendMessage(message).ConfigureAwait(false);
            return success ? ChatSendMessageResult.Success : ChatSendMessageResult.Error;
        }

        public async Task MuteUser(string firebaseId)
        {
            // Only asks the hub to mute. The local mute set changes when
            // ChatMuteListUpdatedMessage arrives and replaces it.
            bool success = await hub.MuteUser(firebaseId);
            if (!success) Log.Warn("Failed to mute user {UserId}", firebaseId);
        }

        public async Task UnmuteUser(string firebaseId)
        {
            bool success = await hub.UnmuteUser(firebaseId);
            if (!success) Log.Warn("Failed to unmute user {UserId}", firebaseId);
        }

        // IHandle implementations
        public void Handle(ChatMuteListUpdatedMessage message)
        {
            // Replaces the whole mute set with the list from the hub.
            userOptionsController.UpdateMutedUsers(message.MuteList);
        }

        public void Handle(ChatRoomJoinedMessage message)
        {
            OnRoomJoined?.Invoke(message.Success);
        }

        public void Handle(ChatRoomLeftMessage message)
        {
            OnRoomLeft?.Invoke(message.Success);
        }

        /// <summary>
        /// async void, because the IHandle signature returns void. Posts from muted users are
        /// dropped before any lookup. A post without Username waits for GetUserName, so it is
        /// queued and raised only after that lookup completes.
        /// </summary>
        public async void Handle(ChatNewPostMessage message)
        {
            if (userOptionsController.IsUserMuted(message.Post.FirebaseUid))
            {
                Log.Debug("Message from user {UserId} ignored because they are muted", message.Post.FirebaseUid);
                return;
            }

            string userName = message.Post.Username ?? await GetUserName(message.Post.FirebaseUid);
            var userType = GetUserType(message.Post.FirebaseUid, message.Post.UserType);
            var chatMsg = new ChatMessageData(userName, userType, message.Post);
            AddMessageToQueue(chatMsg);
            OnChatMessageReceived?.Invoke(chatMsg);
        }

        public async void Handle(ChatPreviousPostsMessage message)
        {
            // Lookups run concurrently, so the queue receives posts in the order their lookups
            // finish. Posts that already carry a name are queued first, in order. The array given
            // to listeners keeps the original post order.
            var previousMessages = await Task.WhenAll(
                message.Posts
                    .Where(post => !userOptionsController.IsUserMuted(post.FirebaseUid))
                    .Select(async post =>
                    {
                        string userName = post.Username ?? await GetUserName(post.FirebaseUid);
                        var userType = GetUserType(post.FirebaseUid, post.UserType);
                        var chatMsg = new ChatMessageData(userName, userType, post);
                        AddMessageToQueue(chatMsg);
                        return chatMsg;
                    })
            );
            OnChatPreviousMessagesReceived?.Invoke(previousMessages?.ToList());
        }

        public string GetCurrentUserId()
        {
            return user?.FirebaseUid;
        }

        public bool IsFriend(string firebaseUid)
        {
            return friendsFirebaseUid.Contains(firebaseUid);
        }

        public FriendRequestState GetFriendRequestStatus(string firebaseUid)
        {
            // Finds the first request whose ToFirebaseUid matches; no match means NotSent.
            var item = friendRequestsList.FirstOrDefault(r => r != null && r.ToFirebaseUid == firebaseUid);
            return item?.GetFriendRequestState() ?? FriendRequestState.NotSent;
        }

        /// <summary>
        /// Appends without removing an earlier entry for the same user. Because
        /// GetFriendRequestStatus takes the first match, an older entry for that user still decides
        /// the status.
        /// </summary>
        public void AddFriendRequestStatus(UserInteractionRequestData request)
        {
            if (request != null)
            {
                friendRequestsList.Add(request);
            }
        }

        private void AddMessageToQueue(ChatMessageData message)
        {
            // With 500 messages queued, the oldest is dequeued and reported before the new one
            // goes in, so the count stays at 500.
            if (MessageQueue.Count >= MaxMessageCount)
            {
                var oldestMsg = MessageQueue.Dequeue();
                OnChatMessageRemovedFromQueue?.Invoke(oldestMsg);
            }

            MessageQueue.Enqueue(message);
        }

        /// <summary>
        /// Prefers a rider in the current training, which avoids a profile request. Otherwise it
        /// asks the profile manager and uses "Unknown" when that returns null.
        /// </summary>
        private async Task<string> GetUserName(string firebaseUid)
        {
            var rider = baseTraining?.AllRiders.FirstOrDefault(r => r.FirebaseUid == firebaseUid);
            if (rider != null)
            {
                return rider.Username;
            }

            var publicUser = await userProfileManager.GetByUidAsync(firebaseUid);
            return publicUser != null ? publicUser.Username : "Unknown";
        }

        /// <summary>
        /// Builds a flag set. Me, GroupRideLeader and Friend can combine with one ride-mode flag; a
        /// friend riding a route gets Friend | RouteRider.
        /// </summary>
        private RideChatUserType GetUserType(string firebaseUid, RideChatMode userType)
        {
            var type = RideChatUserType.None;

            if (user.FirebaseUid == firebaseUid)
            {
                type |= RideChatUserType.Me;
            }

            if (leaderFirebaseUid == firebaseUid)
            {
                type |= RideChatUserType.GroupRideLeader;
            }

            if (friendsFirebaseUid.Contains(firebaseUid))
            {
                type |= RideChatUserType.Friend;
            }

            switch (userType)
            {
                case RideChatMode.RouteRider:
                    type |= RideChatUserType.RouteRider;
                    break;
                case RideChatMode.WorkoutRider:
                    type |= RideChatUserType.WorkoutRider;
                    break;
                case RideChatMode.Spectator:
                    type |= RideChatUserType.Spectator;
                    break;
            }

            // Other is returned only when no flag applies, for example a non-friend whose mode
            // matches none of the three cases.
            return type != RideChatUserType.None ? type : RideChatUserType.Other;
        }
    }

    // Structures for data passing
    public struct ChatMessageData
    {
        public string UserName;
        public RideChatUserType UserType;
        public ChatMessage Message;

        public ChatMessageData(string userName, RideChatUserType userType, ChatMessage message)
        {
            UserName = userName;
            UserType = userType;
            Message = message;
        }
    }
}
