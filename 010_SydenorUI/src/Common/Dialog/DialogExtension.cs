/*
 * Shows or hides a dialog by dispatching show and hide commands through the app command
 * dispatcher, rather than calling the overlay view directly.
 */
using Sydenor.UI.Common.Dialog.Command;

namespace Sydenor.UI.Common.Dialog
{
    public static class DialogExtension
    {
        public static void ShowDialog(this Design3Dialog me)
        {
            UIController.Instance.AppCommandDispatcher.Dispatch(new ShowDialogCommand(me));
        }
        
        public static void HideDialog(this Design3Dialog me)
        {
            UIController.Instance.AppCommandDispatcher.Dispatch(new HideDialogCommand(me));
        }
    }
}
