// Stand-in for Unity.Services.Authentication.IAuthenticationService (Unity Authentication): the
// player's sign-in to Unity's cloud.
using System.Threading.Tasks;

namespace Unity.Services.Authentication
{
    public interface IAuthenticationService
    {
        bool IsSignedIn { get; }

        string PlayerId { get; }

        Task SignInWithOpenIdConnectAsync(string idProviderName, string idToken);

        void SignOut(bool clearCredentials = false);

        void ClearSessionToken();
    }
}
