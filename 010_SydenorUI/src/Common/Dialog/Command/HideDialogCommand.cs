/*
 * Command asking for the given dialog to be hidden on the top screen.
 */
using System;
using PeldaRia.UI;

namespace Sydenor.UI.Common.Dialog.Command
{
    public class HideDialogCommand : DialogCommand
    {
        public HideDialogCommand(UIView dialog, Action completed = null) : base(dialog, completed)
        {
        }
    }
}
