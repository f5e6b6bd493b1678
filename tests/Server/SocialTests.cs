using System;
using System.Linq;
using Caliburn.Micro;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Career;
using Sydenor.Backend.Coins;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Common.Cancellation;
using Sydenor.Backend.Event;
using Sydenor.Backend.Friend;
using Sydenor.Backend.Friend.Content;
using Sydenor.Backend.Friend.Content.Container;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Http.Bff;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Club;
using Sydenor.Backend.Social.Util;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.UserStatus;
using Sydenor.Backend.UserStatus.Model;
using Sydenor.Backend.Utils.DateTimeHelper;
using Xunit;
using static Sydenor.Tests.Server.StandInServer;

namespace Sydenor.Tests.Server
{
    /// <summary>
    /// Two signed-in accounts through the app's own managers against the backend stand-in: what
    /// one does is seen by the other.
    /// </summary>
    [Collection("EngineLoop")]
    public class SocialTests : IDisposable
    {
        private readonly StandInServer server = new StandInServer();

        public void Dispose() => server.Dispose();

        private BffHttpExecutor Bff(string email) => server.BffOf(server.SignIn(email).Tokens);

        private string Uid(string email) => server.Host.State.AccountByEmail(email).Uid;

        private BffFriendManager Friends(BffHttpExecutor bff) =>
            new BffFriendManager(BffClientFactory.CreateFriendsClient(bff, server.BffOptions), new CancellationSourceProvider(), new EventAggregator());

        private SocialManager Social(BffHttpExecutor bff, string email) =>
            new SocialManager(BffClientFactory.CreateSocialClient(bff, server.BffOptions), server.NewProfileManager(bff), new CareerManager(Uid(email), null, null), new EventAggregator(), null);

        [Fact]
        public void AFriendRequestGoesRoundAndItsNotificationIsMarkedSeen()
        {
            var annaBff = Bff("anna@example.com");
            var benBff = Bff("ben@example.com");
            var anna = Friends(annaBff);
            var ben = Friends(benBff);
            var benNotifications = BffClientFactory.CreateNotificationsClient(benBff, server.BffOptions);

            OnLoop(() => anna.SendFriendRequestAsync(Uid("ben@example.com")));
            var request = Assert.Single(OnLoop(() => ben.GetFriendRequestsListAsync()));
            Assert.Equal((Uid("anna@example.com"), FriendRequestState.Pending), (request.FromFirebaseUid, request.GetFriendRequestState()));
            var notification = Assert.Single(OnLoop(() => benNotifications.GetLatestNotificationsAsync("session-1")));
            Assert.Equal(NotificationStatusContractData.Unseen, notification.Status);
            Assert.Equal("com.sydenor://accept-friend-request?friend-request-id=" + request.Id, notification.Content.PopUp.Actions[0].AppActionUrl);

            var friend = OnLoop(() => ben.AcceptFriendRequest(request.Id));
            Assert.Equal("anna", friend.UserName);
            Assert.Contains(OnLoop(() => anna.GetAllFriendsAsync()), f => f.FirebaseUid == Uid("ben@example.com"));
            Assert.Empty(OnLoop(() => ben.GetFriendRequestsListAsync()));

            OnLoop(async () => { await benNotifications.SetNotificationsAsSeenAsync(new[] { notification.Id }); return 0; });
            Assert.Equal(NotificationStatusContractData.Seen, OnLoop(() => benNotifications.GetLatestNotificationsAsync("session-1")).Single().Status);
        }

        [Fact]
        public void TheFriendsOverviewCountsAndShowsTheFriendsByTheirOnlineState()
        {
            var benStatus = new UserStatusManager(BffClientFactory.CreateUserClient(Bff("ben@example.com"), server.BffOptions));
            OnLoop(async () => { await benStatus.EnterActivityAsync(UserStatusType.Ride, "1"); return 0; });
            var content = new BffContentProvider(BffClientFactory.CreateContentClient(Bff("cara@example.com"), server.BffOptions), new RealDateTimeProvider(), server.NewCaches(), null, null);

            var page = (ICompositeContentContainer)OnLoop(() => content.GetContentContainerAsync(new FriendsOverviewScreenAddress()));

            var header = Assert.IsType<DetailPageHeaderContainer<FriendsHeaderViewModel>>(page.Containers[0]).Data;
            Assert.Equal((1, 0), (header.OnlineFriendsCount, header.OfflineFriendsCount));
            var online = Assert.Single(((ICompositeContentContainer)page.Containers[1]).Containers.Cast<FriendTileContainer>());
            var friend = ((FriendViewModel)online.ViewModel).Data;
            Assert.Equal(("ben", UserOnlineState.InTraining, (int?)1), (friend.UserName, friend.OnlineState.State, friend.OnlineState.RouteId));
            Assert.Empty(((ICompositeContentContainer)page.Containers[2]).Containers);
        }

        [Fact]
        public void AClubJoinAndAPostShowForTheOtherMember()
        {
            var anna = Social(Bff("anna@example.com"), "anna@example.com");
            var ben = Social(Bff("ben@example.com"), "ben@example.com");

            OnLoop(() => anna.JoinClubAsync("club-harbour-riders"));
            OnLoop(() => anna.PostGroupFeedPostAsync("club-harbour-riders", "Count me in for Sunday"));

            var members = OnLoop(() => ben.GetGroupMembersAsync("club-harbour-riders"));
            Assert.Contains(members, m => m.User.FirebaseUid == Uid("anna@example.com"));
            var post = OnLoop(() => ben.GetGroupFeedAsync("club-harbour-riders")).Data.First();
            Assert.Equal(("Count me in for Sunday", Uid("anna@example.com")), (post.Content, post.Author.FirebaseUid));
            Assert.Equal(2, OnLoop(() => ben.GetClubDetailAsync("club-harbour-riders")).MembersCount);

            // In a club, a request to join another is refused with the code the leave-and-join dialog answers.
            var refusal = Assert.Throws<SocialException>(() => OnLoop(() => anna.JoinGroupRequestAsync("club-peak-climbers")));
            Assert.Equal(GroupPermissionDenialReason.AlreadyMemberOfAnotherGroup, refusal.ErrorType);
        }

        [Fact]
        public void AnEventRegistrationShowsInItsRiders()
        {
            EventManager Events(BffHttpExecutor bff)
            {
                var profiles = server.NewProfileManager(bff);
                OnLoop(() => profiles.GetUserAsync());
                return new EventManager(profiles, BffClientFactory.CreateEventsClient(bff, server.BffOptions), server.Requests, new RealDateTimeProvider(), server.NewCaches());
            }
            var anna = Events(Bff("anna@example.com"));
            var ben = Events(Bff("ben@example.com"));

            var detail = OnLoop(() => anna.RegisterAsync("event-highland-race"));

            Assert.True(detail.IsUserRegistered);
            Assert.Contains(OnLoop(() => ben.GetStartListAsync("event-highland-race")), r => r.FirebaseUid == Uid("anna@example.com"));
        }

        [Fact]
        public void AGaragePurchaseLowersTheBalanceAndATooDearOneIsRefused()
        {
            var coins = new CoinsManager(BffClientFactory.CreateWalletClient(Bff("anna@example.com"), server.BffOptions));
            var balance = OnLoop(() => coins.RefreshBalanceAsync());

            var (afterPart, partRefused) = OnLoop(() => coins.ChargePartAsync("106"));
            var (afterPreset, presetRefused) = OnLoop(() => coins.ChargePresetAsync("20"));

            Assert.Null(partRefused);
            Assert.Equal(balance - 300, afterPart);
            Assert.NotNull(presetRefused);
            Assert.Equal(afterPart, afterPreset);
            Assert.Equal(afterPart, OnLoop(() => coins.RefreshBalanceAsync()));
        }

        [Fact]
        public void AnAppActionTheAppReportsCompletesItsQuestGoal()
        {
            var bff = Bff("anna@example.com");
            var quests = BffClientFactory.CreateQuestsClient(bff, server.BffOptions);
            bool GarageGoalDone() => OnLoop(() => quests.GetQuestsAsync()).Single(q => q.Id == "quest-getting-social")
                .Goals.Single(g => g.DeepLinkUrl == "com.sydenor://show-garage").IsCompleted;

            Assert.False(GarageGoalDone());
            var misc = BffClientFactory.CreateMiscClient(bff, server.BffOptions);
            OnLoop(async () => { await misc.ReportAppActionAsync(SoldeTia.Bff.Model.Requests.AppAction.GarageVisited); return true; });
            Assert.True(GarageGoalDone());
        }
    }
}
