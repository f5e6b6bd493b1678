/*
 * Carries the newly built subscription, published by UserSubscriptionManager whenever a reload
 * yields an instance unequal to the previous one.
 */
using Sydenor.Backend.User.Subscription.Model;

namespace Sydenor.Backend.User.Subscription
{
    public sealed class UserSubscriptionUpdatedMessage
    {
        #region Properties

        public UserSubscription CurrentUserSubscription { get; }

        #endregion

        #region Constructors

        public UserSubscriptionUpdatedMessage(UserSubscription userSubscription)
        {
            this.CurrentUserSubscription = userSubscription;
        }

        #endregion
    }
}
