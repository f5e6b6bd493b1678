/*
 * Forwards user, session and subscription changes to the analytics data registration, both from
 * direct calls and from the event-aggregator messages it handles. A refreshed user is registered
 * again, and a subscription update becomes an analytics subscription category. The training state
 * turns checking off while a training runs and back on when it finishes.
 */
using Caliburn.Micro;
using JetBrains.Annotations;
using PeldaRia.Analytics;
using PeldaRia.Analytics.Model;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Message;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.Subscription;
using Sydenor.Backend.User.Subscription.Model;

namespace Sydenor.Backend.AnalyticsNew.Common
{
    [UsedImplicitly]
    public class BasicSydenorAnalyticDataRegistration : EventAggregatorSubscriber, ISydenorAnalyticDataRegistration,
        IHandle<UserSubscriptionUpdatedMessage>, IHandle<UserRefreshedMessage>, IHandle<TrainingStateChangedMessage>
    {
        private readonly IAnalyticDataRegistration analyticDataRegistration;

        public BasicSydenorAnalyticDataRegistration(IAnalyticDataRegistration analyticDataRegistration)
            : base(null, true)
        {
            this.analyticDataRegistration = analyticDataRegistration;
        }

        public void RegisterUser(IUserProfile user)
        {
            // Only the Firebase UID and the language code are passed to analytics.
            analyticDataRegistration.RegisterUser(
                new SubjectSetupData
                {
                    FirebaseUid = user.FirebaseUid,
                    LanguageCode = user.LanguageCode
                }
            );
        }
        
        public void UnregisterUser()
        {
            analyticDataRegistration.UnregisterUser();
        }

        public void UserSessionActivityChanged(bool appOnBackground)
        {
            analyticDataRegistration.UserSessionActivityChanged(appOnBackground);
        }

        public void Handle(UserSubscriptionUpdatedMessage message)
        {
            UpdateSubscription(message?.CurrentUserSubscription);
        }

        public void Handle(UserRefreshedMessage message)
        {
            // Each refresh registers the user again, so analytics receives the current UID and
            // language.
            RegisterUser(message.User);
        }

        public void Handle(TrainingStateChangedMessage message)
        {
            TrainingStateChanged(message.State);
        }
        
        private void TrainingStateChanged(TrainingState messageState)
        {
            // Only Running and Finished act; any other state leaves checking as it is.
            switch (messageState)
            {
                case TrainingState.Running:
                    analyticDataRegistration.StopChecking();
                    break;
                case TrainingState.Finished:
                    analyticDataRegistration.StartChecking();
                    break;
            }
        }
        
        private void UpdateSubscription(UserSubscription us)
        {
            // The category comes from ToAnalyticsSubscriptionType, where the first matching state
            // wins.
            analyticDataRegistration.UpdateUserProperties(us.ToAnalyticsSubscriptionType());
        }
    }
}
