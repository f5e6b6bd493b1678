/*
 * Declares analytics hooks to register a user profile, unregister it, and report background state
 * changes.
 */
using Sydenor.Backend.User.Model;

namespace Sydenor.Backend.AnalyticsNew
{
    public interface ISydenorAnalyticDataRegistration
    {
        public void RegisterUser(IUserProfile user);

        public void UnregisterUser();

        public void UserSessionActivityChanged(bool appOnBackground);
    }
}
