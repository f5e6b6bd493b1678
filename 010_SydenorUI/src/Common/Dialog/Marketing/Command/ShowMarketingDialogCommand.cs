/*
 * Command asking for a marketing dialog to be shown. Besides the dialog, it carries the view model
 * to fill it, handlers for the primary and secondary buttons, a completion callback and an extra
 * callback run after the dialog is cancelled. Every callback is optional.
 */
using System;

namespace Sydenor.UI.Common.Dialog.Marketing.Command
{
    public class ShowMarketingDialogCommand : BaseMarketingDialogCommand
    {
        public IMarketingDialogViewModel ViewModel { get; }

        public Action<MarketingDialogBase> PrimaryAction { get; }
        
        public Action<MarketingDialogBase> SecondaryAction { get; }
        
        public Action CloseAction { get; }

        public ShowMarketingDialogCommand(MarketingDialogBase dialog, IMarketingDialogViewModel viewModel, Action<MarketingDialogBase> primaryAction = null, 
            Action<MarketingDialogBase> secondaryAction = null, Action completed = null, Action closeAction = null) : base(dialog, completed)
        {
            ViewModel = viewModel;
            PrimaryAction = primaryAction;
            SecondaryAction = secondaryAction;
            CloseAction = closeAction;
        }
    }
}
