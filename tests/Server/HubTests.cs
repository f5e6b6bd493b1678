/*
 * Checks the app's SignalR hubs against StandInServer, which signs accounts in and exposes BFF
 * clients, account state and a log. Each test signs in one or two accounts and connects hubs
 * through Connected, which records them so Dispose can disconnect them. It subscribes Heard
 * listeners to each account's event aggregator and then triggers actions through hub calls, BFF
 * clients or a raw SignalR client. Asynchronous calls go through OnLoop and waits through
 * RunUntil, both imported from StandInServer. Assertions read the listeners only after RunUntil
 * has seen the awaited messages arrive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Auth.AuthService;
using Sydenor.Backend.Common.Cancellation;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Messages;
using Sydenor.Backend.Friend;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Network.SignalR.AppState.Models.Action;
using Sydenor.Backend.Network.SignalR.Hubs;
using Sydenor.Backend.Network.SignalR.Hubs.Chat;
using Sydenor.Backend.Network.SignalR.Hubs.Chat.Messages;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.EntityUpdate;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.MessagingPlatformUpdated;
using Sydenor.Backend.Network.SignalR.SignalRProvider;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Backend.Utils.Training;
using Sydenor.Backend.Workout.Content;
using Xunit;
using static Sydenor.Tests.Server.StandInServer;

namespace Sydenor.Tests.Server
{
    /// <summary>
    /// The app's hubs (ChatHub, ServerEventHub, CompAppHub over its SignalR provider and the
    /// token's authentication) connected to the backend stand-in by two signed-in accounts.
    /// </summary>
    [Collection("EngineLoop")]
    public class HubTests : IDisposable
    {
        private readonly StandInServer server = new StandInServer();
        private readonly List<BaseSignalRHub> hubs = new List<BaseSignalRHub>();

        public void Dispose()
        {
            // Every hub is disconnected while the server is still running; the server is disposed
            // only after that.
            foreach (var hub in hubs)
                OnLoop(() => hub.DisconnectAsync());
            server.Dispose();
        }

        private T Connected<T>(T hub) where T : BaseSignalRHub
        {
            hubs.Add(hub);
            // The hub is recorded before connecting, so Dispose still disconnects it if the
            // connect assertion fails.
            Assert.True(OnLoop(() => hub.ConnectAsync()));
            return hub;
        }

        /// <summary>
        /// Records each message of type T that the aggregator delivers. Handle and Messages both
        /// take the lock, and Messages returns a copy, so a test can read it while handler threads
        /// keep adding.
        /// </summary>
        private sealed class Heard<T> : IHandle<T>
        {
            private readonly List<T> messages = new List<T>();

            public List<T> Messages
            {
                get { lock (messages) return messages.ToList(); }
            }

            public void Handle(T message)
            {
                lock (messages) messages.Add(message);
            }
        }

        /// <summary>
        /// Only messages published after this subscription can be recorded, which is why several
        /// tests listen before connecting or acting.
        /// </summary>
        private static Heard<T> Listen<T>(IEventAggregator messenger)
        {
            var heard = new Heard<T>();
            messenger.Subscribe(heard);
            return heard;
        }

        /// <summary>
        /// Each hub gets its own provider for its hub URL, authenticated through the given
        /// account's token service.
        /// </summary>
        private static SignalRBestHttp Provider(Uri hub, Sydenor.Backend.Auth.AuthService.IOAuthTokenService tokens) =>
            new SignalRBestHttp(hub, new SignalRAuthenticationProvider(tokens));

        [Fact]
        public void ARideChatPostReachesTheOtherRiderInTheRoomAndLaterJoinersGetItAsHistory()
        {
            // Flow: anna joins route-7 and posts. Ben then joins as a spectator with a history
            // request and gets that post as history. Anna's second post then reaches ben live, and
            // finally ben mutes anna.
            var anna = server.SignIn("anna@example.com");
            var ben = server.SignIn("ben@example.com");
            var annaChat = Connected(new ChatHub(Provider(AppConfig.Services.NrtcChatHubUrl, anna.Tokens), anna.Messenger));
            var benChat = Connected(new ChatHub(Provider(AppConfig.Services.NrtcChatHubUrl, ben.Tokens), ben.Messenger));
            var annaPosts = Listen<ChatNewPostMessage>(anna.Messenger);
            var benPosts = Listen<ChatNewPostMessage>(ben.Messenger);
            var benHistory = Listen<ChatPreviousPostsMessage>(ben.Messenger);

            OnLoop(async () => { await annaChat.JoinRoom("route-7", RideChatMode.RouteRider, "anna", null); return 0; });
            RunUntil(() => annaChat.IsInRoom);
            Assert.True(OnLoop(() => annaChat.SendMessage("Anyone on the climb?")));
            // Anna receiving her own post shows it is on the server before ben joins, so it can
            // appear in his history.
            RunUntil(() => annaPosts.Messages.Count == 1);
            // Asks for at most 10 earlier posts from the last five minutes; anna's first post
            // falls inside that window.
            var history = new ChatHistoryOptions { MaxMessages = 10, OldestTimestamp = DateTimeOffset.UtcNow.AddMinutes(-5) };
            OnLoop(async () => { await benChat.JoinRoom("route-7", RideChatMode.Spectator, "ben", history); return 0; });
            RunUntil(() => benChat.IsInRoom && benHistory.Messages.Count == 1);
            Assert.True(OnLoop(() => annaChat.SendMessage("See you at the top")));
            RunUntil(() => benPosts.Messages.Count == 1);

            // Exactly one earlier post: the one sent before ben joined, not the one sent after.
            var earlier = Assert.Single(benHistory.Messages[0].Posts);
            Assert.Equal(("Anyone on the climb?", "anna"), (earlier.Content, earlier.Username));
            var post = benPosts.Messages[0].Post;
            var annaUid = server.Host.State.AccountByEmail("anna@example.com").Uid;
            Assert.Equal(("See you at the top", annaUid, RideChatMode.RouteRider, "route-7"), (post.Content, post.FirebaseUid, post.UserType, post.RoomId));
            // The timestamp must lie within the minute before this check.
            Assert.InRange(post.Timestamp, DateTimeOffset.UtcNow.AddMinutes(-1), DateTimeOffset.UtcNow);

            // Subscribed only now, so only mute-list updates sent after the posts are counted.
            var mutes = Listen<ChatMuteListUpdatedMessage>(ben.Messenger);
            Assert.True(OnLoop(() => benChat.MuteUser(annaUid)));
            // Waits for any update that holds anna's uid, then requires the latest update to hold
            // exactly her uid.
            RunUntil(() => mutes.Messages.Any(m => m.MuteList.Contains(annaUid)));
            Assert.Equal(new[] { annaUid }, mutes.Messages.Last().MuteList);
        }

        [Fact]
        public void ALeaveSentDuringAJoinOrAJoinDuringALeaveEndsWhereTheRiderAskedLast()
        {
            var anna = server.SignIn("anna@example.com");
            var chat = Connected(new ChatHub(Provider(AppConfig.Services.NrtcChatHubUrl, anna.Tokens), anna.Messenger));
            var left = Listen<ChatRoomLeftMessage>(anna.Messenger);
            var posts = Listen<ChatNewPostMessage>(anna.Messenger);

            // Left before the join's answer came: no room to post to.
            OnLoop(async () => { var join = chat.JoinRoom("route-7", RideChatMode.RouteRider, "anna", null); await chat.LeaveRoom(); await join; return 0; });
            // The leave was sent before the join's answer came back; one left message arrives and
            // SendMessage returns false because no room remains.
            RunUntil(() => left.Messages.Count == 1);
            Assert.False(OnLoop(() => chat.SendMessage("Still here?")));

            // Off to another room before the leave's answer came: the posts go there.
            OnLoop(async () => { await chat.JoinRoom("route-7", RideChatMode.RouteRider, "anna", null); return 0; });
            RunUntil(() => chat.IsInRoom);
            // The leave is started but not awaited before the join to route-8 is sent, so the two
            // requests overlap.
            OnLoop(async () => { var leave = chat.LeaveRoom(); await chat.JoinRoom("route-8", RideChatMode.RouteRider, "anna", null); await leave; return 0; });
            // The second left message belongs to route-7; being in a room after it shows the later
            // join to route-8 won.
            RunUntil(() => chat.IsInRoom && left.Messages.Count == 2);
            Assert.True(OnLoop(() => chat.SendMessage("On the other route now")));
            RunUntil(() => posts.Messages.Count == 1);
            // The post lands in route-8, the room asked for last.
            Assert.Equal("route-8", posts.Messages[0].Post.RoomId);
        }

        [Fact]
        public void AFriendRequestReachesTheOtherAccountsMainConnectionAndGoesRound()
        {
            var anna = server.SignIn("anna@example.com");
            var ben = server.SignIn("ben@example.com");
            // Listens before ben's hub connects, so his notification cannot be missed.
            var benNotifications = Listen<NotificationCreatedMessage>(ben.Messenger);
            Connected(new ServerEventHub(Provider(AppConfig.Services.NrtcMainHubUrl, anna.Tokens), anna.Messenger));
            Connected(new ServerEventHub(Provider(AppConfig.Services.NrtcMainHubUrl, ben.Tokens), ben.Messenger));
            var state = server.Host.State;
            var (annaUid, benUid) = (state.AccountByEmail("anna@example.com").Uid, state.AccountByEmail("ben@example.com").Uid);
            RunUntil(() => server.Logged("hub /main: " + benUid) && server.Logged("hub /main: " + annaUid));
            BffFriendManager Friends(SydenorOAuthTokenService tokens, IEventAggregator messenger) =>
                new BffFriendManager(BffClientFactory.CreateFriendsClient(server.BffOf(tokens), server.BffOptions), new CancellationSourceProvider(), messenger);
            var annaFriends = Friends(anna.Tokens, anna.Messenger);
            var benFriends = Friends(ben.Tokens, ben.Messenger);

            // Anna sends the request; ben learns of it only through his ServerEventHub
            // notification.
            OnLoop(() => annaFriends.SendFriendRequestAsync(benUid));
            RunUntil(() => benNotifications.Messages.Count == 1);

            // Ben's app: the pending request, accepted, and its notification, marked seen.
            var request = Assert.Single(OnLoop(() => benFriends.GetFriendRequestsListAsync()));
            // The single pending request comes from anna's uid.
            Assert.Equal((annaUid, FriendRequestState.Pending), (request.FromFirebaseUid, request.GetFriendRequestState()));
            // Accepting returns the new friend, whose user name is anna's.
            Assert.Equal("anna", OnLoop(() => benFriends.AcceptFriendRequest(request.Id)).UserName);
            // Ben's app holds its /main connection, so anna's list shows him online.
            Assert.Contains(OnLoop(() => annaFriends.GetAllFriendsAsync()), f => f.FirebaseUid == benUid && f.OnlineState.State == Sydenor.Backend.User.Model.UserOnlineState.Online);
            // Ben's notification client; the id marked seen is the one his hub delivered.
            var notifications = BffClientFactory.CreateNotificationsClient(server.BffOf(ben.Tokens), server.BffOptions);
            OnLoop(async () => { await notifications.SetNotificationsAsSeenAsync(new[] { benNotifications.Messages[0].NotificationId }); return 0; });
            // After being marked seen, the latest list holds just that notification, now with
            // status Seen.
            var seen = Assert.Single(OnLoop(() => notifications.GetLatestNotificationsAsync("session-1")));
            Assert.Equal((benNotifications.Messages[0].NotificationId, NotificationStatusContractData.Seen), (seen.Id, seen.Status));
        }

        [Fact]
        public void AClubPostReachesTheServerEventHubsThatJoinedTheClubsGroupAndTheClubChatsOfItsMembers()
        {
            var ben = server.SignIn("ben@example.com");
            // Records the platform update that ben's ServerEventHub publishes for the club.
            var benClub = Listen<MessagingPlatformUpdatedMessage>(ben.Messenger);
            var benProvider = Provider(AppConfig.Services.NrtcMainHubUrl, ben.Tokens);
            var benEvents = Connected(new ServerEventHub(benProvider, ben.Messenger));
            var boardNotices = Listen<ClubMessageboardNotificationMessageData>(ben.Messenger);
            OnLoop(async () => { await benEvents.JoinGroup("club-harbour-riders"); return 0; });
            RunUntil(() => server.Logged("joined group club-harbour-riders"));

            var social = BffClientFactory.CreateSocialClient(server.BffOf(ben.Tokens), server.BffOptions);
            // The post is made through the BFF; its returned Id must match the MessageId of the
            // pushed update.
            var post = OnLoop(() => social.PostGroupMessageboardMessageAsync("club-harbour-riders", "Ride at nine"));
            // Both must arrive: the raw platform update and the club messageboard notice made from
            // it.
            RunUntil(() => benClub.Messages.Count == 1 && boardNotices.Messages.Count == 1);

            var update = benClub.Messages[0];
            Assert.Equal((MessagingPlatformType.ClubChat, MessagingPlatformEventType.PostCreated, "club-harbour-riders", post.Id),
                (update.Platform, update.EventType, update.SocialGroupId, update.MessageId));
            // The club chat's notification, as the app's factory makes it of the entity update.
            Assert.Equal(("club-harbour-riders", GroupNotificationType.New), (boardNotices.Messages[0].ClubId, boardNotices.Messages[0].NotificationType));
        }

        [Fact]
        public void ACompanionOfTheSameAccountIsAnnouncedToTheAppAndActionsReachTheOtherSide()
        {
            var anna = server.SignIn("anna@example.com");
            // The app-state provider is shared with the hub, so state changes made on it later are
            // what the phone receives.
            var appState = new SignalRAppStateProvider(new RealDateTimeProvider());
            var connections = Listen<CompAppConnectionMessage>(anna.Messenger);
            var starts = Listen<CompAppActionMessage>(anna.Messenger);
            var app = Connected(new CompAppHub(Provider(AppConfig.Services.AppControlCompAppHubUrl, anna.Tokens), appState, anna.Messenger, "1.0.0"));
            // The hub is connected, but with no companion yet the companion state reads
            // Disconnected.
            RunUntil(() => app.CompAppConnectionState == CompAppState.Disconnected);

            // The phone: another client of the hub, signed in to the same account.
            var phone = new HubConnectionBuilder()
                .WithUrl(AppConfig.Services.AppControlCompAppHubUrl, options => options.AccessTokenProvider = () => anna.Tokens.GetAccessTokenAsync(default))
                .AddNewtonsoftJsonProtocol()
                .Build();
            // The phone's handlers run on connection threads, so both lists are locked whenever
            // they are written or read.
            var appStates = new List<string>();
            phone.On<string>("StateUpdate", json => { lock (appStates) appStates.Add(json); });
            var actions = new List<(int, string)>();
            phone.On<int, string>("SendAction", (type, json) => { lock (actions) actions.Add((type, json)); });
            OnLoop(async () => { await phone.StartAsync(); return 0; });
            // The handshake carries version, protocol and device name; after it the app reports
            // Connected and keeps the device name in ConnectedDeviceInfo.
            OnLoop(async () => { await phone.InvokeAsync("CompanionHandshake", "{\"version\":\"2.4.0\",\"protocol\":3,\"deviceName\":\"Anna's phone\"}"); return 0; });
            RunUntil(() => app.CompAppConnectionState == CompAppState.Connected);
            // The action name and its JSON payload arrive in the app as a typed start-training
            // message carrying the item id.
            OnLoop(async () => { await phone.InvokeAsync("CompAppAction", "startTraining", "{\"itemId\":\"route-7\"}"); return 0; });
            // Waits for both the start action and at least one state update sent back to the
            // phone.
            RunUntil(() => { lock (appStates) return starts.Messages.Count == 1 && appStates.Count > 0; });

            Assert.Equal("Anna's phone", app.ConnectedDeviceInfo.DeviceName);
            Assert.Equal(CompAppState.Connected, connections.Messages.Last().Action);
            // The listener subscribes to the base message type but receives the generic subtype
            // that holds the parsed payload.
            var start = Assert.IsType<CompAppActionMessage<CompAppStartTrainingAction>>(starts.Messages[0]);
            Assert.Equal("route-7", start.Data.ItemId);

            // In the ride that the start opens, an in-ride action (pause) reaches the app as well.
            appState.StartTrainingSessionState(TrainingPrepareSettingsData.CreateRide(7));
            // Sent after a ride session has started on the shared state, with an empty payload.
            OnLoop(async () => { await phone.InvokeAsync("CompAppAction", "pause", ""); return 0; });
            RunUntil(() => starts.Messages.Count == 2);
            // The pause arrives as the second action message.
            Assert.Equal(CompAppIncomingActionType.Pause, starts.Messages[1].Action);

            // The app's flash message (as when a start fails): a number and a JSON text.
            appState.SendFlashMessage("Route not found");
            // The flash message reaches the phone as one SendAction call whose arguments are the
            // enum's number and a JSON text.
            RunUntil(() => { lock (actions) return actions.Count == 1; });
            Assert.Equal(((int)SendActionType.FlashMessage, "{\"message\":\"Route not found\"}"), actions[0]);

            // Closing the phone's connection takes the app's companion state back to Disconnected.
            OnLoop(async () => { await phone.DisposeAsync(); return 0; });
            RunUntil(() => app.CompAppConnectionState == CompAppState.Disconnected);
        }

        [Fact]
        public void AnFtpChangeReloadsTheRidersWorkoutPage()
        {
            var anna = server.SignIn("anna@example.com");
            var updates = Listen<ContainerUpdatedMessage>(anna.Messenger);
            Connected(new ServerEventHub(Provider(AppConfig.Services.NrtcMainHubUrl, anna.Tokens), anna.Messenger));
            RunUntil(() => server.Logged("hub /main: " + server.Host.State.AccountByEmail("anna@example.com").Uid));
            var profiles = server.NewProfileManager(server.BffOf(anna.Tokens));
            // The profile is loaded before it is saved, as in the single-user profile tests.
            OnLoop(() => profiles.GetUserAsync());

            // The FTP change makes the server push container updates to anna's main connection.
            profiles.Save(update => update.WithFtp(240));
            RunUntil(() => updates.Messages.Count > 0);

            // The comparer ignores the addresses' common excluded parameters, so any update
            // addressed to workout detail 1 matches.
            Assert.Contains(updates.Messages, m => ContentContainerAddress.CommonExcludedParametersComparer.Equals(m.Address, new WorkoutDetailScreenAddress(1)));
        }
    }
}
