/*
 * Command asking for the given dialog to be shown on the top screen.
 */
using System;
using PeldaRia.UI;

namespace Sydenor.UI.Common.Dialog.Command
{
    public class ShowDialogCommand : DialogCommand
    {
        public ShowDialogCommand(UIView dialog, Action completed = null) : base(dialog, completed)
        {
        }
    }
}
