/*
 * Adds a required analytics id to a dialog action, so a dialog's CreateButton can recognize the
 * type and initialize the new button's analytics with that id.
 */
using System;
using Sydenor.UI.Sys.RemoteAnalytics.Model;
using PeldaRia.UI.Dialogs;

namespace Sydenor.UI.Common.Dialog.Marketing
{
    public class DialogActionWithAnalytics : DialogAction
    {
        public AnalyticsComponentButtonId AnalyticsButtonId { get; }
        
        public DialogActionWithAnalytics(string title, DialogActionStyle style, AnalyticsComponentButtonId analyticsButtonId, Action action) : base(title, style, action)
        {
            // Throws on a null id, so every instance carries one. For this reason, callers create
            // a plain DialogAction when no id exists.
            this.AnalyticsButtonId = analyticsButtonId ?? throw new ArgumentNullException("analyticsButtonId should not be null for DialogActionWithAnalytics");
        }
    }
}
