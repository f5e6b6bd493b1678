namespace Sydenor.UI.Common.WaitingIndicator.Command
{
    /// <summary>
    /// A command to hide the wait indicator UI.
    /// </summary>
    public class HideWaitingIndicatorCommand : BaseWaitingIndicatorCommand
    {
        /// <summary>
        /// Hiding takes no completion callback.
        /// </summary>
        public HideWaitingIndicatorCommand() : base(null) {
        }
    }
}
