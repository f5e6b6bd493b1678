/*
 * Turns marketing dialog commands into generic dialog commands and sends them back through the
 * command dispatcher. Showing fills the dialog from the view model, wires its buttons and cancel
 * action, then dispatches a ShowDialogCommand; hiding dispatches a HideDialogCommand for the same
 * dialog.
 */
using System;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Sys.AppCommand.Exception;
using Sydenor.UI.Common.Dialog.Command;
using Sydenor.UI.Sys.AppCommand;

namespace Sydenor.UI.Common.Dialog.Marketing.Command
{
    public class ToggleMarketingDialogCommandProcessor : AppCommandProcessorBase<BaseMarketingDialogCommand>
    {
        private readonly IAppCommandDispatcher commandDispatcher;
        
        public ToggleMarketingDialogCommandProcessor(IAppCommandDispatcher commandDispatcher)
        {
            // A dispatcher is required because both operations work only by dispatching further
            // commands.
            this.commandDispatcher = commandDispatcher ?? throw new ArgumentNullException(nameof(commandDispatcher));
        }

        public override void Process(BaseMarketingDialogCommand command)
        {
            switch (command)
            {
                case ShowMarketingDialogCommand showDialogCommand:
                    ShowMarketingDialog(showDialogCommand);
                    break;
                case HideMarketingDialogCommand hideDialogCommand:
                    HideMarketingDialog(hideDialogCommand);
                    break;
                default:
                    throw new AppCommandNotSupportedException(command, this);
            }
        }

        private void ShowMarketingDialog(ShowMarketingDialogCommand showDialogCommand)
        {
            var dialog = showDialogCommand.Dialog;
            dialog.SetData(showDialogCommand.ViewModel);
            dialog.PrimaryButton = showDialogCommand.PrimaryAction;
            dialog.SecondaryButton = showDialogCommand.SecondaryAction;
            // Cancelling dispatches the hide before running CloseAction. The hide passes no
            // completion callback.
            dialog.CancelAction = () =>
            {
	            commandDispatcher.Dispatch(new HideDialogCommand(dialog));
	            showDialogCommand.CloseAction?.Invoke();
            };
            
            // The command's Completed is read only when the show completes, and is skipped if it
            // is null.
            commandDispatcher.Dispatch(new ShowDialogCommand(dialog, () => showDialogCommand.Completed?.Invoke()));
        }
        
        private void HideMarketingDialog(HideMarketingDialogCommand hideDialogCommand)
        {
            commandDispatcher.Dispatch(new HideDialogCommand(hideDialogCommand.Dialog));
        }
    }
}
