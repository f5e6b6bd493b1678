/*
 * Reports login outcomes to analytics: success sends the auth type with the user profile, failure
 * sends the auth type with a reason.
 */
using System.Threading.Tasks;
using Sydenor.Backend.Auth.Model;
using Sydenor.Backend.User.Model;

namespace Sydenor.Backend.Auth.Analytics
{
    public interface ILoginAnalyticsEventManager
    {
        Task SendLoginSucceededAsync(AuthType authType, IUserProfile userData);
        
        Task SendLoginFailedAsync(AuthType authType, string reason);
    }
}
