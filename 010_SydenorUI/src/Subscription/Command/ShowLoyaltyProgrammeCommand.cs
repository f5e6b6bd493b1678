/*
 * Empty marker command asking for the loyalty programme to be shown.
 */
using Sydenor.Backend.Sys.AppCommand;

namespace Sydenor.UI.Subscription.Command
{
    public class ShowLoyaltyProgrammeCommand : IAppCommand
    {
    }
}
