/*
 * Turns the buy-subscription deep link into a ShowSubscriptionCommand sent through the injected
 * app command dispatcher. The message's fields are never read, so every such link starts the same
 * subscription flow.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.UI.Subscription.Command;

namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    public class BuySubscriptionResolver : DeepLinkMessageResolverBase<BuySubscriptionDeepLinkMessage>
    {
        private readonly IAppCommandDispatcher commandDispatcher;

        public BuySubscriptionResolver(IAppCommandDispatcher commandDispatcher)
        {
            this.commandDispatcher = commandDispatcher ?? throw new ArgumentNullException(nameof(commandDispatcher));
        }

        protected override void Resolve(BuySubscriptionDeepLinkMessage message)
        {
            this.commandDispatcher.Dispatch(new ShowSubscriptionCommand());
        }
    }
}
