using System;
using UnityEngine.Events;

namespace Sydenor.UI.Common.WaitingIndicator.Command
{
    /// <summary>
    /// A command to show the wait indicator UI.
    /// </summary>
    public class ShowWaitingIndicatorCommand : BaseWaitingIndicatorCommand
    {
        /// <summary>
        /// If this action is set, a cancel button will be shown. Tapping this button will invoke the action.
        /// </summary> 
        public UnityAction CancelAction { get; }
        
        public string ProgressLabelText { get; }

        public ShowWaitingIndicatorCommand(UnityAction cancelAction = null, string progressLabelText = null, Action completed = null) : base(completed)
        {
            CancelAction = cancelAction;
            // Null becomes empty so consumers need no null check.
            ProgressLabelText = progressLabelText ?? string.Empty;
        }
    }
}
