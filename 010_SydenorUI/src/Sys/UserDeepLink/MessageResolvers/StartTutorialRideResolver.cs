/*
 * Turns the start-tutorial-ride deep link into a StartTutorialCommand, built with a null argument
 * and sent through the dispatcher given at construction. None of the message's contents are used.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.UI.Training.Command;

namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    /// <summary>
    /// Resolver for deep links that start the tutorial ride.
    /// </summary>
    public class StartTutorialRideResolver : DeepLinkMessageResolverBase<StartTutorialRideDeepLinkMessage>
    {
        private readonly IAppCommandDispatcher commandDispatcher;

        public StartTutorialRideResolver(IAppCommandDispatcher commandDispatcher)
        {
            this.commandDispatcher = commandDispatcher
                                     ?? throw new ArgumentNullException(nameof(commandDispatcher));
        }

        protected override void Resolve(StartTutorialRideDeepLinkMessage message)
        {
            // Dispatching the command is the whole response to the link.
            commandDispatcher.Dispatch(new StartTutorialCommand(null));
        }
    }
}
