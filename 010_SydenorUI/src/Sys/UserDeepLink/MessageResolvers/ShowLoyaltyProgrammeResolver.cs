/*
 * Maps the loyalty-programme deep link to a ShowLoyaltyProgrammeCommand on the app command
 * dispatcher, the same pattern BuySubscriptionResolver uses for subscriptions. None of the
 * message's fields are read.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.UI.Subscription.Command;

namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    public class ShowLoyaltyProgrammeResolver : DeepLinkMessageResolverBase<ShowLoyaltyProgrammeDeepLinkMessage>
    {
        private readonly IAppCommandDispatcher commandDispatcher;

        public ShowLoyaltyProgrammeResolver(IAppCommandDispatcher commandDispatcher)
        {
            this.commandDispatcher = commandDispatcher ?? throw new ArgumentNullException(nameof(commandDispatcher));
        }

        protected override void Resolve(ShowLoyaltyProgrammeDeepLinkMessage message)
        {
            this.commandDispatcher.Dispatch(new ShowLoyaltyProgrammeCommand());
        }
    }
}
