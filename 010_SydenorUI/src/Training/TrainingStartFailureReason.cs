/*
 * Reasons a training can fail to start, grouped by what was being fetched or checked: event,
 * workout, route, subscription, AR data, avatar, time sync and video generation. Fetch failures
 * split into network and service errors, and some also have a general one. Unknown is zero and so
 * the default.
 */
namespace Sydenor.UI.Training
{
    public enum TrainingStartFailureReason
    {
        Unknown,
        EventFetchNetworkError,
        EventFetchServiceError,
        EventRegistrationsClosed,
        EventNotEnterable,
        EventNotWatchable,
        EventOnlySmartTrainersAllowed,
        EventBikeToggleNetworkError,
        EventBikeToggleServiceError,
        WorkoutFetchNetworkError,
        WorkoutFetchServiceError,
        RouteFetchNetworkError,
        RouteFetchServiceError,
        RouteConsistencyCheck,
        RouteNotWatchable,
        SubscriptionFetchNetworkError,
        SubscriptionFetchServiceError,
        SubscriptionDeviceNotAllowed,
        SubscriptionExpired,
        SubscriptionReverseTrialNotValidActivity,
        SubscriptionReverseTrialNoMetersAvailable,
        ARDataFetchNetworkError,
        ARDataFetchServiceError,
        ARDataFetchGeneralError,
        AvatarFetchNetworkError,
        AvatarFetchServiceError,
        AvatarFetchGeneralError,
        TimeSynchronizationFailed,
        VideoGenerationNotSupported,
    }
}
