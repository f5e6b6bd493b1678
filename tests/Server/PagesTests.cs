using System;
using System.Linq;
using SoldeTia.Bff.Client;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Content;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Tests.SydenorUI;
using Xunit;
using static Sydenor.Tests.Server.StandInServer;

namespace Sydenor.Tests.Server
{
    /// <summary>
    /// What the app's pages read from the backend stand-in, through the app's own managers: a
    /// route's video preview and a trophy's leaderboard.
    /// </summary>
    [Collection("EngineLoop")]
    public class PagesTests : IDisposable
    {
        private readonly StandInServer server = new StandInServer();

        public void Dispose() => server.Dispose();

        [Fact]
        public void AVideoRoutesDetailPageHoldsThePreviewOfItsVideo()
        {
            var content = new BffContentProvider(BffClientFactory.CreateContentClient(server.BffOf(server.SignIn("anna@example.com").Tokens), server.BffOptions),
                new RealDateTimeProvider(), server.NewCaches(), null, null);

            var page = (ICompositeContentContainer)OnLoop(() => content.GetContentContainerAsync(new RouteDetailScreenAddress(2)));

            var preview = Assert.Single(page.Containers.OfType<DetailPageDataVideoContainer<VideoViewModel>>()).Data;
            Assert.Equal(server.Host.Urls["CdnUrl"] + "videos/route-video.mp4", Assert.Single(preview.VideoUrls));
        }

        [Fact]
        public void ATrophysLeaderboardIsTheSegmentsLeaderboardOnTheRidersPortal()
        {
            var bff = server.BffOf(server.SignIn("anna@example.com").Tokens);
            var routes = new RouteManager(server.Host.State.AccountByEmail("anna@example.com").Uid, BffClientFactory.CreateRoutesClient(bff, server.BffOptions),
                Fake.Of<IRouteVideoManager>(), server.Requests, new RealDateTimeProvider(), server.NewCaches());

            var trophy = OnLoop(() => routes.GetRouteSegmentTrophiesAsync(null, null)).Single(t => t.Segment.Id == "segment-dam-sprint");

            var portal = new RidersPortalUrlComposer(server.Requests, server.Tokens);
            Assert.Equal(portal.GetPublicUrl(RidersPortalAuthUrl.SegmentLeaderboard.ToPublic(), 1, "segment-dam-sprint").ToString(), trophy.LeaderboardUrl.ActionUrl);
        }
    }
}
