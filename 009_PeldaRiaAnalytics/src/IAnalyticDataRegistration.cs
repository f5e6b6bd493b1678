using PeldaRia.Analytics.Model;

namespace PeldaRia.Analytics
{
    /// <summary>
    /// Keeps the data shared by events: the user, the session, user properties and registered
    /// contexts.
    /// </summary>
    public interface IAnalyticDataRegistration
    {
        void RegisterUser(SubjectSetupData user);

        /// <summary>
        /// Forgets the user and starts a new session.
        /// </summary>
        void UnregisterUser();

        /// <summary>
        /// Pass true when the app goes to the background and false when it comes back.
        /// </summary>
        void UserSessionActivityChanged(bool appOnBackground);

        /// <summary>
        /// Starts and stops the check that ends an idle session.
        /// </summary>
        void StartChecking();

        void StopChecking();

        void UpdateUserProperties(AnalyticsSubscriptionType subscriptionType);

        /// <summary>
        /// Registers the context in place of any registered context of the same name.
        /// </summary>
        void RegisterContext(AnalyticContext context);

        void UnregisterContext(string contextName);
    }
}
