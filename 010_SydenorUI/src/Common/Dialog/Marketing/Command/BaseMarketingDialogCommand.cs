/*
 * Base for commands that carry a marketing dialog, plus an optional callback to run when the
 * operation completes.
 */
using System;
using Sydenor.Backend.Sys.AppCommand;

namespace Sydenor.UI.Common.Dialog.Marketing.Command
{
    public abstract class BaseMarketingDialogCommand : IAppCommand
    {
        public MarketingDialogBase Dialog { get; }
        
        public Action Completed { get; }
        
        protected BaseMarketingDialogCommand(MarketingDialogBase dialog, Action completed = null)
        {
            Dialog = dialog;
            Completed = completed;
        }
    }
}
