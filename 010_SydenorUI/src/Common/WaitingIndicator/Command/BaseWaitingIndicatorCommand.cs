using System;
using Sydenor.Backend.Sys.AppCommand;

namespace Sydenor.UI.Common.WaitingIndicator.Command
{
    /// <summary>
    /// Base class for all waiting indicator commands.
    /// </summary>  
    public abstract class BaseWaitingIndicatorCommand : IAppCommand
    {
        /// <summary>
        /// Callback for when the command has been handled; may be null.
        /// </summary>
        public Action Completed { get; }

        protected BaseWaitingIndicatorCommand(Action completed = null)
        {
            Completed = completed;
        }
    }
}
