/*
 * Base for commands that carry a dialog view to show or hide, plus an optional callback for when
 * the operation completes.
 */
using System;
using Sydenor.Backend.Sys.AppCommand;
using PeldaRia.UI;

namespace Sydenor.UI.Common.Dialog.Command
{
    public abstract class DialogCommand : IAppCommand
    {
        public UIView Dialog { get; }
        
        public Action Completed { get; }

        protected DialogCommand(UIView dialog, Action completed = null)
        {
            Dialog = dialog;
            Completed = completed;
        }
    }
}
