using System.Threading;
using Caliburn.Micro;
using SoldeTia.Bff.Client;
using Sydenor.Backend.Career;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Exceptions;
using Sydenor.Backend.User;
using Sydenor.Backend.Utils.DateTimeHelper;
using Xunit;
using static Sydenor.Tests.Server.StandInServer;

namespace Sydenor.Tests.Server
{
    /// <summary>
    /// The signed-in rider against the backend stand-in: the data the app loads after a sign-in,
    /// and the profile the app changes.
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
            var loaded = OnLoop(() => IoC.Get<UserContainer>().MandatoryDataInit(CancellationToken.None));

            Assert.True(loaded);
            Assert.Equal(anna.Experience, IoC.Get<CareerManager>().GetCareerInfo().ExperienceOverall);
            Assert.False(server.Logged("(not served)"));
        }

        [Fact]
        public void AProfileChangeTheAppSendsComesBackOnTheNextRead()
        {
            var ben = server.Host.State.AccountByEmail("ben@example.com");
            var profiles = server.NewProfileManager();
            OnLoop(() => server.NewLoginManager(profiles).LoginByCustomToken(server.Host.State.IssueCustomToken(ben)));

            profiles.Save(user => user.WithWeight(76.5).WithLanguage("de"));
            RunUntil(() => server.Logged("POST /users -> 200"));

            var next = OnLoop(() => server.NewProfileManager().GetUserAsync());
            Assert.Equal(76.5f, next.Weight);
            Assert.Equal("de", next.LanguageCode);
        }

        [Fact]
        public void AnUnknownCollectionIsAFailedLoadForTheCollectionScreen()
        {
            server.Tokens.SetUserToken(OnLoop(() => server.Tokens.ExchangeCustomToken(server.Host.State.IssueCustomToken(server.Host.State.AccountByEmail("ben@example.com")))));
            var content = new BffContentProvider(BffClientFactory.CreateContentClient(server.Bff, server.BffOptions), new RealDateTimeProvider(), server.NewCaches(), null, null);

            Assert.Throws<FailedToLoadContentException>(() => OnLoop(() => content.GetContentContainerAsync(new CollectionDetailScreenAddress("no-such-collection", "Route"), true)));
        }
    }
}
