using JetBrains.Annotations;
using PeldaRia.Analytics.Model;

namespace PeldaRia.Analytics.Snowplow
{
    /// <summary>
    /// Keeps the shared event data in the Snowplow parts: the user in the subject, the session in
    /// the session manager, user properties and other contexts in the context factory.
    /// </summary>
    [UsedImplicitly]
    public class BasicAnalyticDataRegistration : IAnalyticDataRegistration
    {
        private const string UserPropertiesContextName = "user_properties";
        private const string SubscriptionTypeProperty = "subscription_type";

        private readonly ISnowplowContextFactory contextFactory;
        private readonly ISnowplowUserSubjectFactory subjectFactory;
        private readonly ISnowplowUserSessionManager sessionManager;
        private readonly IAnalyticContextPool contextPool;

        public BasicAnalyticDataRegistration(ISnowplowContextFactory contextFactory,
            ISnowplowUserSubjectFactory subjectFactory,
            ISnowplowUserSessionManager sessionManager,
            IAnalyticContextPool contextPool)
        {
            this.contextFactory = contextFactory;
            this.subjectFactory = subjectFactory;
            this.sessionManager = sessionManager;
            this.contextPool = contextPool;
        }

        public void RegisterUser(SubjectSetupData user)
        {
            subjectFactory.RegisterUser(user);
        }

        public void UnregisterUser()
        {
            // The new session comes first, so the empty subject follows a session the old user
            // never had.
            sessionManager.UnregisterUser();
            subjectFactory.UnregisterUser();
        }

        public void UserSessionActivityChanged(bool appOnBackground)
        {
            sessionManager.UserSessionActivityChanged(appOnBackground);
        }

        public void StartChecking()
        {
            sessionManager.StartChecking();
        }

        public void StopChecking()
        {
            sessionManager.StopChecking();
        }

        /// <summary>
        /// User properties travel as a context on every event.
        /// </summary>
        public void UpdateUserProperties(AnalyticsSubscriptionType subscriptionType)
        {
            var context = contextPool.Get();
            context.Name = UserPropertiesContextName;
            context.Version = "1-0-0";
            context.Parameters[SubscriptionTypeProperty] = new UserPropertyItem(subscriptionType.ToString());
            RegisterContext(context);
        }

        public void RegisterContext(AnalyticContext context)
        {
            contextFactory.UnregisterContext(context.Name);
            contextFactory.RegisterContext(context);
        }

        public void UnregisterContext(string contextName)
        {
            contextFactory.UnregisterContext(contextName);
        }
    }
}
