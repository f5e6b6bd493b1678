/*
 * Checks the app's LoginManager against a StandInServer created for each test: a password sign-in
 * that a later start repeats from the remembered refresh token, and a refused password.
 */
using Sydenor.Http.Auth.Exceptions;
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

            // The email must be reported as known before the password sign-in.
            Assert.True(OnLoop(() => login.CheckUserEmailAsync(anna.Email)));
            // rememberMe: true stores the refresh token that the next start relies on.
            OnLoop(() => login.LoginByPassword(anna.Email, anna.Password, rememberMe: true));
            Assert.Equal(anna.Uid, login.LoggedUserFirebaseUid);

            // A second login manager stands for the next app start and signs in without a
            // password, using what the first one remembered.
            var nextStart = server.NewLoginManager();
            OnLoop(() => nextStart.LoginLastLoggedUser());

            Assert.Equal(anna.Uid, nextStart.LoggedUserFirebaseUid);
        }

        [Fact]
        public void AWrongPasswordGivesTheInvalidCredentialsError()
        {
            var login = server.NewLoginManager();

            var error = Assert.Throws<OAuth2InvalidGrantException>(() => OnLoop(() => login.LoginByPassword("anna@example.com", "not-her-password", true)));

            // The refusal carries the error code INVALID_LOGIN_CREDENTIALS, and the manager stays
            // signed out.
            Assert.Equal("INVALID_LOGIN_CREDENTIALS", error.Code);
            Assert.False(login.IsLogged);
        }
    }
}
