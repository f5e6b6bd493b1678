/*
 * Read-only data for a marketing dialog: title, message, an image URL, primary and secondary
 * MarketingButtonViewModel buttons, and the analytics id of its close button.
 */
using Sydenor.UI.Sys.RemoteAnalytics.Model;

namespace Sydenor.UI.Common.Dialog.Marketing
{
    public interface IMarketingDialogViewModel
    {
        string Title { get; }
        string Message { get; }
        
        string ImageUrl { get; }
        
        MarketingButtonViewModel PrimaryButton { get; }
        
        MarketingButtonViewModel SecondaryButton { get; }

        AnalyticsComponentButtonId CloseButtonAnalyticsId { get; }
    }
}
