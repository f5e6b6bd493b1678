/*
 * Drives one client's membership in a single chat room over a SignalR hub and relays chat traffic
 * onto the event aggregator. JoinRoom and LeaveRoom record the wanted room and move a private
 * ChatStatus through queued (ReadyTo...) and in-flight (...ing) steps, and the RoomJoined and
 * RoomLeft handlers settle the outcome from the server's replies. Disconnects push joined or
 * in-flight states back to queued ones, and OnSignalRReconnected resends whatever is queued,
 * asking for history since the drop when one was recorded. _roomId gets a room only from a
 * successful RoomJoined, and SendMessage, MuteUser and UnmuteUser refuse to send without it. Every
 * change into or out of Joined publishes a ChatRoomConnectionMessage.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sydenor.Backend.Network.SignalR.Hubs.Chat.Messages;
using PeldaRia.Utils.Threading;
using Caliburn.Micro;

namespace Sydenor.Backend.Network.SignalR.Hubs.Chat
{
    public class ChatHub : BaseSignalRHub
    {
        #region Parameters

        /// <summary>
        /// Defines the ChatStatus
        /// </summary>
        private enum ChatStatus
        {
            /// <summary>
            /// Not in a room and not moving towards one.
            /// </summary>
            None,
            /// <summary>
            /// A join is wanted but not sent yet, or its send failed, was refused or was cut by a
            /// disconnect; OnSignalRReconnected sends it again.
            /// </summary>
            ReadyToJoin,
            /// <summary>
            /// A JoinRoom request has been sent and RoomJoined has not answered yet.
            /// </summary>
            Joining,
            /// <summary>
            /// The only state in which IsInRoom is true.
            /// </summary>
            Joined,
            /// <summary>
            /// A leave is wanted but its send failed or was cut by a disconnect; it is resent on
            /// reconnect or by another LeaveRoom call.
            /// </summary>
            ReadyToLeave,
            /// <summary>
            /// A LeaveRoom request has been sent and RoomLeft has not answered yet.
            /// </summary>
            Leaving
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets a value indicating whether the user has successfully joined the chat room.
        /// </summary>
        public bool IsInRoom => IsInRoomInternal(ChatState);

        /// <summary>
        /// Every state change in this class goes through this setter, so the log line and the
        /// room-connection message cannot be skipped.
        /// </summary>
        private ChatStatus ChatState
        {
            get
            {
                return _chatState;
            }
            set
            {
                // Assigning the current state again returns here, so nothing is logged or
                // published twice.
                if (_chatState == value) return;

                // Both checks run before the field is overwritten, because wasInRoom needs the old
                // value.
                var wasInRoom = IsInRoomInternal(_chatState);
                var isInRoom = IsInRoomInternal(value);
                
                _chatState = value;

                Log.Info(EnhanceLog($"Chat Status changed : {_chatState}"));

                // Only crossings of the Joined boundary publish. Joining to Joined sends true,
                // Joined to Leaving or ReadyToJoin sends false, and Joining to ReadyToJoin sends
                // nothing.
                if (wasInRoom != isInRoom)
                {
                    messenger?.PublishOnCurrentThread(new ChatRoomConnectionMessage(isInRoom));
                
                    Log.Info(EnhanceLog($"Chat Room connection changed to {isInRoom}"));
                }
            }
        }

        #endregion

        /// <summary>
        /// Room confirmed by the server. It is non-null only from a successful RoomJoined until the
        /// next leave or disconnect, and it gates sending, muting and unmuting.
        /// </summary>
        private string _roomId;
        /// <summary>
        /// Room targeted by the queued or in-flight join or leave; the JoinRoom and LeaveRoom
        /// requests send this field.
        /// </summary>
        private string _pendingRoomId;
        private ChatStatus _chatState;
        /// <summary>
        /// Mode and username are stored by JoinRoom and resent with every join attempt, including
        /// rejoins after a reconnect.
        /// </summary>
        private RideChatMode _chatMode;
        private string _username;
        /// <summary>
        /// UTC time the connection dropped while joined or joining. It becomes OldestTimestamp on
        /// the rejoin and is cleared by a successful join and by any leave.
        /// </summary>
        private DateTimeOffset? _lostConnTimestamp;
        /// <summary>
        /// Both counters are reset by JoinRoom. Attempts grow with each join send, successes with
        /// each positive RoomJoined, and they feed only the warning in LeaveRoom.
        /// </summary>
        private int _joinAttemptCount;
        private int _joinSuccessCount;
        #region Constructors

        public ChatHub(ISignalRProvider signalRProvider, IEventAggregator messenger) : base(signalRProvider, messenger)
        {
        }

        #endregion

        #region Methods Overrides

        /// <summary>
        /// Publishes every hub state change, then treats any state other than connected as a
        /// disconnect.
        /// </summary>
        protected override void OnHubConnectionStateChanged()
        {
            messenger?.PublishOnCurrentThread(new ChatHubConnectionStateChangedMessage(HubConnectionState));
            
            if (!HubConnected)
            {
                // OnSignalRDisconnectAttempt can also run OnHubDisconnected for the same drop. The
                // second call finds ReadyToJoin or ReadyToLeave, which it ignores, so it has no
                // further effect.
                OnHubDisconnected();
            }
        }

        protected override void OnSignalRReconnected()
        {
            // Only queued or interrupted operations are resumed; None and Joined fall through and
            // nothing is done.
            switch (ChatState)
            {
                case ChatStatus.ReadyToJoin:
                case ChatStatus.Joining:
                    Log.Info(EnhanceLog("Reconnected, attempting to rejoin room: " + _pendingRoomId));

                    // Example: if the drop happened while joined at time T, the rejoin asks for
                    // history with OldestTimestamp T. A join whose send failed before any drop has
                    // no timestamp and sends null options.
                    var options = _lostConnTimestamp == null
                        ? null
                        : new ChatHistoryOptions {OldestTimestamp = _lostConnTimestamp};

                    // This override returns void, so the task is passed to AsyncCall instead of
                    // being awaited. The result arrives through RoomJoined or through the catch in
                    // JoinRoomInternal.
                    JoinRoomInternal(options).AsyncCall();
                    
                    break;
                
                case ChatStatus.ReadyToLeave:
                case ChatStatus.Leaving:
                    Log.Info(EnhanceLog("Reconnected, attempting to leave room: " + _pendingRoomId));
                    // Resends the leave for _pendingRoomId, which stays set while a leave is
                    // queued or in flight.
                    LeaveRoomInternal().AsyncCall();
                    break;
            }
        }

        protected override void OnSignalRDisconnectAttempt()
        {
            OnHubDisconnected();
        }

        /// <summary>
        /// Registers the server-to-client handlers. The last three only forward their payloads as
        /// aggregator messages and do not touch chat state.
        /// </summary>
        protected override void RegisterIncomingMessages()
        {
            SignalRProvider.On<bool>("RoomJoined", success =>
            {
                var roomId = _pendingRoomId; // _pendingRoomId is set to null on success, store it before
                if (success && (ChatState == ChatStatus.Leaving || ChatState == ChatStatus.ReadyToLeave))
                {
                    // A leave was sent after this join, so the room stays pending for that leave.
                    _joinSuccessCount++;
                }
                else if (success)
                {
                    _joinSuccessCount++;
                    _roomId = _pendingRoomId;
                    _pendingRoomId = null;
                    ChatState = ChatStatus.Joined;
                    _lostConnTimestamp = null;
                }
                else
                {
                    // Here success is false. The state returns to ReadyToJoin with _pendingRoomId
                    // kept, so OnSignalRReconnected can send the join again.
                    ChatState = ChatStatus.ReadyToJoin;
                }

                // Published for every reply, including the first branch, so listeners see the
                // answer even when the state is left as it was.
                messenger?.PublishOnCurrentThread(new ChatRoomJoinedMessage(success));
                Log.Info(EnhanceLog($"Tried joining room: {roomId} with status: {success}"));
            });
            SignalRProvider.On<bool>("RoomLeft", success =>
            {
                var roomId = _pendingRoomId; // _pendingRoomId is set to null on success, store it before
                // A newer join may have replaced this leave; its confirmation then leaves the state alone.
                var isLeaving = ChatState == ChatStatus.Leaving || ChatState == ChatStatus.ReadyToLeave;
                if (success && isLeaving)
                {
                    _pendingRoomId = null;
                    ChatState = ChatStatus.None;
                }
                else if (isLeaving)
                {
                    // A failed leave stays queued as ReadyToLeave for the next reconnect or
                    // LeaveRoom call.
                    ChatState = ChatStatus.ReadyToLeave;
                }
                
                messenger?.PublishOnCurrentThread(new ChatRoomLeftMessage(success));
                Log.Info(EnhanceLog($"Tried leaving room: {roomId} with status: {success}"));
            });

            SignalRProvider.On<ChatMessage>("MessageReceived",
                data => { messenger?.PublishOnCurrentThread(new ChatNewPostMessage(data)); });

            SignalRProvider.On<IEnumerable<ChatMessage>>("HistoryReceived",
                collection => { messenger?.PublishOnCurrentThread(new ChatPreviousPostsMessage(collection)); });

            SignalRProvider.On<IEnumerable<string>>("MuteListUpdated",
                collection => { messenger?.PublishOnCurrentThread(new ChatMuteListUpdatedMessage(collection)); });
        }

        #endregion

        #region Methods Public

        /// <summary>
        /// Invokes the join remote SignalR method
        /// </summary>
        /// <param name="roomId">Room to join</param>
        /// <param name="historyOptions">
        /// Options regarding retrieval of historical messages for the room.
        /// If null, no history is fetched.
        /// </param>
        public async Task JoinRoom(string roomId, RideChatMode userChatMode, string username, ChatHistoryOptions historyOptions)
        {
            // An empty room id is answered with a failed ChatRoomJoinedMessage and changes no
            // state.
            if (string.IsNullOrEmpty(roomId))
            {
                Log.Warn(EnhanceLog("roomId is null or empty"));
                messenger?.PublishOnCurrentThread(new ChatRoomJoinedMessage(false));
                return;
            }
            
            // None, ReadyToLeave and Leaving reach default, so a new join can replace a pending
            // leave. The leave's later RoomLeft reply is then ignored by the isLeaving check.
            switch (ChatState)
            {
                case ChatStatus.Joining:
                case ChatStatus.ReadyToJoin:
                    Log.Warn(EnhanceLog("Cannot join room: already in a join operation for room: " + _pendingRoomId));
                    messenger?.PublishOnCurrentThread(new ChatRoomJoinedMessage(false));
                    break;
                case ChatStatus.Joined:
                    Log.Warn(EnhanceLog($"Cannot join room: already in a room: {_roomId}"));
                    messenger?.PublishOnCurrentThread(new ChatRoomJoinedMessage(false));
                    break;
                default:
                    // Room, mode and username must be stored before JoinRoomInternal runs, because
                    // it reads them to build the request.
                    ChatState = ChatStatus.ReadyToJoin;
                    _pendingRoomId = roomId;
                    _chatMode = userChatMode;
                    _username = username;
                    // The counters restart with each JoinRoom call, so LeaveRoom's warning counts
                    // only this room's attempts.
                    _joinAttemptCount = 0;
                    _joinSuccessCount = 0;
                    await JoinRoomInternal(historyOptions);
                    break;
            }
        }
        
        /// <summary>
        /// Invokes the leave remote SignalR method
        /// </summary>
        public async Task LeaveRoom()
        {
            switch (ChatState)
            {
                // Nothing new is sent because a leave request is already out.
                case ChatStatus.Leaving:
                    Log.Info(EnhanceLog("Cannot leave room: already in a leave operation for room: " + _pendingRoomId));
                    break;
                
                case ChatStatus.None:
                    Log.Info(EnhanceLog("Cannot leave room: not in any room"));
                    // Reports success so callers waiting on a leave can continue, even though
                    // nothing was sent.
                    messenger?.PublishOnCurrentThread(new ChatRoomLeftMessage(true));
                    break;
                
                case ChatStatus.ReadyToJoin:
                    // The warning fires only if no RoomJoined success was seen. For example, three
                    // failed sends log "He tried 3 times", while a join that succeeded and then
                    // dropped logs nothing.
                    if (_joinSuccessCount == 0)
                        Log.Warn(EnhanceLog($"User couldn't join the room during the activity. He tried {_joinAttemptCount} times"));
                    
                    // Nothing is sent. Clearing the state and the pending room stops
                    // OnSignalRReconnected from rejoining.
                    ChatState = ChatStatus.None;
                    _pendingRoomId = null;
                    _lostConnTimestamp = null;
                    break;
                
                case ChatStatus.Joining:
                // From Joining, the leave targets the room still being joined. A later successful
                // RoomJoined then only counts the success and keeps that room pending for this
                // leave.
                case ChatStatus.ReadyToLeave:
                    await LeaveRoomInternal();
                    break;
                
                case ChatStatus.Joined:
                    // The confirmed room moves to _pendingRoomId because LeaveRoomInternal sends
                    // that field. Clearing _roomId makes sends and mutes refuse at once.
                    _pendingRoomId = _roomId;
                    _roomId = null;
                    await LeaveRoomInternal();
                    break;
            }
        }
        
        /// <summary>
        /// Invokes the SendMessage remote SignalR method
        /// </summary>
        /// <param name="message">Message to send</param>
        public async Task<bool> SendMessage(string message)
        {
            // _roomId is set only while Joined, so posting outside a room returns false without
            // any remote call.
            if (string.IsNullOrEmpty(_roomId))
            {
                Log.Warn(EnhanceLog("Cannot send message: not in any room"));
                return false;
            }
            
            try
            {
                await SignalRProvider.SendAsync("SendMessage", new ChatMessageInput
                {
                    RoomId = _roomId,
                    Content = message
                });
                // True means SendAsync finished without throwing; any exception is logged and
                // turned into false.
                return true;
            }
            catch (Exception e)
            {
                Log.Warn(e, EnhanceLog($"Failed to send message to room: {_roomId}"));
                return false;
            }
        }

        /// <summary>
        /// Invokes selected user mute method
        /// </summary>
        /// <param name="firebaseId">Rider firebase id</param>
        public async Task<bool> MuteUser(string firebaseId)
        {
            if (string.IsNullOrEmpty(_roomId))
            {
                Log.Warn(EnhanceLog("Cannot mute user: not in any room"));
                return false;
            }

            try
            {
                // Only the id is sent; _roomId serves here solely as the in-room check above.
                await SignalRProvider.SendAsync("MuteUser", firebaseId);
                return true;
            }
            catch (Exception e)
            {
                Log.Warn(e, EnhanceLog($"Failed to mute user in room: {_roomId}"));
                return false;
            }
        }

        /// <summary>
        /// Invokes remote unmute user method
        /// </summary>
        /// <param name="firebaseId">Rider firebase id</param>
        public async Task<bool> UnmuteUser(string firebaseId)
        {
            if (string.IsNullOrEmpty(_roomId))
            {
                Log.Warn(EnhanceLog("Cannot unmute user: not in any room"));
                return false;
            }

            try
            {
                // Same pattern as MuteUser: the in-room check, then the bare id sent, with
                // exceptions turned into false.
                await SignalRProvider.SendAsync("UnmuteUser", firebaseId);
                return true;
            }
            catch (Exception e)
            {
                Log.Warn(e, EnhanceLog($"Failed to unmute user in room: {_roomId}"));
                return false;
            }
        }

        #endregion

        #region Methods Private

        /// <summary>
        /// Counts the attempt and sets Joining before sending, so a disconnect during the send is
        /// handled as an interrupted join.
        /// </summary>
        private async Task JoinRoomInternal(ChatHistoryOptions historyOptions)
        {
            try
            {
                Log.Info(EnhanceLog($"Joining room..."));
                _joinAttemptCount++;
                ChatState = ChatStatus.Joining;
                await SignalRProvider.SendAsync("JoinRoom", new ChatRoomInput
                {
                    Id = _pendingRoomId,
                    UserType = (byte)_chatMode,
                    Username = _username,
                    HistoryOptions = historyOptions
                });
            }
            catch (Exception e)
            {
                // After a failed send the join goes back to the queue and a failed
                // ChatRoomJoinedMessage is published. The resend happens on the next reconnect,
                // not in this method.
                ChatState = ChatStatus.ReadyToJoin;
                Log.Info(e, EnhanceLog($"Failed to join room: {_pendingRoomId}. Attempt {_joinAttemptCount}. Retrying..."));
                messenger?.PublishOnCurrentThread(new ChatRoomJoinedMessage(false));
            }
        }

        /// <summary>
        /// Sets Leaving before sending. Clearing the drop timestamp keeps an old drop time from
        /// being sent with a later rejoin.
        /// </summary>
        private async Task LeaveRoomInternal()
        {
            try
            {
                Log.Info(EnhanceLog($"Leaving room..."));
                ChatState = ChatStatus.Leaving;
                _lostConnTimestamp = null;
                await SignalRProvider.SendAsync("LeaveRoom", _pendingRoomId);
            }
            catch (Exception e)
            {
                // A failed send queues the leave as ReadyToLeave for a reconnect or another
                // LeaveRoom call.
                ChatState = ChatStatus.ReadyToLeave;
                Log.Warn(e, EnhanceLog($"Failed to leave room: {_pendingRoomId}"));
                messenger?.PublishOnCurrentThread(new ChatRoomLeftMessage(false));
            }
        }

        /// <summary>
        /// Joined and Joining become ReadyToJoin with a drop timestamp, and Leaving becomes
        /// ReadyToLeave; the other states are left unchanged.
        /// </summary>
        private void OnHubDisconnected()
        {
            switch (ChatState)
            {
                case ChatStatus.Joined:
                    // The confirmed room becomes pending again, so the reconnect rejoins the same
                    // room.
                    _pendingRoomId = _roomId;
                    _roomId = null;
                    _lostConnTimestamp = DateTimeOffset.UtcNow;
                    ChatState = ChatStatus.ReadyToJoin;
                    Log.Info(EnhanceLog("Disconnected from chat room: " + _pendingRoomId));
                    break;
                
                case ChatStatus.Joining:
                    _lostConnTimestamp = DateTimeOffset.UtcNow;
                    ChatState = ChatStatus.ReadyToJoin;
                    Log.Info(EnhanceLog("Cancelling joining room: " + _pendingRoomId));
                    break;
                
                case ChatStatus.Leaving:
                    ChatState = ChatStatus.ReadyToLeave;
                    Log.Info(EnhanceLog("Cancelling leaving room: " + _pendingRoomId));
                    break;
            }
        }

        /// <summary>
        /// Joined is the only state that counts as being in the room; both the setter and IsInRoom
        /// use this test.
        /// </summary>
        private static bool IsInRoomInternal(ChatStatus chatState)
        {
            return chatState == ChatStatus.Joined;
        }

        #endregion
    }
}
