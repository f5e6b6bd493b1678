/*
 * Checks what a signed-in rider's app reads from and writes to the StandInServer. Sign-ins take
 * three forms: the started app with a custom token, a bare login manager, or tokens exchanged
 * directly. Content tests build a BffContentProvider on a BFF executor that carries one rider's
 * tokens, with a real clock, new caches and two nulls. Each test then checks one page or manager
 * result: a container's children, a deep link parsed back from a tile's action URL, or a URL
 * composed the same way the app composes it.
 */
using System.Threading;
using Caliburn.Micro;
using SoldeTia.Bff.Client;
using Sydenor.Backend.Career;
using Sydenor.Backend.Challenge.Content.Container;
using Sydenor.Backend.Http.DeepLink.Messages;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Exceptions;
using Sydenor.Backend.ContentProvider.Deeplink;
using Sydenor.Backend.Route.RouteCollection.Content.Container;
using Sydenor.Backend.User;
using Sydenor.Backend.Utils.DateTimeHelper;
using Xunit;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Route.Content;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Route;
using Sydenor.Tests.SydenorUI;
using System.Linq;
using static Sydenor.Tests.Server.StandInServer;

namespace Sydenor.Tests.Server
{
    /// <summary>
    /// The signed-in rider against the backend stand-in: the data the app loads after a sign-in,
    /// the profile the app changes, and what its pages read: a failed load, a route's video preview,
    /// a club challenge's tile, the rider's favourites' tile and a trophy's leaderboard.
    /// </summary>
    [Collection("EngineLoop")]
    public class SignedInUserTests : System.IDisposable
    {
        private readonly StandInServer server = new StandInServer();

        public void Dispose() => server.Dispose();

        [Fact]
        public void ASignInThroughTheAppsContainerEndsWithEveryMandatoryLoaderASuccess()
        {
            var anna = server.Host.State.AccountByEmail("anna@example.com");
            var login = server.StartApp();

            OnLoop(() => login.LoginByCustomToken(server.Host.State.IssueCustomToken(anna)));
            // Resolved from the app started above. The test takes a true result to mean that every
            // mandatory loader succeeded.
            var loaded = OnLoop(() => IoC.Get<UserContainer>().MandatoryDataInit(CancellationToken.None));

            Assert.True(loaded);
            // The career's overall experience must equal the seeded account's value, which shows
            // the career data was loaded from the server.
            Assert.Equal(anna.Experience, IoC.Get<CareerManager>().GetCareerInfo().ExperienceOverall);
        }

        [Fact]
        public void AProfileChangeTheAppSendsComesBackOnTheNextRead()
        {
            var ben = server.Host.State.AccountByEmail("ben@example.com");
            // This profile manager is handed to the login manager, so it is the one signed in and
            // the one that saves.
            var profiles = server.NewProfileManager();
            OnLoop(() => server.NewLoginManager(profiles).LoginByCustomToken(server.Host.State.IssueCustomToken(ben)));

            // The save is sent asynchronously, so the test waits for the server's log line of the
            // POST with status 200 before reading.
            profiles.Save(user => user.WithWeight(76.5).WithLanguage("de"));
            RunUntil(() => server.Logged("POST /users -> 200"));

            // A fresh profile manager makes the read come from the server, not from the saving
            // manager's copy.
            var next = OnLoop(() => server.NewProfileManager().GetUserAsync());
            Assert.Equal(76.5f, next.Weight);
            Assert.Equal("de", next.LanguageCode);
        }

        [Fact]
        public void AnUnknownCollectionIsAFailedLoadForTheCollectionScreen()
        {
            // Signs in at the token level only: the custom token is exchanged and set as the user
            // token, with no login manager.
            server.Tokens.SetUserToken(OnLoop(() => server.Tokens.ExchangeCustomToken(server.Host.State.IssueCustomToken(server.Host.State.AccountByEmail("ben@example.com")))));
            var content = new BffContentProvider(BffClientFactory.CreateContentClient(server.Bff, server.BffOptions), new RealDateTimeProvider(), server.NewCaches(), null, null);

            // An unknown collection slug must raise FailedToLoadContentException.
            Assert.Throws<FailedToLoadContentException>(() => OnLoop(() => content.GetContentContainerAsync(new CollectionDetailScreenAddress("no-such-collection", "Route"), true)));
        }

        [Fact]
        public void AVideoRoutesDetailPageHoldsThePreviewOfItsVideo()
        {
            // BffOf wraps the tokens of a fresh sign-in, so this provider reads as anna.
            var content = new BffContentProvider(BffClientFactory.CreateContentClient(server.BffOf(server.SignIn("anna@example.com").Tokens), server.BffOptions),
                new RealDateTimeProvider(), server.NewCaches(), null, null);

            // Route 2 is the seed's video route.
            var page = (ICompositeContentContainer)OnLoop(() => content.GetContentContainerAsync(new RouteDetailScreenAddress(2)));

            var preview = Assert.Single(page.Containers.OfType<DetailPageDataVideoContainer<VideoViewModel>>()).Data;
            // The single preview URL is the host's CdnUrl followed by the video's path.
            Assert.Equal(server.Host.Urls["CdnUrl"] + "videos/route-video.mp4", Assert.Single(preview.VideoUrls));
        }

        [Fact]
        public void AClubMembersClubChallengeTileOpensTheChallengesDetailScreen()
        {
            var content = new BffContentProvider(BffClientFactory.CreateContentClient(server.BffOf(server.SignIn("ben@example.com").Tokens), server.BffOptions),
                new RealDateTimeProvider(), server.NewCaches(), null, null);

            var tab = (ICompositeContentContainer)OnLoop(() => content.GetContentContainerAsync(new DashboardScreenAddress(DashboardScreenTab.ChallengesTab)));

            // Tiles sit one level down, inside the tab's composite containers, so SelectMany
            // flattens them; exactly one must be a club challenge tile.
            var tile = tab.Containers.OfType<ICompositeContentContainer>().SelectMany(c => c.Containers).OfType<ClubChallengeTileContainer>().Single().Data;
            Assert.True(tile.IsUserParticipating);
            // Parsing the tile's action URL as a club challenge deep link must give the seeded
            // challenge id.
            Assert.Equal("club-challenge-spring-cup", new ShowClubChallengeDeepLinkMessage(new System.Uri(tile.OnTileClickAction.ActionUrl)).ChallengeId);
        }

        [Fact]
        public void TheRoutesTabsFavouritesTileOpensTheRidersFavourites()
        {
            var content = new BffContentProvider(BffClientFactory.CreateContentClient(server.BffOf(server.SignIn("anna@example.com").Tokens), server.BffOptions),
                new RealDateTimeProvider(), server.NewCaches(), null, null);

            var tab = (ICompositeContentContainer)OnLoop(() => content.GetContentContainerAsync(new DashboardScreenAddress(DashboardScreenTab.RouteTab)));

            // The first route collection tile is the favourites tile. Its action URL parses back
            // into a go-to screen address.
            var tile = tab.Containers.OfType<ICompositeContentContainer>().SelectMany(c => c.Containers).OfType<RouteCollectionTileContainer>().First().Data;
            var page = (IScreenAddress)new GoToAddressDeeplinkMessage(new System.Uri(tile.OnTileClickAction.ActionUrl)).Address;
            // The favourites slug is the rider's uid followed by "-favourite".
            Assert.Equal(("Favourites", ScreenType.CollectionDetailScreen, "uid-anna-kovac-favourite"), (tile.Name, page.ScreenType, page.GetParameter("collection-slug")));
            // The address from the tile must load as a page itself.
            Assert.NotNull(OnLoop(() => content.GetContentContainerAsync(page)));
        }

        [Fact]
        public void ATrophysLeaderboardIsTheSegmentsLeaderboardOnTheRidersPortal()
        {
            var bff = server.BffOf(server.SignIn("anna@example.com").Tokens);
            // The route manager gets anna's uid, a routes client on her tokens and a fake video
            // manager.
            var routes = new RouteManager(server.Host.State.AccountByEmail("anna@example.com").Uid, BffClientFactory.CreateRoutesClient(bff, server.BffOptions),
                Fake.Of<IRouteVideoManager>(), server.Requests, new RealDateTimeProvider(), server.NewCaches());

            // Both filters are null; the test picks the trophy by its segment id.
            var trophy = OnLoop(() => routes.GetRouteSegmentTrophiesAsync(null, null)).Single(t => t.Segment.Id == "segment-dam-sprint");

            var portal = new RidersPortalUrlComposer(server.Requests, server.Tokens);
            // The trophy's leaderboard action must match the public segment leaderboard URL that
            // the portal composer builds for 1 and the segment id.
            Assert.Equal(portal.GetPublicUrl(RidersPortalAuthUrl.SegmentLeaderboard.ToPublic(), 1, "segment-dam-sprint").ToString(), trophy.LeaderboardUrl.ActionUrl);
        }
    }
}
