// Stand-in for Unity.Services.Authentication.AuthenticationService (Unity Authentication). The
// sign-in service is not rebuilt: there is none in this build, so a sign-in fails and the player
// stays signed out.
using System;
using System.Threading.Tasks;

namespace Unity.Services.Authentication
{
    public static class AuthenticationService
    {
        public static IAuthenticationService Instance { get; } = new NoAuthenticationService();

        private sealed class NoAuthenticationService : IAuthenticationService
        {
            public bool IsSignedIn => false;

            public string PlayerId => null;

            public Task SignInWithOpenIdConnectAsync(string idProviderName, string idToken)
            {
                return Task.FromException(new InvalidOperationException(
                    "Unity Authentication is not available in this build."));
            }

            public void SignOut(bool clearCredentials = false)
            {
            }

            public void ClearSessionToken()
            {
            }
        }
    }
}
