/*
 * Names subscription states; members take default ordinals, so Free is zero and reordering changes
 * stored numbers.
 */
namespace PeldaRia.Analytics.Model;

public enum AnalyticsSubscriptionType
{
    Free,
    Trial,
    Premium,
    Expired,
    Cancelled,
    Paused,
    Unknown,
    Valid,
    ActiveTrial,
    ExpiredSubscription,
    ExpiredTrial,
    NotPurchased
}
