/*
 * Summarises a subscription as flags for availability, trial, paused and yearly, plus the seconds
 * left before it expires.
 */
namespace SoldeTia.Bff.Model.Response.Subscription
{
    public class UserSubscriptionOverviewContractData
    {
        public bool HasAvailableSubscription { get; set; }
        public bool IsTrial { get; set; }
        public bool IsPaused { get; set; }
        public int ExpiresInSeconds { get; set; }
        public bool IsYearly { get; set; }
    }
}
