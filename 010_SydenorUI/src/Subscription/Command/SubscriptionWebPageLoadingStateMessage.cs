/*
 * Immutable message telling listeners whether the subscription web page is loading.
 */
namespace Sydenor.UI.Subscription.Command
{
    public class SubscriptionWebPageLoadingStateMessage
    {
        public bool IsLoading { get; }

        public SubscriptionWebPageLoadingStateMessage(bool isLoading)
        {
            IsLoading = isLoading;
        }
    }
}
