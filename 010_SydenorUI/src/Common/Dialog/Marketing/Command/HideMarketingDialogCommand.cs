/*
 * Command asking for a marketing dialog to be hidden; carries only the dialog and the optional
 * callback.
 */
using System;

namespace Sydenor.UI.Common.Dialog.Marketing.Command
{
    public class HideMarketingDialogCommand : BaseMarketingDialogCommand
    {
        public HideMarketingDialogCommand(MarketingDialogBase dialog, Action completed = null) : base(dialog, completed)
        {
        }
    }
}
