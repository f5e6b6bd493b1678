/*
 * Signs in several seeded riders on one StandInServer and checks through the app's managers that
 * what one rider does is seen by another or by the server. Each helper call to Bff signs in anew
 * and gives a fresh executor, so managers built from it each hold their own session. Managers are
 * built by hand with real clocks, new caches and fakes or nulls for whatever the test does not
 * use. Results are read back through other managers, BFF clients or the server's request log.
 * OnLoop wraps calls that return no value in lambdas that return 0.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Client.Model.Exceptions;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Career;
using Sydenor.Backend.Coins;
using Sydenor.Backend.Device;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Event;
using Sydenor.Backend.Friend;
using Sydenor.Backend.Friend.Content;
using Sydenor.Backend.Friend.Content.Container;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Http.Bff;
using Sydenor.Backend.Http.DeepLink.Messages;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.AccountPortal;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Http.UrlProvider.SydenorCom;
using Sydenor.Backend.Auth.AuthService;
using Sydenor.UI.Sys.UserDeepLink;
using Sydenor.UI.Sys.UserDeepLink.MessageResolvers;
using IHttpRequestManager = Sydenor.Http.IHttpRequestManager;
using Sydenor.Backend.QuestLog.Actions;
using Sydenor.Backend.Social;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.Social.Club;
using Sydenor.Backend.Social.Util;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.UserStatus;
using Sydenor.Backend.UserStatus.Model;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Tests.SydenorUI;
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

        /// <summary>
        /// Every call signs the rider in again, so a test that calls it twice for one rider gets
        /// two executors.
        /// </summary>
        private BffHttpExecutor Bff(string email) => server.BffOf(server.SignIn(email).Tokens);

        private string Uid(string email) => server.Host.State.AccountByEmail(email).Uid;

        /// <summary>
        /// Builds a SocialManager with its own EventAggregator, a CareerManager that has only the
        /// uid, and a null last argument.
        /// </summary>
        private SocialManager Social(BffHttpExecutor bff, string email) =>
            new SocialManager(BffClientFactory.CreateSocialClient(bff, server.BffOptions), server.NewProfileManager(bff), new CareerManager(Uid(email), null, null), new EventAggregator(), null);

        [Fact]
        public void TheFriendsOverviewCountsAndShowsTheFriendsByTheirOnlineState()
        {
            var benStatus = new UserStatusManager(BffClientFactory.CreateUserClient(Bff("ben@example.com"), server.BffOptions));
            // Ben enters a ride on route "1". The lambda returns 0 only so that OnLoop has a
            // result to hand back.
            OnLoop(async () => { await benStatus.EnterActivityAsync(UserStatusType.Ride, "1"); return 0; });
            // The overview is read from Cara's session, so Ben's state is seen from another rider.
            var content = new BffContentProvider(BffClientFactory.CreateContentClient(Bff("cara@example.com"), server.BffOptions), new RealDateTimeProvider(), server.NewCaches(), null, null);

            var page = (ICompositeContentContainer)OnLoop(() => content.GetContentContainerAsync(new FriendsOverviewScreenAddress()));

            // The containers come in order: header, online friends, offline friends. The counts
            // must be 1 online and 0 offline.
            var header = Assert.IsType<DetailPageHeaderContainer<FriendsHeaderViewModel>>(page.Containers[0]).Data;
            Assert.Equal((1, 0), (header.OnlineFriendsCount, header.OfflineFriendsCount));
            var online = Assert.Single(((ICompositeContentContainer)page.Containers[1]).Containers.Cast<FriendTileContainer>());
            var friend = ((FriendViewModel)online.ViewModel).Data;
            // The route id sent as the string "1" comes back as the integer 1, together with the
            // InTraining state.
            Assert.Equal(("ben", UserOnlineState.InTraining, (int?)1), (friend.UserName, friend.OnlineState.State, friend.OnlineState.RouteId));
            // The offline container is empty, which matches the offline count of 0.
            Assert.Empty(((ICompositeContentContainer)page.Containers[2]).Containers);
        }

        [Fact]
        public void AClubMembersRequestToJoinAnotherClubIsRefusedWithTheLeaveAndJoinCode()
        {
            var anna = Social(Bff("anna@example.com"), "anna@example.com");

            // Anna joins one club first, so the next request is made as a member.
            OnLoop(() => anna.JoinClubAsync("club-harbour-riders"));

            // In a club, a request to join another is refused with the code the leave-and-join dialog answers.
            var refusal = Assert.Throws<SocialException>(() => OnLoop(() => anna.JoinGroupRequestAsync("club-peak-climbers")));
            Assert.Equal(GroupPermissionDenialReason.AlreadyMemberOfAnotherGroup, refusal.ErrorType);
        }

        /// <summary>
        /// Loads the rider's profile before building the EventManager, which takes the profile
        /// manager.
        /// </summary>
        private EventManager Events(string email)
        {
            var bff = Bff(email);
            var profiles = server.NewProfileManager(bff);
            OnLoop(() => profiles.GetUserAsync());
            return new EventManager(profiles, BffClientFactory.CreateEventsClient(bff, server.BffOptions), server.Requests, new RealDateTimeProvider(), server.NewCaches());
        }

        [Fact]
        public void ARegistrationDropsTheStartListTheAppHadCached()
        {
            var events = Events("anna@example.com");
            var race = server.Host.State.Events.Single(e => e.Title == "Highland hill race").Id;
            // Each call reads the start list through the same manager and looks for anna's uid.
            bool Listed() => OnLoop(() => events.GetStartListAsync(race)).Any(r => r.FirebaseUid == Uid("anna@example.com"));

            Assert.False(Listed());
            Assert.True(OnLoop(() => events.RegisterAsync(race)).IsUserRegistered);
            // The same manager must now list her, so the start list it read before the
            // registration is not returned again.
            Assert.True(Listed());
        }

        [Fact]
        public void ARegisteredEventIsInTheCalendarsUpcomingDays()
        {
            var calendar = new Sydenor.Backend.TrainingCalendar.TrainingCalendarManager(BffClientFactory.CreateTrainingCalendarClient(Bff("ben@example.com"), server.BffOptions));
            var race = server.Host.State.Events.Single(e => e.Title == "Highland hill race").Id;

            // Ben registers for nothing in this test, so the event in his calendar comes from the
            // seeded state.
            var items = OnLoop(() => calendar.GetUpcomingDays()).SelectMany(d => d.Items);
            Assert.Contains(items, i => i is Sydenor.Backend.Event.Model.EventTileViewModel e && e.EventId == race);
        }

        [Fact]
        public void AWrongPassphraseIsRefusedWithTheCodeTheEventButtonsTellAsAWrongPassword()
        {
            var events = Events("ben@example.com");
            var ride = server.Host.State.Events.Single(e => e.Title == "Lakeside social ride").Id;

            // The wrong passphrase is refused with code "401". The correct one then succeeds on
            // the same manager, so a refusal does not block a retry.
            var refusal = Assert.Throws<BffApiErrorException>(() => OnLoop(() => events.RegisterAsync(ride, "lake")));
            Assert.Equal("401", refusal.Error.Code);
            Assert.True(OnLoop(() => events.RegisterAsync(ride, "lakeside")).IsUserRegistered);
        }

        [Fact]
        public void AGaragePurchaseOwnsThePartAndARefusedOneKeepsTheBalance()
        {
            var coins = new CoinsManager(BffClientFactory.CreateWalletClient(Bff("anna@example.com"), server.BffOptions));
            // Each call builds a new AvatarInfoManager with new caches, so ownership is read from
            // the server every time.
            bool OwnsJersey() => OnLoop(() => new PartDetailData { Id = "117", Category = "jersey" }.UserOwnsPart(new AvatarInfoManager(
                BffClientFactory.CreateAvatarClient(Bff("anna@example.com"), server.BffOptions), new RealDateTimeProvider(), Uid("anna@example.com"), server.NewCaches())));
            Assert.False(OwnsJersey());

            // Part 117 is charged first, then preset 20.
            var (afterPart, partRefused) = OnLoop(() => coins.ChargePartAsync("117"));
            var (afterPreset, presetRefused) = OnLoop(() => coins.ChargePresetAsync("20"));

            Assert.Null(partRefused);
            Assert.True(OwnsJersey());
            // Equal balances after both charges show that the preset charge left the balance as it
            // was.
            Assert.Equal(afterPart, afterPreset);
        }

        [Fact]
        public void AGarageCategoryListsThePartsOfTheAvatarsGenderOnly()
        {
            var avatars = BffClientFactory.CreateAvatarClient(Bff("anna@example.com"), server.BffOptions);
            var garage = new UserAvatarManager(new AvatarInfoManager(avatars, new RealDateTimeProvider(), Uid("anna@example.com"), server.NewCaches()),
                new AvatarPartsManager(avatars, new RealDateTimeProvider(), server.NewCaches()), new EventAggregator(), Fake.Of<IAssetInstanceManager>(), Fake.Of<IUserSettingsManager>());

            // Only these two jerseys, in this order, are listed for anna's avatar.
            Assert.Equal(new[] { "Team jersey", "Grey jersey" }, OnLoop(() => garage.GetUserCategoryPartsAsync("jersey")).Select(p => p.Title));
        }

        [Fact]
        public void AnAppActionIsReportedOnceTheRidersSettingsAreLoadedAndOnlyOnce()
        {
            var bff = Bff("anna@example.com");
            // Both fake settings methods work on this one object: SaveRemoteSettingsIf applies the
            // passed predicate to it and returns the predicate's result.
            var settings = new UserSettingsDataRemote();
            var reporter = new QuestLogActionReporter(BffClientFactory.CreateMiscClient(bff, server.BffOptions),
                Fake.Of<IUserSettingsManager>(("GetRemoteSettings", _ => settings), ("SaveRemoteSettingsIf", args => ((Func<UserSettingsDataRemote, bool>)args[0])(settings))),
                server.Cancellation, Fake.Of<IDeviceAdapter>(("GetDevices", _ => new BaseDevice[0])));
            var quests = BffClientFactory.CreateQuestsClient(bff, server.BffOptions);
            bool TrainerGoalDone() => OnLoop(() => quests.GetQuestsAsync()).Single(q => q.Id == "quest-getting-social")
                .Goals.Single(g => g.DeepLinkUrl == "com.sydenor://go-to?path=PairedDevices").IsCompleted;

            // A report made before the mandatory data is loaded does not complete the goal yet.
            OnLoop(async () => { await reporter.ReportAsync(AppAction.ConnectTrainer); return 0; });
            Assert.False(TrainerGoalDone());
            // The loaded message lets the held report go out; RunUntil waits until the quest goal
            // shows it completed.
            reporter.Handle(new UserMandatoryDataLoadedMessage(true));
            RunUntil(TrainerGoalDone);
            // A second report of the same action. The single matching POST in the log proves it
            // was not sent again.
            OnLoop(async () => { await reporter.ReportAsync(AppAction.ConnectTrainer); return 0; });

            Assert.Single(server.Log, line => line.Contains("POST /misc/app-actions/trainerConnected"));
            reporter.Dispose();
        }

        [Fact]
        public void TheRidersPortalLinkReportsItsQuestAction()
        {
            var reporter = new QuestLogActionReporter(BffClientFactory.CreateMiscClient(Bff("anna@example.com"), server.BffOptions),
                Fake.Of<IUserSettingsManager>(("GetRemoteSettings", _ => new UserSettingsDataRemote())), server.Cancellation, Fake.Of<IDeviceAdapter>(("GetDevices", _ => new BaseDevice[0])));
            // The reporter is marked loaded first, so the portal report is sent at once.
            reporter.Handle(new UserMandatoryDataLoadedMessage(true));
            IDeeplinkMessageResolver resolver = new ShowRidersPortalResolver(new SydenorUrlProvider(new SydenorComUrlComposer(),
                new RidersPortalUrlComposer(Fake.Of<IHttpRequestManager>(), Fake.Of<IOAuthTokenProvider>()), new AccountPortalUrlComposer(Fake.Of<IHttpRequestManager>(), Fake.Of<IOAuthTokenProvider>())), reporter);

            // Resolve is synchronous and is wrapped to return Task.FromResult(0) so that it runs
            // through OnLoop.
            OnLoop(() => { resolver.Resolve(new ShowRidersPortalDeepLinkMessage(new Uri("com.sydenor://show-riders-portal"))); return Task.FromResult(0); });

            // Waits for the server to log the portal action's POST with status 204.
            RunUntil(() => server.Logged("POST /misc/app-actions/ridersPortalOpened -> 204"));
            reporter.Dispose();
        }
    }
}
