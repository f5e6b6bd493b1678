/*
 * Empty marker command asking for subscription options to be shown.
 */
using Sydenor.Backend.Sys.AppCommand;

namespace Sydenor.UI.Subscription.Command
{
    public class ShowSubscriptionCommand : IAppCommand
    {
    }
}
