/*
 * Holds one dialog button: its label, its style and an optional URI and analytics id, both null by
 * default. A null analytics id makes the dialogs create a plain DialogAction instead of one with
 * analytics.
 */
using System;
using Sydenor.UI.Sys.RemoteAnalytics.Model;
using PeldaRia.UI.Dialogs;

namespace Sydenor.UI.Common.Dialog.Marketing
{
    public class MarketingButtonViewModel
    {
        public string Title { get; }
        public DialogActionStyle ActionStyle { get; }
        public Uri ActionUri { get; }
        public AnalyticsComponentButtonId AnalyticsId { get; }
        
        public MarketingButtonViewModel(string title, DialogActionStyle style, Uri actionUri = null,
            AnalyticsComponentButtonId analyticId = null)
        {
            this.Title = title;
            this.ActionStyle = style;
            this.ActionUri = actionUri;
            this.AnalyticsId = analyticId;
        }
    }
}
