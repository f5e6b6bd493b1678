using System.Linq;
using Sydenor.Backend.Auth.Api;
using Sydenor.Http.Auth.Exceptions;
using Sydenor.Http.Core;
using Xunit;
using static Sydenor.Tests.Server.StandInServer;

namespace Sydenor.Tests.Server
{
    /// <summary>
    /// The app's sign-in (LoginManager and its token operations) against the backend stand-in.
    /// </summary>
    [Collection("EngineLoop")]
    public class SignInTests : System.IDisposable
    {
        private readonly StandInServer server = new StandInServer();

        public void Dispose() => server.Dispose();

        [Fact]
        public void ARiderSignsInWithThePasswordAndTheNextStartSignsInWithTheRememberedRefreshToken()
        {
            var anna = server.Host.State.AccountByEmail("anna@example.com");
            var login = server.NewLoginManager();

            Assert.True(OnLoop(() => login.CheckUserEmailAsync(anna.Email)));
            Assert.False(OnLoop(() => login.CheckUserEmailAsync("nobody@example.com")));
            OnLoop(() => login.LoginByPassword(anna.Email, anna.Password, rememberMe: true));
            Assert.Equal(anna.Uid, login.LoggedUserFirebaseUid);

            var nextStart = server.NewLoginManager();
            OnLoop(() => nextStart.LoginLastLoggedUser());

            Assert.Equal(anna.Uid, nextStart.LoggedUserFirebaseUid);
            Assert.Equal(2, server.Log.Count(line => line.Contains("POST /oauth/token -> 200")));
            // The renewed access token is the rider's at the server.
            var custom = OnLoop(() => new GetCustomTokenOperation().SendAsync(server.Requests, QueueId.Main));
            Assert.Equal(anna.Uid, server.Host.State.ByCustomToken(custom.Token).Uid);
        }

        [Fact]
        public void AWrongPasswordGivesTheInvalidCredentialsError()
        {
            var login = server.NewLoginManager();

            var error = Assert.Throws<OAuth2InvalidGrantException>(() => OnLoop(() => login.LoginByPassword("anna@example.com", "not-her-password", true)));

            Assert.Equal("INVALID_LOGIN_CREDENTIALS", error.Code);
            Assert.False(login.IsLogged);
        }
    }
}
